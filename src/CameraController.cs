using UnityEngine;

public class CameraController : MonoBehaviour {

    public static bool tracking = true;

    public Vector2 bottomLeftPos;
	public Vector2 topRightPos;
	public float trackingSpeed;

	void LateUpdate()
	{
        if (tracking)
        {
            // These are offsets from the camera to the world points at the configured screen
            // fractions, at the camera's depth. Lerping them by the player's relative level
            // position puts the player at bottomLeftPos at the level's start and at topRightPos at
            // its end.
            Vector3 posDiffLeft = transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Screen.width * bottomLeftPos.x, Screen.height * bottomLeftPos.y, transform.position.z));
            Vector3 posDiffRight = transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Screen.width * topRightPos.x, Screen.height * topRightPos.y, transform.position.z));
            // desiredPosition is how many units away from the bottom left you want the selected object to be as a percentage of screen space
            Vector3 desiredPosition = LevelBounds.ClampedPlayerPosition() + new Vector3(Mathf.Lerp(posDiffLeft.x, posDiffRight.x, LevelBounds.RelativePlayerPosition().x), Mathf.Lerp(posDiffLeft.y, posDiffRight.y, LevelBounds.RelativePlayerPosition().y), 0);
            desiredPosition = new Vector3(desiredPosition.x, desiredPosition.y, transform.position.z);
            // Moves trackingSpeed*deltaTime of the gap each frame. Lerp clamps t, so at 1 or more
            // the camera snaps.
            transform.position = Vector3.Lerp(transform.position, desiredPosition, trackingSpeed * Time.deltaTime);
        }
    }
}
