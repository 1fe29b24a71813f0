using UnityEngine;

/// <summary>
/// This class never assigns rigidbody, so subclasses must set it before velocity can be applied.
/// </summary>
public class Movement : MonoBehaviour
{
    // base class for gameobjects which move

    public GameObject mirrorObject; // object to mirror when moving left or right
    public float MoveSpeed;
    public Direction moveDirection { get; protected set; }
    protected Rigidbody2D rigidbody;


    /// <summary> move object in a direction </summary>
    public void SetDirection(Direction newDirection)
    {
        moveDirection = newDirection;

        // mirror if required
        if (mirrorObject != null && (newDirection == Direction.left || newDirection == Direction.right))
            mirrorObject.transform.localScale = new Vector3((newDirection == Direction.left ? -1 : 1) * Mathf.Abs(mirrorObject.transform.localScale.x), mirrorObject.transform.localScale.y, mirrorObject.transform.localScale.z);

        // update velocity if using rigidbody
        if (rigidbody != null && !rigidbody.isKinematic)
            rigidbody.velocity = MoveDirection(moveDirection) * MoveSpeed;
    }


    /// <summary> returns the enitre vector of a direction </summary>
    protected static Vector2 MoveDirection(Direction moveDirection)
    {
        // Any Direction other than the four handled below gives a zero vector.
        Vector2 vect = Vector2.zero;

        switch (moveDirection)
        {
            case Direction.up:
                vect = Vector2.up; break;
            case Direction.right:
                vect = Vector2.right; break;
            case Direction.down:
                vect = Vector2.down; break;
            case Direction.left:
                vect = Vector2.left; break;
        }

        return vect;
    }
}
