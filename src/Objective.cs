/*
 * Holds one goal: its kind, a target count, whether progress restarts each game, a gem reward, and
 * a private running count. Every mutator caps the count at target and returns Completed, so
 * callers learn of completion from the same call that made the progress. GetDescription and
 * GetProgress turn the goal into text for the player.
 */
using UnityEngine;
using SmartLocalization;

[System.Serializable]
public class Objective
{
    public ObjectiveType type;
    public int target;
    /// <summary>
    /// Read by ObjectiveManager, which resets the count at game over and skips restoring saved
    /// progress when this is true.
    /// </summary>
    public bool singleGame;
    public int gemsReward;

    /// <summary>
    /// Private and not serialized, so it starts at zero and changes only through the methods below.
    /// It is capped only from above, so a negative amount can take it below zero.
    /// </summary>
    private int count;

    #region Functions

    /// <summary> returns true if completed </summary>
    public bool SetCount(int newCount)
    {
        // Example: with a target of 10, SetCount(14) stores 10 and returns true, while SetCount(7)
        // stores 7 and returns false.
        if (newCount > target)
        {
            count = target;
        }
        else
        {
            count = newCount;
        }
        return Completed();
    }

    /// <summary> sets the current objective to zero </summary>
    public void Reset()
    {
        SetCount(0);
    }

    /// <summary> returns true if completed </summary>
    public bool Increment()
    {
        count++;
        if (count > target)
        {
            count = target;
        }
        return Completed();
    }

    /// <summary> returns true if completed </summary>
    public bool Add(int amount)
    {
        // Example: with a target of 10 and a count of 8, Add(5) gives 13, which is capped to 10,
        // so it returns true.
        count += amount;
        if (count > target)
        {
            count = target;
        }
        return Completed();
    }

    /// <summary> returns true if currentProgress is >= target </summary>
    public bool Completed()
    {
        // With a target of zero or less, this is true even at a count of zero.
        if (count >= target)
        {
            return true;
        }
        return false;
    }

    public int Target()
    {
        return target;
    }

    public int Count()
    {
        return count;
    }

    public string GetDescription()
    {
        // The text key is "Objective." plus the type name, with "Single" appended for single-game
        // goals, and % is replaced by target. An unlisted type gives an empty string.
        switch (type)
        {
            case ObjectiveType.bounce:
                if (singleGame)
                {
                    return SmartLocalization.LanguageManager.Instance.GetTextValue("Objective.BounceSingle").Replace("%", target.ToString());
                }
                return SmartLocalization.LanguageManager.Instance.GetTextValue("Objective.Bounce").Replace("%", target.ToString());
            case ObjectiveType.coin:
                if (singleGame)
                {
                    return SmartLocalization.LanguageManager.Instance.GetTextValue("Objective.CoinSingle").Replace("%", target.ToString());
                }
                return SmartLocalization.LanguageManager.Instance.GetTextValue("Objective.Coin").Replace("%", target.ToString());
            case ObjectiveType.gem:
                if (singleGame)
                {
                    return SmartLocalization.LanguageManager.Instance.GetTextValue("Objective.GemSingle").Replace("%", target.ToString());
                }
                return SmartLocalization.LanguageManager.Instance.GetTextValue("Objective.Gem").Replace("%", target.ToString());
            case ObjectiveType.jump:
                if (singleGame)
                {
                    return SmartLocalization.LanguageManager.Instance.GetTextValue("Objective.JumpSingle").Replace("%", target.ToString());
                }
                return SmartLocalization.LanguageManager.Instance.GetTextValue("Objective.Jump").Replace("%", target.ToString());
            case ObjectiveType.longJump:
                if (singleGame)
                {
                    return SmartLocalization.LanguageManager.Instance.GetTextValue("Objective.LongJumpSingle").Replace("%", target.ToString());
                }
                return SmartLocalization.LanguageManager.Instance.GetTextValue("Objective.LongJump").Replace("%", target.ToString());
            case ObjectiveType.score:
                if (singleGame)
                {
                    return SmartLocalization.LanguageManager.Instance.GetTextValue("Objective.ScoreSingle").Replace("%", target.ToString());
                }
                return SmartLocalization.LanguageManager.Instance.GetTextValue("Objective.Score").Replace("%", target.ToString());
            case ObjectiveType.time:
                if (singleGame)
                {
                    return SmartLocalization.LanguageManager.Instance.GetTextValue("Objective.TimeSingle").Replace("%", target.ToString());
                }
                return SmartLocalization.LanguageManager.Instance.GetTextValue("Objective.Time").Replace("%", target.ToString());
        }
        return string.Empty;
    }

    public string GetProgress()
    {
        // Example: a count of 7 and a target of 10 give "7/10".
        return count + "/" + target;
    }

    #endregion
}
