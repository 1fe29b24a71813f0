/*
 * Drives whole launches of the game through Launch and checks what happens when a run ends: the
 * three death animations, deaths with missing particle systems, paying for a continue with gems or
 * an ad, pausing with its resume countdown, the game-over screen with its high score, and Escape
 * on each screen. Each scenario starts with Launch.Played, which gives a fresh prefs folder with
 * the tutorial marked finished, so gems, scores and the player come from that launch alone.
 * Launch.Run asserts each command line, so a command that Program.Run rejects fails the test at
 * that line.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Deaths, continues, pausing, game over and Escape.</summary>
public class DeathTests
{
    [Fact]
    public void EachKindOfHazardHasItsOwnDeath()
    {
        // Each hazard gets its own Played launch, so the three deaths never share a run or a
        // continue.
        Launch.Played();
        PlayerController player = Launch.Player;
        // The tint material is read before the run so its colour can be compared with the burn
        // colour once the lightning strikes.
        Material critter = player.critterParent.GetComponentInChildren<CritterAttributes>().tintMaterials[0];
        Launch.Run("tap");
        Launch.DieByLightning();
        // The height at the moment of death is the reference for the fall: 1.2 seconds later the
        // player must be more than 3 units lower.
        float y = player.transform.position.y;
        Assert.Equal(PlayerController.State.GameOver, player.currentState);
        Assert.True(Launch.Logged("Spil playerDies"));
        Assert.NotNull(Object.FindObjectOfType<SocialManager>().screenshotTestRenderer.material.mainTexture);
        Assert.True(player.electricity.isPlaying && player.smoke.isPlaying);
        Assert.Equal(player.electrocuteBurnColour, critter.color);
        Launch.Run("wait 1.2");
        Assert.True(player.transform.position.y < y - 3f);
        // Worked timing: at 1.2 seconds after death the continue screen is not up yet, but at 2.2
        // it is, and by then the electricity particles have stopped.
        Assert.Equal(UI.State.Gameplay, UI.currentState);
        Launch.Run("wait 1");
        Assert.Equal(UI.State.Continue, UI.currentState);
        Assert.False(player.electricity.isPlaying);

        Launch.Played();
        // The player is looked up again after each launch so the assertions act on the new
        // launch's player.
        player = Launch.Player;
        Launch.Run("tap");
        Launch.WaitFor("Plane(Clone)");
        Launch.Run("touch Plane");
        // Touching the plane makes it the player's parent, which carries the player: its position
        // changes over the next 1.5 seconds with no tap.
        Transform plane = player.transform.parent;
        Assert.Equal("Plane(Clone)", plane.name);
        Vector3 carried = player.transform.position;
        Launch.Run("wait 1.5");
        Assert.NotEqual(carried, player.transform.position);
        Assert.Equal(UI.State.Gameplay, UI.currentState);
        Launch.Run("wait 1");
        Assert.Equal(UI.State.Continue, UI.currentState);

        Launch.Played();
        player = Launch.Player;
        Launch.Run("tap");
        Launch.WaitFor("Rocket(Clone)");
        Launch.Run("touch Rocket");
        Assert.Equal("Rocket(Clone)", player.transform.parent.name);
        // Worked rocket timing: parented at the touch, unparented and shrunk below blastOffScale
        // after 1 second, scale zero with the twinkle playing after 1.7, continue screen after
        // 2.7.
        Launch.Run("wait 1");
        Assert.Null(player.transform.parent);
        Assert.True(player.transform.localScale.x < player.blastOffScale);
        Launch.Run("wait 0.7");
        Assert.Equal(Vector3.zero, player.transform.localScale);
        Assert.True(player.twinkle.isPlaying);
        Launch.Run("wait 1");
        Assert.Equal(UI.State.Continue, UI.currentState);
    }

    [Fact]
    public void DeathsWithoutTheirParticleEffectsStillEnd()
    {
        Launch.Played();
        PlayerController player = Launch.Player;
        // With the particle field cleared the death must still reach the continue screen;
        // Launch.Logged also sees exceptions, since Unity reports them through logMessageReceived.
        player.electricity = null;
        Launch.Run("tap");
        Launch.DieByLightning();
        Launch.Run("wait 2.2");
        Assert.Equal(UI.State.Continue, UI.currentState);
        Assert.False(SFX.instance.electricity.isPlaying);
        Assert.False(Launch.Logged("NullReferenceException"));

        Launch.Played();
        player = Launch.Player;
        player.twinkle = null;
        Launch.Run("tap");
        Launch.WaitFor("Rocket(Clone)");
        Launch.Run("touch Rocket\nwait 2.5");
        Assert.Equal(UI.State.Continue, UI.currentState);
        Assert.False(Launch.Logged("NullReferenceException"));
    }

    [Fact]
    public void GemsContinueCostsGemsPerSecondAndKeepsTheScore()
    {
        // Worked price: with 10 gems and 4 seconds of play before death, the continue reads "2
        // gems" and paying leaves 8; the analytics test in MenuTests dies sooner and pays 1.
        Launch.Played(() => CCPlayerPrefs.SetGems(10));
        Launch.Run("tap\ntouch Coin\nwait 4");
        int score = Score.Get();
        Assert.True(score > 0);
        Launch.DieByLightning();
        Launch.Run("wait 2");
        Assert.Equal(UI.State.Continue, UI.currentState);
        Assert.Equal("2 gems", UI.instance.gemsContinueText.text);

        Launch.Run("press UI.ContinueGems\nwait 1.5");
        Assert.Equal(8, CCPlayerPrefs.GetGems());
        Assert.Equal(UI.State.PreGame, UI.currentState);
        Launch.Run("tap");
        Assert.Equal(UI.State.Gameplay, UI.currentState);
        Assert.Equal(score, Score.Get());
        Assert.Equal(score.ToString(), UI.instance.scoreText[0].text);

        // The gems continue is spent; the next death leaves only the ad continue.
        Launch.Run("touch StormCloud\nwait 0.5");
        Assert.Equal(UI.State.Continue, UI.currentState);
        Assert.True(UI.instance.adContinueButton.enabled);
        Assert.False(UI.instance.gemsContinueButton.enabled);
    }

    [Fact]
    public void ShortOfGemsTheContinueOpensTheShop()
    {
        // A plain Played launch has 0 gems, so the gems continue opens the shop over the still
        // active continue screen and the balance stays 0.
        Launch.Played();
        Launch.Run("tap");
        Launch.DieByLightning();
        Launch.Run("wait 2\npress UI.ContinueGems");
        Assert.Equal(UI.OverlayState.shop, UI.currentOverlayState);
        Assert.Equal(UI.State.Continue, UI.currentState);
        Assert.Equal(0, CCPlayerPrefs.GetGems());
    }

    [Fact]
    public void AdContinuePlaysTheVideoAndResumesAndDismissEndsTheGame()
    {
        Launch.Played();
        Launch.Run("tap");
        Launch.DieByLightning();
        Launch.Run("wait 2\npress UI.ContinueAd");
        // The ad continue first starts a UI transition; 1.5 seconds later the ad has started, the
        // UI is at PreGame and the time scale is 1 again.
        Assert.Equal(UI.TransitionState.transitioning, UI.currentTransitionState);
        Launch.Run("wait 1.5");
        Assert.True(Launch.Logged("HANDLE AD STARTED"));
        Assert.Equal(UI.State.PreGame, UI.currentState);
        Assert.Equal(1f, Time.timeScale);
        Launch.Run("tap");
        Assert.Equal(UI.State.Gameplay, UI.currentState);

        // A video closed early grants no continue; the continue screen shows again.
        Launch.Run("touch StormCloud\nwait 0.5");
        Assert.Equal(UI.State.Continue, UI.currentState);
        SpilGames.Unity.Spil.Instance.closeVideoEarly = true;
        Launch.Run("press UI.ContinueAd\nwait 1.5");
        Assert.Equal(UI.State.Continue, UI.currentState);
        Assert.Equal(UI.TransitionState.invisible, UI.currentTransitionState);
        Launch.Run("press UI.ContinueDismiss\nwait 0.1");
        Assert.Equal(UI.State.GameOver, UI.currentState);
    }

    [Fact]
    public void PauseFreezesTimeAndResumeCountsDown()
    {
        Launch.Played();
        PlayerController player = Launch.Player;
        Launch.Run("tap\ntouch Coin\nwait 0.5");
        Vector2 velocity = player.rigidbody.velocity;
        Launch.Run("press UI.PauseButton\nwait 0.05");
        Assert.Equal(UI.State.Paused, UI.currentState);
        Assert.Equal(PlayerController.State.Paused, player.currentState);
        Vector3 position = player.transform.position;
        Launch.Run("wait 1");
        Assert.True((player.transform.position - position).magnitude < 0.001f);

        Launch.Run("press UI.ResumeGame");
        System.Collections.Generic.List<string> countdown = new System.Collections.Generic.List<string>();
        // Frames are stepped one at a time so every FloatingText alive during the countdown is
        // seen; Contains keeps each text once although it stays up for many frames.
        for (int i = 0; i < 60 * 4; i++)
        {
            Host.Frame();
            foreach (GameObject g in Host.SceneObjects().Where(g => g.name == "FloatingText(Clone)"))
            {
                string text = g.GetComponent<UnityEngine.UI.Text>().text;
                if (!countdown.Contains(text))
                {
                    countdown.Add(text);
                }
            }
        }
        // Only one-character texts are compared, so longer floating texts cannot break the check;
        // the order is the order each first appeared.
        Assert.Equal(new[] { "3", "2", "1" }, countdown.Where(t => t.Length == 1));
        Assert.Equal(UI.State.Gameplay, UI.currentState);
        Assert.Equal(1f, Time.timeScale);
        Assert.NotEqual(PlayerController.State.Paused, player.currentState);

        // Escape, and a return from the background, pause a run too.
        Launch.Run("key Escape\nwait 0.05");
        Assert.Equal(UI.State.Paused, UI.currentState);
        // The 4-second wait brings the run back to Gameplay before background and foreground, so
        // the pause seen afterwards comes from the return to the foreground.
        Launch.Run("press UI.ResumeGame\nwait 4\nbackground\nforeground\nwait 0.05");
        Assert.Equal(UI.State.Paused, UI.currentState);

        Assert.True(Score.Get() > 0);
        // Back to menu discards the run: after 1.5 seconds the score is 0 and the player inactive,
        // unlike a continue, which keeps the score.
        Launch.Run("press UI.BackToMenu\nwait 1.5");
        Assert.Equal(UI.State.PreGame, UI.currentState);
        Assert.Equal(0, Score.Get());
        Assert.Equal(PlayerController.State.Inactive, player.currentState);
    }

    [Fact]
    public void GameOverSavesAndShowsTheHighScoreAndRetryStartsANewRun()
    {
        Launch.Played(() => CCPlayerPrefs.SetGems(150));
        Launch.Run("tap\ntouch Coin\ntouch Coin");
        int score = Score.Get();
        Launch.DieAndDismiss();
        UI ui = UI.instance;
        Assert.Equal(UI.State.GameOver, UI.currentState);
        // The first game's score becomes the saved high score, so the new-high-score label shows
        // and the plain high score object is hidden.
        Assert.Equal(score, CCPlayerPrefs.GetHighScore());
        Assert.Equal(score.ToString(), ui.highScoreText[0].text);
        Assert.True(ui.newHighScoreText.activeSelf);
        Assert.False(ui.highScoreObject.activeSelf);
        Assert.True(Launch.Logged("Score reported: " + score + " to leaderboard_best"));
        Assert.True(ui.spinToWinButton.activeSelf);
        Assert.False(ui.freeGiftButton.activeSelf);

        Launch.Run("press UI.RetryButton\nwait 1.5");
        Assert.Equal(UI.State.PreGame, UI.currentState);
        Assert.Equal("0", ui.scoreText[0].text);
        Launch.Run("tap");
        Assert.Equal(UI.State.Gameplay, UI.currentState);
        // The second run dies with no coins collected; the label stays off and the saved high
        // score keeps the first run's value.
        Launch.Run("touch StormCloud\nwait 0.5\npress UI.ContinueDismiss\nwait 0.1");
        Assert.Equal(UI.State.GameOver, UI.currentState);
        Assert.False(ui.newHighScoreText.activeSelf);
        Assert.Equal(score, CCPlayerPrefs.GetHighScore());
    }

    [Fact]
    public void EscapeGoesBackOrClosesOnEachScreen()
    {
        Launch.Played();
        Launch.Run("press UI.Settings\nwait 0.1\npress UI.LanguageSelect\nwait 0.1");
        Assert.Equal(UI.State.languages, UI.currentState);
        Launch.Run("key Escape\nwait 0.1");
        Assert.Equal(UI.State.settings, UI.currentState);
        Launch.Run("key Escape\nwait 0.1");
        Assert.Equal(UI.State.PreGame, UI.currentState);

        Launch.Run("press UI.CharacterSelectScreen\nwait 0.1");
        Assert.Equal(UI.State.characterSelect, UI.currentState);
        Launch.Run("key Escape\nwait 0.1");
        Assert.Equal(UI.State.PreGame, UI.currentState);

        Launch.Run("press UI.Shop\nkey Escape");
        Assert.Equal(UI.OverlayState.hidden, UI.currentOverlayState);

        Launch.Run("tap\nkey Escape\nwait 0.1");
        Assert.Equal(UI.State.Paused, UI.currentState);
        // A second Escape resumes; the 4-second wait lets the countdown finish before Gameplay is
        // checked.
        Launch.Run("key Escape\nwait 4");
        Assert.Equal(UI.State.Gameplay, UI.currentState);

        Launch.DieByLightning();
        // On the continue screen Escape dismisses to GameOver, on GameOver it returns to PreGame,
        // and only on PreGame does it request a quit.
        Launch.Run("wait 2\nkey Escape\nwait 0.1");
        Assert.Equal(UI.State.GameOver, UI.currentState);
        Launch.Run("key Escape\nwait 1.5");
        Assert.Equal(UI.State.PreGame, UI.currentState);

        Assert.False(Host.quitRequested);
        Launch.Run("key Escape");
        Assert.True(Host.quitRequested);
    }
}
