/*
 * Exposes four corner transforms through static accessors and converts the player's position into
 * a fraction of the area they span. Awake must run before any static call, because it sets the
 * shared instance, finds the player and caches the width and height that are used as divisors.
 */
using UnityEngine;

public class LevelBounds : MonoBehaviour
{
    private static LevelBounds instance;
    private static Transform player;
    private static float totalWidth;
    private static float totalHeight;

    public Transform topLeft;
    public Transform bottomLeft;
    public Transform topRight;
    public Transform bottomRight;


    private void Awake()
    {
        instance = this;
        player = FindObjectOfType<PlayerController>().transform;

        // Cached once, so moving the corners later does not change the divisors. The corners must
        // differ in x and y, or the divisions yield infinity or NaN.
        totalWidth = TopRight().x - TopLeft().x;
        totalHeight = TopLeft().y - BottomLeft().y;
    }

    public static Vector3 TopLeft()
    {
        return instance.topLeft.position;
    }

    public static Vector3 TopRight()
    {
        return instance.topRight.position;
    }

    public static Vector3 BottomLeft()
    {
        return instance.bottomLeft.position;
    }

    public static Vector3 BottomRight()
    {
        return instance.bottomRight.position;
    }

    public static Vector2 RelativePlayerPosition()
    {
        float relativeX = 0;
        float relativeY = 0;

        // keep the player within the bounds for this calculation
        Vector3 playerPosition = new Vector3(Mathf.Clamp(player.position.x, TopLeft().x, TopRight().x),
                                              Mathf.Clamp(player.position.y, BottomLeft().y, TopLeft().y),
                                              player.position.z);
        // horizontal
        float distFromLeft = playerPosition.x - TopLeft().x;
        relativeX = distFromLeft/totalWidth;
        // Floor truncates rather than rounds. With a TopLeft x of -5 and a TopRight x of 5, the
        // width is 10. A player at x 2.37 gives 7.37 / 10 = 0.737, and Floor(73.7) / 100 gives
        // 0.73.
        relativeX = Mathf.Floor(relativeX * 100f) / 100f; // round to 2 decimal places

        //vertical
        float distFromBottom = playerPosition.y - BottomLeft().y;
        relativeY = distFromBottom / totalHeight;
        relativeY = Mathf.Floor(relativeY * 100f) / 100f; // round to 2 decimal places

        return new Vector2(relativeX, relativeY);
    }

    /// <summary>
    /// Clamps x against the bottom corners and y against bottom-left and top-left, whereas
    /// RelativePlayerPosition clamps x against the top corners. z is passed through unchanged.
    /// </summary>
    public static Vector3 ClampedPlayerPosition()
    {
        float xPos = player.position.x;
        float yPos = player.position.y;

        // keep the player within the bounds for this calculation
        if (player.position.x < BottomLeft().x)
        {
            xPos = BottomLeft().x;
        }
        else if (player.position.x > BottomRight().x)
        {
            xPos = BottomRight().x;
        }

        if (player.position.y < BottomLeft().y)
        {
            yPos = BottomLeft().y;
        }
        else if (player.position.y > TopLeft().y)
        {
            yPos = TopLeft().y;
        }

        return new Vector3(xPos, yPos, player.position.z);
    }
}
