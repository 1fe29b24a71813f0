/*
 * Gives three background layers a parallax shift. Each LateUpdate, while tracking is true, the
 * layers move opposite the object's world position, with later layers moving further. Awake sets
 * the layer order and the static instance.
 */
using UnityEngine;

public class BackgroundAnimator : MonoBehaviour {

	public float moveAmount;
	public Transform skyLayer;
	public Transform backgroundLayer1;
	public Transform backgroundLayer2;

	Transform[] animateTransforms;
	Vector2 startPos;

	// Use this for initialization
	void Awake ()
	{
		instance = this;
		animateTransforms = new Transform[]
		{
			skyLayer,
			backgroundLayer1,
			backgroundLayer2
		};
		startPos = animateTransforms[0].position;
	}
	
	public bool tracking = true;

	void LateUpdate ()
	{
		if(tracking)
		{
			Vector2 animateVector = -transform.position.normalized * moveAmount;
			// With moveAmount 2 and position (3,4), the three layers sit at (0,0), (-1.2,-1.6) and
			// (-2.4,-3.2), and each keeps its own z.
			float animateFraction = moveAmount/(animateTransforms.Length - 1);
			for(int i = 0; i < animateTransforms.Length; i ++)
			{
				float fraction = i * animateFraction;
				Vector3 pos = animateVector * fraction;
				pos = new Vector3(pos.x, pos.y, animateTransforms[i].localPosition.z);
				animateTransforms[i].localPosition = pos;
			}

		}
	}

	public void SetSprites (Sprite[] sprites)
	{
		for(int i = 0; i < animateTransforms.Length; i ++)
		{
			animateTransforms[i].GetComponent<SpriteRenderer>().sprite = sprites[i];
		}
	}

	public static BackgroundAnimator instance;
}
