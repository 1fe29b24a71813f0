/*
 * Moves an object sideways at a constant speed while it bobs up and down along a sine wave, and
 * destroys it lifeTime seconds after Start.
 */
using UnityEngine;

public class SinMovement : Movement
{

    public float xSpeed;
    public float ySpeed;
    public float sinMagnitude;
    public float lifeTime;


    private float timer;
    private float startTime;
    private Vector3 startPos;
    private Vector3 xPos;

    // Use this for initialization
    void Start()
    {
        startPos = transform.position;
        startTime = Time.time;
        xPos = startPos;
    }

    // Update is called once per frame
    void Update()
    {
        // Only left and right move xPos; any other direction leaves the object bobbing in place.
        if (moveDirection == Direction.right)
        {
            xPos += Vector3.right * xSpeed * Time.deltaTime;
        }
        else if (moveDirection == Direction.left)
        {
            xPos += Vector3.left * xSpeed * Time.deltaTime;
        }

        // Maps the sine from -1..1 to 0..1, so the Lerp gives an offset of sin(timer) times
        // sinMagnitude; at timer 0 the ratio is 0.5 and the offset is zero, so the object starts
        // at startPos.
        float ratio = (Mathf.Sin(timer) + 1f) / 2f;
        Vector3 sinPos = Vector3.Lerp(Vector3.down * sinMagnitude, Vector3.up * sinMagnitude, ratio);

        transform.position = xPos + sinPos;
        // ySpeed is the phase rate in radians per second, so one full wave takes 2π/ySpeed
        // seconds.
        timer += ySpeed * Time.deltaTime;
        if (Time.time - startTime > lifeTime)
        {
            Destroy(gameObject);
        }
    }
}
