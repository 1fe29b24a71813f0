/*
 * Drives a launched game through scripted taps, touches and game overs. It checks how the
 * objective manager counts progress, moves to the next objective at game over, saves the current
 * objective and its progress to player prefs, and shows the objective screen. Each test picks the
 * saved objective in the launch callback, plays, then reads the manager's state and the saved
 * prefs. Calling Launch.Start with the folder from an earlier launch starts again on that saved
 * data, so saving can be checked across a quit.
 */
using UnityEngine;
using Xunit;

/// <summary>Objectives: counting, moving on, saving and their screen.</summary>
public class ObjectiveTests
{
    /// <summary>
    /// Looked up again on each use rather than cached, so after a relaunch the assertions read the
    /// manager in the current scene.
    /// </summary>
    private static ObjectiveManager Manager
    {
        get { return Object.FindObjectOfType<ObjectiveManager>(); }
    }

    [Fact]
    public void ACompletedObjectiveMovesOnAtGameOverAndProgressIsKeptAcrossAQuit()
    {
        string folder = Launch.Played();
        // Four taps 0.3 s apart; the assertions expect objective 0 to have counted 3 and still be
        // current before the game ends.
        Launch.Run("tap\nwait 0.3\ntap\nwait 0.3\ntap\nwait 0.3\ntap\nwait 0.3");
        Assert.Equal(0, Manager.currentObjectiveNo);
        Assert.Equal(3, Manager.currentObjective.Count());
        // Game over is where a completed objective gives way to the next one, and the new number
        // is already in prefs straight after.
        Launch.DieAndDismiss();
        Assert.Equal(1, Manager.currentObjectiveNo);
        Assert.Equal(1, CCPlayerPrefs.GetCurrentObjective());

        // The next objective, a bounce count over all games, is tracked and its progress saved on quit.
        Launch.Start(folder, () => CCPlayerPrefs.SetCurrentObjective(2));
        Launch.Run("tap");
        // The storm cloud is put one unit under the player so the touch lands on it and registers
        // one bounce toward objective 2.
        Launch.Find("StormCloud").transform.position = Launch.Player.transform.position + Vector3.down;
        Launch.Run("touch StormCloud\nwait 0.2");
        // Quitting is what writes the progress, and the saved count of 1 is read right after.
        Host.ApplicationQuit();
        Assert.Equal(1, CCPlayerPrefs.GetCurrentObjectiveProgress());

        Launch.Start(folder);
        // On relaunch the saved objective 2 and its count of 1 come back, and the objectives
        // before it read as completed.
        Assert.Equal(2, Manager.currentObjectiveNo);
        Assert.Equal(1, Manager.currentObjective.Count());
        Assert.True(Manager.objectives[0].Completed() && Manager.objectives[1].Completed());

        Launch.Run("press UI.ObjectiveScreen\nwait 0.1");
        Assert.Equal(UI.State.objective, UI.currentState);
        Assert.True(UI.instance.GetComponent<Animator>().GetBool(Animator.StringToHash("ObjectiveScreen")));
        UIObjective[] entries = UI.instance.GetComponentsInChildren<UIObjective>(true);
        // Entry 1, a completed objective, is drawn faded at 0.4 alpha; entry 2, the current one,
        // is fully opaque.
        Assert.Equal(0.4f, entries[1].canvasGroup.alpha);
        Assert.Equal(1f, entries[2].canvasGroup.alpha);
        Assert.Equal("Bounce 2 times", entries[2].description.text);
        Assert.Equal("Collect 3 coins in one game", entries[1].description.text);
        Assert.Equal("10", entries[2].gems.text);
    }

    [Fact]
    public void SingleGameCountsResetAtGameOverAndCountsStopAtTheTarget()
    {
        // Objective 1 counts coins within one game, as entry 1's text in the test above reads.
        Launch.Played(() => CCPlayerPrefs.SetCurrentObjective(1));
        Launch.Run("tap\ntouch Coin\ntouch Coin");
        Assert.Equal(2, Manager.currentObjective.Count());
        // Dying before the target resets the single-game count to 0 and leaves objective 1
        // current.
        Launch.DieAndDismiss();
        Assert.Equal(0, Manager.currentObjective.Count());
        Assert.Equal(1, Manager.currentObjectiveNo);

        // Five coins are touched in the next game, but the count stops at 3 and the objective is
        // completed, so the next game over moves on to 2.
        Launch.Run("press UI.RetryButton\nwait 1.5\ntap\ntouch Coin\ntouch Coin\ntouch Coin\ntouch Coin\ntouch Coin");
        Assert.Equal(3, Manager.currentObjective.Count());
        Assert.True(Manager.currentObjective.Completed());
        Launch.DieAndDismiss();
        Assert.Equal(2, Manager.currentObjectiveNo);
    }

    [Fact]
    public void PhysicsCoinsDoNotCountAsGems()
    {
        // Objective 3 counts gems; coins from a popped balloon must leave it at 0, and the quit
        // must not advance it.
        Launch.Played(() => CCPlayerPrefs.SetCurrentObjective(3));
        Launch.Run("tap\nwait 4\ntouch Balloon below\nwait 0.3\ntouch PhysicsCoin\ntouch PhysicsCoin");
        Assert.Equal(0, Manager.currentObjective.Count());
        Host.ApplicationQuit();
        Assert.Equal(3, CCPlayerPrefs.GetCurrentObjective());
    }

    [Fact]
    public void PastTheLastObjectiveNothingIsTracked()
    {
        Launch.Played(() => CCPlayerPrefs.SetCurrentObjective(7));
        // The last objective starts one short, so the first tap completes it; at game over there
        // is no next objective, so the current one becomes null and tracking stops.
        Manager.objectives[7].SetCount(49);
        Launch.Run("tap\nwait 0.3");
        Assert.True(Manager.currentObjective.Completed());
        Launch.DieAndDismiss();
        Assert.Null(Manager.currentObjective);
        Assert.False(ObjectiveManager.tracking);
        // A further game must still reach Gameplay with nothing tracked.
        Launch.Run("press UI.RetryButton\nwait 1.5\ntap\nwait 0.3");
        Assert.Equal(UI.State.Gameplay, UI.currentState);

        // With none left, a launch marks every objective done and a quit saves nothing new.
        Launch.Played(() => CCPlayerPrefs.SetCurrentObjective(8));
        Assert.True(System.Array.TrueForAll(Manager.objectives, o => o.Completed()));
        Host.ApplicationQuit();
        Assert.Equal(8, CCPlayerPrefs.GetCurrentObjective());
        Assert.False(Launch.Logged("Exception"));
    }
}
