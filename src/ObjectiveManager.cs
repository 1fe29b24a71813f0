/*
 * Drives objectives in order. InitFromPlayerPrefs restores which objective is current and its
 * progress, TrackCurrentObjective subscribes to the one game event that counts toward it, and
 * completion is announced through e_objectiveCompleted. Tracking must be undone with
 * UnTrackCurrentObjective before currentObjectiveNo changes, because unsubscribing reads the type
 * of whichever objective is current at that moment. The index and progress are written to
 * CCPlayerPrefs by NextObjective and on quit.
 */
using UnityEngine;
using SmartLocalization;

public class ObjectiveManager : MonoBehaviour {

    public delegate void ObjectiveEvent();
    public static event ObjectiveEvent e_objectiveCompleted;

    public static ObjectiveManager instance = null;
    public Objective[] objectives;
    public int currentObjectiveNo;
    /// <summary>
    /// Static flag that gates Increment and tells OnDestroy whether handlers are still attached.
    /// </summary>
    public static bool tracking;

    /// <summary>
    /// Null when the index lies outside the array, which is how running past the last objective
    /// shows up.
    /// </summary>
    public Objective currentObjective
    {
        get
        {
            if (currentObjectiveNo < 0 || currentObjectiveNo >= objectives.Length)
            {
                return null;
            }
            else
            {
                return objectives[currentObjectiveNo];
            }
        }
    }

    #region Functions

    void Awake()
    {
        instance = this;
    }

    /// <summary> Intialises objective progress from player prefs </summary>
    public void InitFromPlayerPrefs()
    {
        // get current objective
        currentObjectiveNo = CCPlayerPrefs.GetCurrentObjective();

        // Example: a saved index of 2 and saved progress of 4 complete objectives 0 and 1 and give
        // objective 2 a count of 4, unless objective 2 is single-game, in which case it starts at
        // zero.
        for (int i = 0; i <= currentObjectiveNo; i++)
        {
            // set all earlier objectives to completed
            if (i < currentObjectiveNo)
            {
                objectives[i].Add(objectives[i].target);
            }
            // get progress from this objective
            else if (currentObjective != null && !currentObjective.singleGame)
            {
                currentObjective.Add(CCPlayerPrefs.GetCurrentObjectiveProgress());
            }

        }
    }

    public void TrackCurrentObjective()
    {
        tracking = true;
        // Only the event for the current type is subscribed. Score uses Add because its event
        // passes an amount rather than signalling one occurrence at a time.
        switch (currentObjective.type)
        {
            case ObjectiveType.bounce:
                PlayerController.e_bounce += Increment;
                break;
            case ObjectiveType.coin:
                Collectible.e_coinCollected += Increment;
                break;
            case ObjectiveType.gem:
                Collectible.e_gemCollected += Increment;
                break;
            case ObjectiveType.jump:
                PlayerController.e_Jump += Increment;
                break;
            case ObjectiveType.longJump:
                ComboCounter.e_longJump += Increment;
                break;
            case ObjectiveType.score:
                Score.e_add += Add;
                break;
            case ObjectiveType.time:
                GameController.e_secondPassed += Increment;
                break;
        }
        if (currentObjective.singleGame)
        {
            // Single-game objectives clear their count at every game over while they are tracked.
            GameController.e_GameOver += Reset;
        }
    }

    public void UnTrackCurrentObjective()
    {
        tracking = false;
        switch (currentObjective.type)
        {
            case ObjectiveType.bounce:
                PlayerController.e_bounce -= Increment;
                break;
            case ObjectiveType.coin:
                Collectible.e_coinCollected -= Increment;
                break;
            case ObjectiveType.gem:
                Collectible.e_gemCollected -= Increment;
                break;
            case ObjectiveType.jump:
                PlayerController.e_Jump -= Increment;
                break;
            case ObjectiveType.longJump:
                ComboCounter.e_longJump -= Increment;
                break;
            case ObjectiveType.score:
                Score.e_add -= Add;
                break;
            case ObjectiveType.time:
                GameController.e_secondPassed -= Increment;
                break;
        }
        if (currentObjective.singleGame)
        {
            GameController.e_GameOver -= Reset;
        }
    }

    void Increment()
    {
        if (tracking)
        {
            if (currentObjective.Increment())
            {
                if (e_objectiveCompleted != null) e_objectiveCompleted();
            }
        }
    }

    /// <summary>
    /// This overload lets Increment subscribe to events that pass a Vector3; the value is ignored.
    /// </summary>
    void Increment(Vector3 unused)
    {
        Increment();
    }

    void Add (int amount)
    {
        // Unlike Increment, this does not check tracking, but it is subscribed only between
        // TrackCurrentObjective and UnTrackCurrentObjective.
        if (currentObjective.Add(amount))
        {
            if (e_objectiveCompleted != null) e_objectiveCompleted();
        }
    }

    void Reset ()
    {
        currentObjective.Reset();
    }

    public void NextObjective()
    {
        // Does not touch subscriptions, so untrack before calling it. The saved progress is zeroed
        // for the new objective.
        currentObjectiveNo++;
        CCPlayerPrefs.SetCurrentObjective(currentObjectiveNo);
        CCPlayerPrefs.SetCurrentObjectiveProgress(0);
    }

    private void OnDestroy()
    {
        // The static events would otherwise keep references to this destroyed manager.
        if (tracking)
        {
            UnTrackCurrentObjective();
        }
    }

    private void OnApplicationQuit()
    {
        if (currentObjective == null)
        {
            return;
        }
        // if current objective is completed, set the current objective to be the next one
        if (currentObjective.Completed())
        {
            CCPlayerPrefs.SetCurrentObjective(currentObjectiveNo +1);
            CCPlayerPrefs.SetCurrentObjectiveProgress(0);
        }
        // else save the current progress on exit
        else
        {
            CCPlayerPrefs.SetCurrentObjective(currentObjectiveNo);
            CCPlayerPrefs.SetCurrentObjectiveProgress(currentObjective.Count());
        }
    }

    #endregion
}
