using System.Collections;
using UnityEngine;

public class SocialManager : MonoBehaviour {
    public static SocialManager instance;

    /// <summary>
    /// The android leaderboard key.
    /// </summary>
    public string androidLeaderboardKey;

    //// GameCenter Leaderboard key.
    /// <summary>
    /// The ios leaderboard key.
    /// </summary>
    public string iosLeaderboardKey;

    // used to set local achievements if they're reached
    /// <summary>
    /// The character unlocks.
    /// </summary>
    public Achievement[] characterUnlocks;
    /// <summary>
    /// The jumps.
    /// </summary>
    public Achievement[] jumps;
    /// <summary>
    /// The bounces.
    /// </summary>
    public Achievement[] bounces;
    /// <summary>
    /// The score.
    /// </summary>
    public Achievement[] score;
    /// <summary>
    /// The first game.
    /// </summary>
    public Achievement firstGame;

    /// <summary>
    /// The unlock count.
    /// </summary>
    private int unlockCount;
    /// <summary>
    /// The jump count.
    /// </summary>
    private int jumpCount;
    /// <summary>
    /// The bounce count.
    /// </summary>
    private int bounceCount;
    /// <summary>
    /// The score count.
    /// </summary>
    private int scoreCount;

    //Player prefs to cache the unlock counts
    /// <summary>
    /// The unlock index.
    /// </summary>
    private int unlockIndex;
    /// <summary>
    /// The jump index.
    /// </summary>
    private int jumpIndex;
    /// <summary>
    /// The bounce index.
    /// </summary>
    private int bounceIndex;
    /// <summary>
    /// The score index.
    /// </summary>
    private int scoreIndex;

    // Test renderer for screenshots.
    /// <summary>
    /// The screenshot test renderer.
    /// </summary>
    public Renderer screenshotTestRenderer;
    /// <summary>
    /// The width of the screenshot.
    /// </summary>
    public int screenshotWidth;
    /// <summary>
    /// The height of the screenshot.
    /// </summary>
    public int screenshotHeight;
    /// <summary>
    /// The screenshot tex.
    /// </summary>
    private Texture2D screenshotTex;

    /// <summary>
    /// Gets a value indicating whether this <see cref="SocialManager"/> is authenticated.
    /// </summary>
    /// <value><c>true</c> if authenticated; otherwise, <c>false</c>.</value>
    public bool authenticated {
        get;
        private set;
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start() {
        instance = this;
        unlockCount = CCPlayerPrefs.GetUnlockCount();
        unlockIndex = CCPlayerPrefs.GetUnlockIndex();
        jumpIndex = CCPlayerPrefs.GetJumpIndex();
        bounceIndex = CCPlayerPrefs.GetBounceIndex();
        scoreIndex = CCPlayerPrefs.GetScoreIndex();
        PlayerController.e_Jump += HandleJump;
        PlayerController.e_bounce += HandleBounce;
        Score.e_add += HandleScoreAdd;
        CharacterSelect.e_CharacterUnlocked += HandleCharacterUnlocked;
        GameController.e_GameOver += ResetAllCounts;
        GooglePlayGames.PlayGamesPlatform.InitializeInstance(new GooglePlayGames.BasicApi.PlayGamesClientConfiguration());
        GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
        GooglePlayGames.PlayGamesPlatform.Activate();
        // A stored 1 skips the automatic sign-in prompt on launch; the achievements and
        // leaderboard buttons still ask again.
        if (PlayerPrefs.GetInt("declinedSocial") != 1) {
            Social.localUser.Authenticate(HandleAuthentication);
        }
        // Sized to the screen at start, so a later resolution or orientation change leaves it the
        // old size.
        screenshotTex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
    }

    void OnDestroy() {
        PlayerController.e_Jump -= HandleJump;
        PlayerController.e_bounce -= HandleBounce;
        Score.e_add -= HandleScoreAdd;
        CharacterSelect.e_CharacterUnlocked -= HandleCharacterUnlocked;
        GameController.e_GameOver -= ResetAllCounts;
    }

    /// <summary>
    /// Handles the authentication.
    /// </summary>
    /// <param name="success">If set to <c>true</c> success.</param>
    private void HandleAuthentication(bool success) {
        if (success) {
            authenticated = true;
            Debug.Log("SocialPlatforms authenticated successfully");
            //unlock the achievements or set the user's highscore if any were reached in a previous session.
            UnlockMultiple(characterUnlocks, unlockIndex - 1);
            UnlockMultiple(jumps, jumpIndex - 1);
            UnlockMultiple(bounces, bounceIndex - 1);
            UnlockMultiple(score, scoreIndex - 1);
        } else {
            authenticated = false;
            // Any failed sign-in, not only a refusal, stops the automatic prompt on later
            // launches.
            PlayerPrefs.SetInt("declinedSocial", 1);
            Debug.Log("SocialPlatforms failed to authenticate");
        }
    }

    /// <summary>
    /// Shows the achievements.
    /// </summary>
    public void ShowAchievements() {
        if (authenticated) {
            Social.ShowAchievementsUI();
        } else {
            Social.localUser.Authenticate(HandleAuthentication);
        }
    }

    /// <summary>
    /// Shows the leaderboards.
    /// </summary>
    public void ShowLeaderboards() {
        if (authenticated) {
            Social.ShowLeaderboardUI();
        } else {
            Social.localUser.Authenticate(HandleAuthentication);
        }
    }

    /// <summary>
    /// Handles the character unlock achievements.
    /// </summary>
    private void HandleCharacterUnlocked() {
        // The unlock count is kept in player prefs, so unlike jumps, bounces and score it carries
        // over between games.
        unlockCount = CCPlayerPrefs.UnlockCharacter();
        // Only one tier can pass per unlock; if the count has passed two targets, the next tier
        // waits for the next unlock.
        if (unlockIndex < characterUnlocks.Length && unlockCount >= characterUnlocks[unlockIndex].target) {
            Debug.Log("achievement: unlock " + characterUnlocks[unlockIndex].target + " characters");
            UnlockAchievement(characterUnlocks[unlockIndex]);
            unlockIndex++;
            CCPlayerPrefs.SetUnlockIndex(unlockIndex);
        }

    }

    /// <summary>
    /// Handles the score add.
    /// </summary>
    /// <param name="amount">Amount.</param>
    private void HandleScoreAdd(int amount) {
        // Score is summed over one game only, since the game-over handler zeroes it.
        scoreCount += amount;
        if (scoreIndex < score.Length && scoreCount >= score[scoreIndex].target) {
            Debug.Log("achievement: score " + score[scoreIndex].target);
            UnlockAchievement(score[scoreIndex]);
            scoreIndex++;
            CCPlayerPrefs.SetScoreIndex(scoreIndex);
        }
    }

    /// <summary>
    /// Handles the bounce.
    /// </summary>
    private void HandleBounce() {
        bounceCount++;
        if (bounceIndex < bounces.Length && bounceCount >= bounces[bounceIndex].target) {
            Debug.Log("achievement: bounce " + bounces[bounceIndex].target);
            UnlockAchievement(bounces[bounceIndex]);
            bounceIndex++;
            CCPlayerPrefs.SetBounceIndex(bounceIndex);
        }
    }

    /// <summary>
    /// Handles the jump.
    /// </summary>
    /// <param name="position">Position.</param>
    private void HandleJump(Vector3 position) {
        jumpCount++;
        // Jump, bounce and score tiers must be ordered by rising target, since only the tier at
        // the current index is tested.
        if (jumpIndex < jumps.Length && jumpCount >= jumps[jumpIndex].target) {
            Debug.Log("achievement: jumps " + jumps[jumpIndex].target);
            UnlockAchievement(jumps[jumpIndex]);
            jumpIndex++;
            CCPlayerPrefs.SetJumpIndex(jumpIndex);
        }
    }

    /// <summary>
    /// Resets all counts.
    /// </summary>
    private void ResetAllCounts() {
        // Counts restart each game, so jump, bounce and score targets must be reached within a
        // single game.
        jumpCount = bounceCount = scoreCount = 0;
        // The first game's achievement is reported when the first game ends, and only once per
        // install.
        if (!CCPlayerPrefs.GetPlayedFirstGame()) {
            UnlockAchievement(firstGame);
            CCPlayerPrefs.SetPlayedFirstGame(true);
        }
    }

    /// <summary>
    /// Unlocks the achievement.
    /// </summary>
    /// <param name="a">The achievement.</param>
    private void UnlockAchievement(Achievement a) {
        string key = a.androidKey;

        /* Unlock achievement based on key*/

        Social.ReportProgress(key, 100.0, (bool success) => {
            Debug.Log(success ? "Achievement unlocked successfully" : "Achievement failed to unlock");
        });
    }

    /// <summary>
    /// Reports the score.
    /// </summary>
    /// <param name="score">Score.</param>
    public void ReportScore(int score) {
        string leaderboardKey = androidLeaderboardKey;

        
        // The callback only logs the result; a failed report is not retried.
        Social.ReportScore(score, leaderboardKey, (bool success) => {
            Debug.Log(success ? "Successfully reported score" : "Score report unsuccessful");
        });
    }   

    /// <summary>
    /// Unlocks the multiple.
    /// </summary>
    /// <param name="achievements">Achievements.</param>
    /// <param name="no">Number.</param>
    private void UnlockMultiple(Achievement[] achievements, int no) {
        // The bound is inclusive: no = 2 reports entries 0, 1 and 2, so no must be below the array
        // length.
        for (int i = 0; i <= no; i++) {
            UnlockAchievement(achievements[i]);
        }
    }

    /// <summary>
    /// Takes the screenshot.
    /// </summary>
    /// <param name="centrePos">Centre position.</param>
    public void TakeScreenshot(Vector3 centrePos) {
        StartCoroutine(ScreenshotRoutine(centrePos));
    }

    /// <summary>
    /// Screenshots the routine.
    /// </summary>
    /// <returns>The routine.</returns>
    /// <param name="centrePos">Centre position.</param>
    private IEnumerator ScreenshotRoutine(Vector3 centrePos) {
        // Waiting for the end of the frame lets ReadPixels read the finished frame instead of a
        // half-drawn one.
        yield return new WaitForEndOfFrame();
        Vector3 screenPos = Camera.main.WorldToScreenPoint(centrePos);
        // Half the configured size is taken off the centre's screen point: a centre at (400, 300)
        // with size 200 by 100 gives (300, 250).
        Vector2 captureRect = new Vector2(screenPos.x - screenshotWidth / 2 , screenPos.y - screenshotHeight / 2);
        // The whole screen is copied into the texture, which must be the screen's size.
        screenshotTex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        // Apply pushes the read pixels to the GPU so the test renderer shows them.
        screenshotTex.Apply();
        if (screenshotTestRenderer) {
            screenshotTestRenderer.material.mainTexture = screenshotTex;
        }
    }

    /// <summary>
    /// Shares the score.
    /// </summary>
    /// <param name="score">Score.</param>
    public void ShareScore(int score) {
        // Every % in the localized text becomes the score; the texture is the last capture, or
        // blank if none was taken.
        SPShareUtility.ShareMedia("Cloud Critters", SmartLocalization.LanguageManager.Instance.GetTextValue("Social.Share").Replace("%", score.ToString()) , screenshotTex);
    }
}
