/*
 * Schedules the free gift and the cooldown between rewarded ads. The first gift is held back until
 * enough games have ended, and after that gifts follow a saved next-gift time. The ad cooldown is
 * held in memory only and starts as already passed at launch.
 */
using System;
using System.Globalization;
using UnityEngine;

public class GiftManager : MonoBehaviour {

    public static GiftManager instance;

    public int gamesBeforeFirstGift;
	public int hoursBetweenGifts;
    public int minutesBetweenGifts;
	public int giftAmount;

    public int timeBetweenAds;
    public int adReward;

	public string notificationMessage;

	public bool giftTimerStarted { get; private set; }

    private DateTime nextGiftTime;
    private DateTime nextAdTime;

    void Awake() {
		instance = this;

		giftTimerStarted = CCPlayerPrefs.GetGiftTimerStarted();

		string nextTimeString = CCPlayerPrefs.GetNextGiftString();
		// If the saved string does not parse, nextGiftTime is left at DateTime.MinValue, so once
		// the timer has started a gift counts as due at once.
		DateTime.TryParse(nextTimeString, CultureInfo.InvariantCulture, DateTimeStyles.None, out nextGiftTime);

        nextAdTime = System.DateTime.Now;
	}

	/// <summary>
	/// Before the timer starts, each call counts one game, using the value
	/// IncrementGamesBeforeFirstGift returns. Reaching gamesBeforeFirstGift starts the timer and
	/// grants the first gift. After that, a gift is due once nextGiftTime has passed, and claiming
	/// it sets the next time.
	/// </summary>
	public bool CheckForGift() {
		if(!giftTimerStarted) {
			if(CCPlayerPrefs.IncrementGamesBeforeFirstGift() >= gamesBeforeFirstGift) {
				giftTimerStarted = true;
				CCPlayerPrefs.SetGiftTimerStarted(giftTimerStarted);
				return true;
			} else {
				return false;
			}
		} else if (nextGiftTime < System.DateTime.Now) {
			return true;
		} else {
			return false;
		}
	}
	
	public void GiftClaimed() {
		nextGiftTime = System.DateTime.Now.AddHours(hoursBetweenGifts).AddMinutes(minutesBetweenGifts);
		// The time is saved and read back in the invariant culture's format, so a culture change
		// between sessions reads the same time.
		CCPlayerPrefs.SetNextGiftString(nextGiftTime.ToString(CultureInfo.InvariantCulture));
	}

	void OnApplicationPause(bool pauseStatus) {
	}

	public bool AdAvailable() {
		return nextAdTime < System.DateTime.Now;
	}

    public void WatchAd() {
        nextAdTime = System.DateTime.Now.AddMinutes(timeBetweenAds);
    }
}
