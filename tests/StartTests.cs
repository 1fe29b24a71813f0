/*
 * Checks what happens from launch onward: the first menu and tutorial, how saved prefs are
 * applied, the music and language settings, the screenshot key, the on-screen log reporter and the
 * gem interval fetched from a server. Each test launches from fresh or prepared prefs, drives
 * input through Launch.Run, and checks UI text through Program.Describe, the saved prefs and scene
 * objects. The last test also runs a local HTTP listener and changes an environment setting and
 * the culture, restoring both afterwards.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

/// <summary>Launch, tutorial, settings and the parts around them.</summary>
public class StartTests
{
    [Fact]
    public void FreshStartShowsTheMenuAndATapStartsTheTutorial()
    {
        // With no saved prefs the menu shows the pre-game prompt, and a tap opens the tutorial's
        // first message.
        Launch.Fresh();
        Assert.Contains("UI PreGame", Program.Describe());
        Assert.Contains("message \"Tap to jump\"", Program.Describe());

        Launch.Run("tap\nwait 1");
        Assert.Contains("message \"Tap to jump up and to the side\"", Program.Describe());
    }

    [Fact]
    public void LaunchAppliesTheSavedPrefs()
    {
        // Prefs written in the callback are in place before the scene starts, so launch must show
        // language 1 text, 42 gems, high score 17, the unlocked and chosen critter 2 and music
        // off.
        Launch.Played(() =>
        {
            CCPlayerPrefs.SetGems(42);
            CCPlayerPrefs.SetHighScore(17);
            CCPlayerPrefs.SetLanguageIndex(1);
            CCPlayerPrefs.UnlockCritter(2);
            CCPlayerPrefs.SetSelectedCharacterIndex(2);
            CCPlayerPrefs.SetPlayMusic(false);
        });
        UI ui = UI.instance;
        Assert.Equal(UI.State.PreGame, UI.currentState);
        Assert.Contains("message \"Tik om te springen\"", Program.Describe());
        Assert.Equal("42", ui.gemsText[0].text);
        Assert.Equal("17", ui.highScoreText[0].text);

        // Critter 2's prefab carries the light, tint and ambient colours and the background sprite
        // that the scene must take on.
        CritterAttributes fox = Object.FindObjectOfType<CharacterSelect>().characterPrefabs[2].GetComponent<CritterAttributes>();
        Assert.Equal("FOX(Clone)", Launch.Player.critterParent.GetComponentInChildren<CritterAttributes>().name);
        Assert.Equal(fox.directionalLightColour, Object.FindObjectOfType<GameController>().directionalLight.color);
        Assert.Equal(fox.cloudTintColour, Object.FindObjectOfType<GameController>().cloudTintMaterial.color);
        Assert.Equal(fox.ambientColour, RenderSettings.ambientLight);
        Assert.Same(fox.backgroundSprites[1], Object.FindObjectOfType<BackgroundAnimator>().backgroundLayer1.GetComponent<SpriteRenderer>().sprite);

        Assert.Equal(5, Launch.Count("Coin(Clone)"));
        // Price texts stay empty at launch.
        Assert.All(Object.FindObjectOfType<IAPManager>().priceDisplays, t => Assert.Equal(string.Empty, t.text));
        Assert.True(SFX.instance.music.isPlaying);
        Assert.True(SFX.instance.masterMixer.GetFloat("masterVolume", out float volume));
        // Music off shows as the mixer's master volume held at -80.
        Assert.Equal(-80f, volume);
        Assert.True(Launch.Logged("Sign-in asked"));
        Assert.True(Launch.Logged("Spil requestRewardVideo"));
    }

    [Fact]
    public void TutorialShowsEachMessageAfterATapThenPlays()
    {
        string folder = Launch.Fresh();
        Launch.Run("tap\nwait 1");
        // Each of the three tutorial messages stays for 2 s without input while the player is
        // inactive; only a tap moves on.
        for (int i = 1; i <= 3; i++)
        {
            Assert.Contains("message \"" + SmartLocalization.LanguageManager.Instance.GetTextValue("Tutorial.Message" + i) + "\"", Program.Describe());
            Assert.Equal(PlayerController.State.Inactive, Launch.Player.currentState);
            Launch.Run("wait 2");
            Assert.Contains("message \"" + SmartLocalization.LanguageManager.Instance.GetTextValue("Tutorial.Message" + i) + "\"", Program.Describe());
            Launch.Run("tap\nwait 1");
        }
        Assert.True(CCPlayerPrefs.GetTutorialFinished());
        Assert.True(UI.instance.pauseButton.activeSelf);
        Assert.Equal(5, Launch.Count("Coin(Clone)"));
        Assert.NotEqual(PlayerController.State.Inactive, Launch.Player.currentState);

        // Relaunching on the same saved folder skips the tutorial because it was saved as
        // finished.
        Launch.Start(folder);
        Launch.Run("tap\nwait 1");
        Assert.Equal(UI.State.Gameplay, UI.currentState);
        Assert.DoesNotContain("Tutorial", Program.Describe());
    }

    [Fact]
    public void MusicToggleIsSavedAndMutesTheMixer()
    {
        string folder = Launch.Fresh();
        AudioMixer mixer = SFX.instance.masterMixer;
        // With music on, the mixer reports no set value for masterVolume; turning music off sets
        // -80 and turning it on clears it again.
        Assert.False(mixer.GetFloat("masterVolume", out _));

        Launch.Run("press SFX.SetPlayMusicToggle false");
        Assert.False(CCPlayerPrefs.GetPlayMusic());
        Assert.True(mixer.GetFloat("masterVolume", out float muted));
        Assert.Equal(-80f, muted);

        Launch.Run("press SFX.SetPlayMusicToggle true");
        Assert.True(CCPlayerPrefs.GetPlayMusic());
        Assert.False(mixer.GetFloat("masterVolume", out _));
    }

    [Fact]
    public void LanguageIsSavedAndEveryTextRefreshes()
    {
        string folder = Launch.Fresh();
        Localisation localisation = Object.FindObjectOfType<Localisation>();
        Assert.Equal("Shop", localisation.shop.title.text);

        // Index 1 is saved, and the localised texts on the shop, the game over screen and the menu
        // refresh at once.
        Launch.Run("press Localisation.ChangeLanguage 1");
        Assert.Equal(1, CCPlayerPrefs.GetLanguageIndex());
        Assert.Equal("Winkel", localisation.shop.title.text);
        Assert.Equal("1100 edelstenen", localisation.shop.secondIAP.text);
        Assert.Equal("Win een figuur voor 100 edelstenen", localisation.gameOver.unlockCharacter.text);
        Assert.Contains("message \"Tik om te springen\"", Program.Describe());

        // Every language offered loads each en-GB key and shows the menu message in it.
        string[] keys = File.ReadAllLines(Path.Combine(System.AppContext.BaseDirectory, "Language.en-GB.txt")).Select(l => l.Split('=')[0]).ToArray();
        // Indices 2 to 15; a value equal to its key counts as missing, and the menu message must
        // use that language's value.
        for (int i = 2; i < 16; i++)
        {
            Launch.Run("press Localisation.ChangeLanguage " + i);
            SmartLocalization.LanguageManager language = SmartLocalization.LanguageManager.Instance;
            Assert.All(keys, key => Assert.NotEqual(key, language.GetTextValue(key)));
            Assert.Contains("message \"" + language.GetTextValue("Pregame.Instruction") + "\"", Program.Describe());
        }
        Assert.False(Launch.Logged("No language data"));
    }

    [Fact]
    public void CaptureKeyWritesAScreenshotAtSuperSize()
    {
        string folder = Launch.Fresh();
        Launch.Run("key F12");
        byte[] png = File.ReadAllBytes(Path.Combine(folder, "Screenshot.png"));
        // A PNG's IHDR chunk holds the width at bytes 16 to 19 and the height at 20 to 23,
        // big-endian, so the shot is 2160 by 3840.
        Assert.Equal(2160, (png[16] << 24) | (png[17] << 16) | (png[18] << 8) | png[19]);
        Assert.Equal(3840, (png[20] << 24) | (png[21] << 16) | (png[22] << 8) | png[23]);
    }

    [Fact]
    public void ReporterDrawsOnEveryGuiPass()
    {
        Launch.Fresh();
        Reporter reporter = Object.FindObjectOfType<Reporter>();
        int passes = reporter.drawPasses;
        Launch.Run("wait 0.5");
        // Half a second must bring exactly 30 more draw passes, and every logged line must be
        // shown.
        Assert.Equal(passes + 30, reporter.drawPasses);
        Assert.Contains("Sign-in asked", reporter.logs);
        Assert.Equal(reporter.logs.Count, reporter.linesShown);
    }

    [Fact]
    public void GemIntervalIsTheServersNumberOrTheFallback()
    {
        Launch.Fresh();
        // With no server setting the interval stays at the 6 s fallback, and no parse error is
        // logged.
        Launch.Run("wait 0.5");
        Assert.Equal(6f, WebRequestManager.instance.gemFrequency);
        Assert.False(Launch.Logged("FormatException"));

        using (HttpListener server = new HttpListener())
        {
            // The port comes from the process id, so processes whose ids differ mod 20000 use
            // different ports: id 54321 gives 20000 + 14321 = 34321.
            int port = 20000 + System.Environment.ProcessId % 20000;
            server.Prefixes.Add("http://127.0.0.1:" + port + "/");
            server.Start();
            // Answers a single request with the body 2.5.
            server.BeginGetContext(result =>
            {
                try
                {
                    HttpListenerContext context = server.EndGetContext(result);
                    byte[] body = Encoding.UTF8.GetBytes("2.5");
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
                catch (HttpListenerException)
                {
                    // The listener closed with no request.
                }
            }, null);
            System.Environment.SetEnvironmentVariable(Scene.gemFrequencyUrlSetting, "http://127.0.0.1:" + port + "/gems");
            // A device whose decimal separator is a comma reads the number the same.
            System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                Launch.Fresh();
                // Up to 300 frames with 10 ms sleeps, about 3 s, stopping as soon as the value
                // leaves 6.
                for (int i = 0; i < 300 && WebRequestManager.instance.gemFrequency == 6f; i++)
                {
                    Thread.Sleep(10);
                    Host.Frame();
                }
            }
            finally
            {
                // Cleared and restored even when the wait throws, so later tests launch without
                // the server URL or the German culture.
                System.Environment.SetEnvironmentVariable(Scene.gemFrequencyUrlSetting, null);
                System.Globalization.CultureInfo.CurrentCulture = culture;
            }
            Assert.Equal(2.5f, WebRequestManager.instance.gemFrequency);
        }
    }
}
