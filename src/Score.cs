using UnityEngine;

/*
 * This class keeps track of the current Score within the game and provides basic methods for modifing this score.
 */
/// <summary>
/// An always existing class that maintains and manages a score value and reports back to any subscribers when the score is updated.
/// </summary>
public static class Score
{
    /// <summary>
    /// A delegate for sending the ammount added to the score.
    /// </summary>
    /// <param name="ammount"></param>
    public delegate void ScoreEvent(int ammount);
    /// <summary>
    /// Subscribers receive the amount added, not the new total.
    /// </summary>
    public static event ScoreEvent e_add;

    /// <summary>
    /// This holds the current score. score cant ! be accessed by any scripts other than this one!! :(
    /// </summary>
    static int score = 0;

    /// <summary>
    /// Gets the player's current score.
    /// </summary>
    /// <returns>Returns the player's current score as an int.</returns>
    public static int Get()
    {
        return score;
    }

    /// <summary>
    /// Resets the score to 0. Conventient for game restarts.
    /// </summary>
    public static void Reset()
    {
        // Raises no event, so listeners are not told of the reset.
        score = 0;
    }

    /// <summary>
    /// Increments the score by one. Great for obstacles!
    /// </summary>
    public static void Increment()
    {
        score++;
        if (e_add != null)
        {
            e_add(1);
        }
    }

    /// <summary>
    /// Adds a ammount to the current Score. Great for coins and gems!
    /// </summary>
    /// <param name="add"></param>
    public static void Add(int add)
    {
        // Negative amounts subtract and are reported as given. There is no overflow check.
        score += add;
        if (e_add != null)
        {
            e_add(add);
        }
    }
}
