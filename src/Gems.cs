/*
 * Keeps the player's gem balance in one static field that is loaded from CCPlayerPrefs on first
 * use and written back after every change. Get, Set, Add and Subtract all call PlayerPrefsCheck
 * first, so the stored balance is loaded before any read or change. Add and Subtract also send a
 * wallet update event with the balance after the change before they apply it.
 */
using System.Collections.Generic;
using SpilGames.Unity;
using SpilGames.Unity.Utils;
using UnityEngine;

public static class Gems {

	private static bool fetchedFromPlayerPrefs;
	private static int gems = 0;

    private static void PlayerPrefsCheck() {
        if (!fetchedFromPlayerPrefs) {
            gems = CCPlayerPrefs.GetGems();
            fetchedFromPlayerPrefs = true;
		}
	}

	#region Public functions

	public static int Get () {
        PlayerPrefsCheck();
		return gems;
	}

	public static void Set (int newGems) {
        PlayerPrefsCheck();
		gems = newGems;
        CCPlayerPrefs.SetGems(gems);
	}

    /// <summary>
    /// The saved balance is loaded first, so the event's wallet value is the balance after the add.
    /// </summary>
    public static void Add (int add, AddReason reason) {
        // The AddReason picks the item name the wallet event reports: an ad, a gameplay pickup, a
        // free gift or a purchase.
        PlayerPrefsCheck();
        Dictionary<string, string> addParameters = new Dictionary<string, string>();
        addParameters.Add("walletValue", (gems + add).ToString());
        addParameters.Add("itemValue", add.ToString());
        addParameters.Add("source", "1");
        switch(reason) {
        case AddReason.ad:
            addParameters.Add("item", "rewardedVideo");
            break;
        case AddReason.Gameplay:
            addParameters.Add("item", "collectAGem");
            break;
        case AddReason.gift:
            addParameters.Add("item", "freeGift");
            break;
        case AddReason.IAP:
            addParameters.Add("item", "purchasedGems");
            break;
        }
        addParameters.Add("category", "0");
        SpilGames.Unity.Spil.Instance.SendwalletUpdateEvent(addParameters["walletValue"], add.ToString(), "0", addParameters["item"], "0");

		gems += add;
        CCPlayerPrefs.SetGems(gems);
    }

    public static void Subtract (int subtract, bool characterUnlock) {
        // The event reports the amount as negative, with the balance after the subtraction. For
        // example, a balance of 100 with 30 subtracted reports 70 and -30.
        PlayerPrefsCheck();
        Dictionary<string, string> addParameters = new Dictionary<string, string>();
        addParameters.Add("walletValue", (gems - subtract).ToString());
        addParameters.Add("itemValue", (-subtract).ToString());
        addParameters.Add("source", "1");
        addParameters.Add("item", "unlockCharacter");
        addParameters.Add("category", "0");
        SpilGames.Unity.Spil.Instance.SendwalletUpdateEvent(addParameters["walletValue"], "-" + subtract, "0", addParameters["item"], "0");
		gems -= subtract;
        CCPlayerPrefs.SetGems(gems);
	}

	#endregion
}
