/*
 * Counts pickups in a row across jumps. The combo grows with each collection and resets when a
 * jump starts after a jump with no pickup. It also raises a long-jump event when an item is
 * collected far from the last jump point.
 */
using UnityEngine;

public class ComboCounter : MonoBehaviour
{
    private static int currentCombo = 0;
    private static bool collectedThisJump = false;

    public static event ComboEvent e_longJump;
    public delegate void ComboEvent();

    public float longJumpDistance;
    public int longJumpBonus;

    private static Vector3 recentPosition = Vector3.zero;

    public static ComboCounter instance;

    void Start()
    {
        instance = this;
        PlayerController.e_Jump += HandleJump;
    }

    void OnDestroy()
    {
        PlayerController.e_Jump -= HandleJump;
    }

    public static void ResetCombo()
    {
        currentCombo = 0;
    }

    public static int Collected(Vector3 position)
    {
        currentCombo++;
        collectedThisJump = true;
        // Comparing squared lengths avoids a square root: with longJumpDistance 5 the threshold is
        // 25, so a pickup at (3,4) after a jump from the origin fires. This relies on instance
        // having been set in Start.
        if(Vector3.SqrMagnitude(position - recentPosition) >= instance.longJumpDistance * instance.longJumpDistance)
        {
            if(e_longJump != null)
            {
                e_longJump();
            }
        }
        return currentCombo;
    }

    void HandleJump(Vector3 position)
    {
        if(!collectedThisJump)
        {
            ResetCombo();
        }

        recentPosition = position;
        collectedThisJump = false;
    }
}
