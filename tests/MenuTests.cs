/*
 * Drives full launches through Launch to check the menu features: choosing and unlocking
 * characters, the paid spin, the timed free gift, ads that pay gems, shop purchases, achievements
 * and social screens, sharing, and analytics events. Most scenarios start from Launch.Played with
 * a chosen gem balance, then assert on prefs through CCPlayerPrefs, on UI objects and on lines
 * captured in Launch.logs. Reusing a prefs folder across Launch.Start calls carries saved state,
 * such as the next gift time, into a later launch, while the log list starts empty at each launch.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>Characters, spins, gifts, ads, the shop, achievements, sharing and analytics.</summary>
public class MenuTests
{
    /// <summary>
    /// Returns the name of the object carrying CritterAttributes under the player's critter parent,
    /// which reads as the prefab name plus "(Clone)", such as "FOX(Clone)" once the fox is chosen.
    /// </summary>
    private static string Critter()
    {
        return Launch.Player.critterParent.GetComponentInChildren<CritterAttributes>().name;
    }

    [Fact]
    public void CharacterSelectHoversTheCentredCharacterAndSelectsOrUnlocksIt()
    {
        Launch.Played(() => CCPlayerPrefs.SetGems(600));
        CharacterSelect select = UnityEngine.Object.FindObjectOfType<CharacterSelect>();
        Launch.Run("press UI.CharacterSelectScreen\nwait 0.1");
        Assert.Equal(UI.State.characterSelect, UI.currentState);
        Assert.Equal("Bunny", select.nameText.text);
        Assert.True(select.characterSelectButton.activeSelf);
        // Character 3 starts locked, which its first tint material shows as lockedColour before
        // any scrolling.
        Assert.Equal(select.lockedColour, select.characterPrefabs[3].GetComponent<CritterAttributes>().tintMaterials[0].color);

        string[] names = { "Bunny", "Panda", "Fox", "Owl", "Money Cat" };
        // Scrolling from the last index down to 0 checks that each carousel position shows its own
        // name.
        for (int i = names.Length - 1; i >= 0; i--)
        {
            Launch.Run("press CharacterSelect.SetScroll " + i);
            Assert.Equal(names[i], select.nameText.text);
        }

        Launch.Run("press CharacterSelect.SetScroll 2");
        Assert.False(select.characterSelectButton.activeSelf);
        Assert.True(select.characterUnlockButton.activeSelf);
        // Worked cost: the fox costs 500, so the 600 gems at launch fall to 100; unlocking also
        // selects it, swaps the critter and sets the directional light to the fox's colour.
        Assert.Equal("500 gems", select.unlockButtonText.text);
        Launch.Run("press UI.CharacterUnlock\nwait 0.1");
        Assert.Equal(100, CCPlayerPrefs.GetGems());
        Assert.True(CCPlayerPrefs.CritterIsAvailable(2));
        Assert.Equal(2, CCPlayerPrefs.GetSelectedCharacterIndex());
        Assert.Equal("FOX(Clone)", Critter());
        Assert.Equal(select.characterPrefabs[2].GetComponent<CritterAttributes>().directionalLightColour, UnityEngine.Object.FindObjectOfType<GameController>().directionalLight.color);
        Assert.Equal(UI.State.PreGame, UI.currentState);

        // With 100 gems left, unlocking character 3 opens the shop and leaves it locked; after
        // closing the overlay, scrolling back to 0 and selecting still works.
        Launch.Run("press UI.CharacterSelectScreen\nwait 0.1\npress CharacterSelect.SetScroll 3\npress UI.CharacterUnlock");
        Assert.Equal(UI.OverlayState.shop, UI.currentOverlayState);
        Assert.False(CCPlayerPrefs.CritterIsAvailable(3));
        Launch.Run("press UI.CloseOverlay\npress CharacterSelect.SetScroll 0\npress UI.CharacterSelect\nwait 0.1");
        Assert.Equal("BUNNY(Clone)", Critter());
        Assert.Equal(UI.State.PreGame, UI.currentState);

        // A locked character with no attributes still takes its place in the carousel.
        Launch.Start(Launch.NewFolder(), null, () => UnityEngine.Object.FindObjectOfType<CharacterSelect>().characterPrefabs[3] = Host.Prefab(new GameObject("OWL")));
        select = UnityEngine.Object.FindObjectOfType<CharacterSelect>();
        Launch.Run("press UI.CharacterSelectScreen\nwait 0.1\npress CharacterSelect.SetScroll 4");
        Assert.Equal("Money Cat", select.nameText.text);
        Assert.True(select.characterUnlockButton.activeSelf);
        Assert.False(Launch.Logged("NullReferenceException"));
    }

    [Fact]
    public void SpinUnlocksAndShowsARandomCharacterButNeverTheLast()
    {
        Launch.Played(() => CCPlayerPrefs.SetGems(2000));
        // A fixed seed makes the twenty random picks repeat on every run of the test.
        UnityEngine.Random.InitState(11);
        for (int i = 0; i < 20; i++)
        {
            Launch.Run("press UI.SpinToWinScreen\npress UI.SpinToWinStart");
            // Worked cost: each spin takes 100 gems, so after spin i+1 the balance is 2000 - 100 *
            // (i + 1), reaching 0 after the twentieth; index 4 is never picked.
            Assert.Equal(2000 - 100 * (i + 1), CCPlayerPrefs.GetGems());
            int selected = CCPlayerPrefs.GetSelectedCharacterIndex();
            Assert.True(CCPlayerPrefs.CritterIsAvailable(selected));
            Assert.NotEqual(4, selected);
            // The expected message uses the localized text under "Character: " plus the prefab
            // name, so the check follows the active language.
            string name = SmartLocalization.LanguageManager.Instance.GetTextValue("Character: " + UnityEngine.Object.FindObjectOfType<CharacterSelect>().characterPrefabs[selected].name);
            Assert.Equal("You unlocked " + name + "!", UI.instance.characterUnlockText.text);
            Assert.Equal(UnityEngine.Object.FindObjectOfType<CharacterSelect>().characterPrefabs[selected].name + "(Clone)", Critter());
        }
        Assert.False(UI.instance.spinToWinButton.activeSelf);
    }

    [Fact]
    public void FreeGiftComesAfterTheFirstGamesAndThenWaitsItsTime()
    {
        // The folder is kept so later launches read the same prefs, including the stored next-gift
        // time.
        string folder = Launch.Played();
        Launch.PlayToGameOver();
        Assert.False(UI.instance.freeGiftButton.activeSelf);
        Launch.Run("press UI.RetryButton\nwait 1.5");
        Launch.PlayToGameOver();
        // The gift button is hidden after the first game over and shown after the second.
        Assert.True(UI.instance.freeGiftButton.activeSelf);

        Launch.Run("press UI.ClaimFreeGift");
        Assert.Equal(25, CCPlayerPrefs.GetGems());
        Assert.Equal("25 gems", UI.instance.chestText.text);
        Assert.False(UI.instance.freeGiftButton.activeSelf);
        // The next gift time is stored as an invariant-culture string and must lie 389 to 390
        // minutes after the claim, the range leaving room for time spent in the test.
        DateTime next = DateTime.Parse(CCPlayerPrefs.GetNextGiftString(), System.Globalization.CultureInfo.InvariantCulture);
        Assert.InRange(next - DateTime.Now, TimeSpan.FromMinutes(389), TimeSpan.FromMinutes(390));
        // The chest plays over the game-over screen, so Escape still retries.
        Launch.Run("key Escape\nwait 1.5");
        Assert.Equal(UI.State.PreGame, UI.currentState);

        // Relaunching on the same folder keeps the stored time, so the gift stays hidden;
        // backdating it by a minute in the prefs action shows the button again.
        Launch.Start(folder);
        Launch.PlayToGameOver();
        Assert.False(UI.instance.freeGiftButton.activeSelf);

        Launch.Start(folder, () => CCPlayerPrefs.SetNextGiftString(DateTime.Now.AddMinutes(-1).ToString(System.Globalization.CultureInfo.InvariantCulture)));
        Launch.PlayToGameOver();
        Assert.True(UI.instance.freeGiftButton.activeSelf);
    }

    [Fact]
    public void AdForGemsPaysOnTheMenuAfterTheFirstGameThenCoolsDown()
    {
        Launch.Played();
        // The ad-for-gems marker is off before any game and on at the menu after the first game
        // over.
        Assert.False(UI.instance.adReadyObject.activeSelf);
        Launch.PlayToGameOver();
        Launch.Run("press UI.RetryButton\nwait 1.5");
        Assert.True(UI.instance.adReadyObject.activeSelf);

        // A video closed early pays nothing.
        SpilGames.Unity.Spil.Instance.closeVideoEarly = true;
        Launch.Run("press UI.WatchAnAdForGems");
        Assert.Equal(0, CCPlayerPrefs.GetGems());
        Assert.True(UI.instance.adReadyObject.activeSelf);
        Assert.False(Launch.Logged("NullReferenceException"));

        SpilGames.Unity.Spil.Instance.closeVideoEarly = false;
        Launch.Run("press UI.WatchAnAdForGems");
        Assert.Equal(20, CCPlayerPrefs.GetGems());
        Assert.Equal("20 gems", UI.instance.chestText.text);
        Assert.False(UI.instance.adReadyObject.activeSelf);

        // A video watched mid-run pays nothing.
        Launch.Run("tap\npress UI.WatchAnAdForGems");
        // Three "HANDLE AD STARTED" lines show the mid-run video did start, after the early-closed
        // and the paid ones, yet the balance stays at the 20 paid on the menu.
        Assert.True(Launch.logs.Count(l => l == "HANDLE AD STARTED") == 3);
        Assert.Equal(20, CCPlayerPrefs.GetGems());

        Launch.DieAndDismiss();
        Launch.Run("press UI.RetryButton\nwait 1.5");
        Assert.Equal(UI.State.PreGame, UI.currentState);
        // After the paid video the marker stays off through another game and retry.
        Assert.False(UI.instance.adReadyObject.activeSelf);
    }

    [Fact]
    public void ShopAnswersUnpaidAndApprovedPurchasesPayTheirPack()
    {
        Launch.Played();
        Launch.Run("press UI.Shop");
        Assert.Equal(UI.OverlayState.shop, UI.currentOverlayState);
        Assert.True(UI.instance.doubleGemsButton.activeSelf);
        // Until approvePurchases is set, the purchase is declined and the restore fails, both read
        // from the log after a 5-second wait with the balance still 0.
        Launch.Run("press IAPManager.PurchaseGems 1\npress IAPManager.RestorePurchases\nwait 5");
        Assert.Equal(0, CCPlayerPrefs.GetGems());
        Assert.True(Launch.Logged("Spil iapFailed: PaymentDeclined, com.syravo.350gems"));
        Assert.True(Launch.Logged("Restore purchases failed"));

        UnityPurchasing.approvePurchases = true;
        Launch.Run("press IAPManager.PurchaseGems 0");
        // Worked totals: pack 0 pays 500 on an empty balance, and packs 1 to 3 bring it to 4100,
        // which the first gems label shows as well.
        Assert.Equal(500, CCPlayerPrefs.GetGems());
        Assert.True(Launch.Logged("Spil walletUpdate: 500, 500, 0, purchasedGems, 0"));
        Assert.True(Launch.Logged("Spil iapPurchased: com.syravo.150gems, GPA."));
        Launch.Run("press IAPManager.PurchaseGems 1\npress IAPManager.PurchaseGems 2\npress IAPManager.PurchaseGems 3");
        Assert.Equal(4100, CCPlayerPrefs.GetGems());
        Assert.Equal("4100", UI.instance.gemsText[0].text);

        // Removing ads also hides the double-gems button, unlocks character 4 and switches the
        // player to it; the button stays hidden in the shop opened while paused.
        Launch.Run("press IAPManager.PurchaseRemoveAds");
        Assert.True(CCPlayerPrefs.GetNoAds());
        Assert.False(UI.instance.doubleGemsButton.activeSelf);
        Assert.True(CCPlayerPrefs.CritterIsAvailable(4));
        Assert.Equal("MONEY CAT(Clone)", Critter());

        Launch.Run("press UI.CloseOverlay\ntap\npress UI.Shop\nwait 0.1");
        Assert.Equal(UI.State.Paused, UI.currentState);
        Assert.False(UI.instance.doubleGemsButton.activeSelf);
    }

    [Fact]
    public void PurchasesInTheFirstSecondsAreReportedAsRestored()
    {
        Launch.Played(() => UnityPurchasing.approvePurchases = true);
        // Buying right after an approving launch is logged as a restore, never as a purchase.
        Launch.Run("press IAPManager.PurchaseRemoveAds");
        Assert.True(Launch.Logged("Spil iapRestored: skuId=come.syravo.gemdoubler"));
        Assert.False(Launch.Logged("Spil iapPurchased"));
    }

    [Fact]
    public void AchievementTiersAreReportedAndTheScreensNeedSignIn()
    {
        Launch.Played(() => CCPlayerPrefs.SetGems(100));
        // Four taps 0.3 seconds apart do not reach the jump tier; the fifth reports it.
        Launch.Run("tap\nwait 0.3\ntap\nwait 0.3\ntap\nwait 0.3\ntap\nwait 0.3");
        Assert.False(Launch.Logged("jumps_5"));
        Launch.Run("tap\nwait 0.3");
        Assert.True(Launch.Logged("Achievement reported: jumps_5 100"));
        for (int i = 0; i < 7; i++)
        {
            Launch.Run("touch Coin");
        }
        // Seven coins reach the score tier; dying and dismissing reports the first-game tier, and
        // the spin started on the game-over screen, paid from the 100 gems at launch, reports the
        // first unlock.
        Assert.True(Launch.Logged("Achievement reported: score_20 100"));
        Launch.DieAndDismiss();
        Assert.True(Launch.Logged("Achievement reported: first_game_1 100"));
        Launch.Run("press UI.SpinToWinStart");
        Assert.True(Launch.Logged("Achievement reported: unlock_1 100"));

        // Jumps count within one game.
        Launch.Run("press UI.RetryButton\nwait 1.5\ntap\nwait 0.3\ntap\nwait 0.3\ntap\nwait 0.3\ntap\nwait 0.3\ntap\nwait 0.3");
        // Five more taps in the second game add no second jump report.
        Assert.Single(Launch.logs, l => l.StartsWith("Achievement reported: jumps_5"));

        Launch.Run("press SocialManager.ShowAchievements\npress SocialManager.ShowLeaderboards");
        Assert.True(Launch.Logged("Achievements shown"));
        Assert.True(Launch.Logged("Leaderboard shown"));

        // With sign-in failing, the launch already asks once and records a decline; as the log
        // list is new for this launch, the second "Sign-in asked" comes from the achievements
        // button, which then shows nothing.
        Launch.Played(() => Social.signInSucceeds = false);
        Assert.Equal(1, PlayerPrefs.GetInt("declinedSocial"));
        Launch.Run("press SocialManager.ShowAchievements");
        Assert.Equal(2, Launch.logs.Count(l => l == "Sign-in asked"));
        Assert.False(Launch.Logged("Achievements shown"));
    }

    [Fact]
    public void ShareCarriesTheScoreAndTheDeathScreenshot()
    {
        Launch.Played();
        Launch.Run("tap\ntouch Coin\ntouch Coin");
        Launch.DieAndDismiss();
        Launch.Run("press UI.ShareScore");
        // The share text carries Score's value after the game over and an image, which follows the
        // screenshot taken at death.
        Assert.True(Launch.Logged("I scored " + Score.Get() + " points! Can you beat me? [image 1080x1920]"));
    }

    [Fact]
    public void AnalyticsHearOfStartsDeathsMilestonesAndWallets()
    {
        Launch.Played(() => CCPlayerPrefs.SetGems(10));
        Launch.Run("tap\ntouch Coin");
        Assert.True(Launch.Logged("Google Analytics event: game_started"));
        Assert.True(Launch.Logged("Spil levelStart: new game"));
        Launch.DieByLightning();
        Assert.True(Launch.Logged("Spil playerDies: level 1"));
        Launch.Run("wait 2\npress UI.ContinueGems\nwait 1.5\ntap");
        // Worked wallet: the short run before death prices the continue at 1 gem, so 10 becomes 9,
        // logged as a change of -1; the single levelStart shows the continue does not start a new
        // level.
        Assert.True(Launch.Logged("Spil walletUpdate: 9, -1, 0, unlockCharacter, 0"));
        Assert.Single(Launch.logs, l => l.StartsWith("Spil levelStart"));
        Launch.Run("touch StormCloud\nwait 0.5\npress UI.ContinueDismiss\nwait 0.1");
        // Dismissing the second death ends this first game, which sets a high score, so both the
        // completion and the milestone are logged.
        Assert.True(Launch.Logged("Spil levelComplete: game over"));
        Assert.True(Launch.Logged("Spil milestoneAchieved: newHighScoreAchieved"));
    }
}
