/*
 * Spins the object about its local Y axis at rotateSpeed degrees per second, scaled by frame time.
 */
using UnityEngine;

public class GemRotator : MonoBehaviour {

	public float rotateSpeed;

	void Start () {
	
	}
	
	void Update () {
		transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y + rotateSpeed * Time.deltaTime, transform.localEulerAngles.z);
	}
}
