/*
 * Keeps the game's saved progress and settings in Unity PlayerPrefs, one key per value, mostly
 * through get and set pairs. A missing int key reads as 0, so a fresh install starts with no
 * score, no gems, character index 0 and every flag false. Music is the exception: it is stored
 * inverted, so the default means on. Counters are read, increased and written back in one call,
 * which returns the new value.
 */
using UnityEngine;

public static class CCPlayerPrefs {

	public static int GetSelectedCharacterIndex ()
	{
		return PlayerPrefs.GetInt("selectedCharacterIndex");
	}

	public static void SetSelectedCharacterIndex (int newIndex)
	{
		PlayerPrefs.SetInt("selectedCharacterIndex", newIndex);
	}

	public static int GetHighScore ()
	{
		return PlayerPrefs.GetInt("highScore");
	}

	public static void SetHighScore(int newHighScore)
	{
		PlayerPrefs.SetInt("highScore", newHighScore);
	}

	public static int GetGems ()
	{
		return PlayerPrefs.GetInt("gems");
	}

	public static void SetGems (int newGems)
	{
		PlayerPrefs.SetInt("gems", newGems);
	}

	public static bool CritterIsAvailable (int index)
	{
		// Index 0 counts as unlocked without any saved key; any other index needs a nonzero
		// critterAvailable value, which UnlockCritter writes.
		if(index == 0)
		{
			return true;
		}
		else if (PlayerPrefs.GetInt("critterAvailable" + index) == 0)
		{
			return false;
		}
		else
		{
			return true;
		}
	}

	public static void UnlockCritter (int index)
	{
		PlayerPrefs.SetInt("critterAvailable" + index, 1);
	}

	public static void SetCurrentObjective(int index)
	{
		PlayerPrefs.SetInt("currentObjective", index);
	}

	public static int GetCurrentObjective()
	{
		return PlayerPrefs.GetInt("currentObjective");
	}

	public static void SetCurrentObjectiveProgress(int count)
	{
		PlayerPrefs.SetInt("currentObjectiveProgress", count);
	}

	public static int GetCurrentObjectiveProgress()
	{
		return PlayerPrefs.GetInt("currentObjectiveProgress");
	}

	public static bool GetGiftTimerStarted()
	{
		// Any nonzero value reads as started, while the boolean getters below treat only 1 as
		// true.
		if ( PlayerPrefs.GetInt("giftTimerStarted") == 0 )
		{
			return false;
		}
		return true;
	}

	public static void SetGiftTimerStarted(bool started)
	{
		PlayerPrefs.SetInt("giftTimerStarted", started ? 1 : 0 );
	}

	public static int GetGamesBeforeFirstGift()
	{
		return PlayerPrefs.GetInt("gamesBeforeFirstGift");	
	}

	public static int IncrementGamesBeforeFirstGift()
	{
		// Read, increment and write back; the first call on a fresh save returns 1.
		int games = PlayerPrefs.GetInt("gamesBeforeFirstGift");
		games++;
		PlayerPrefs.SetInt("gamesBeforeFirstGift", games);
		return games;
	}

	public static string GetNextGiftString()
	{
		// Returns an empty string when the key has never been set.
		if(PlayerPrefs.HasKey("nextGiftString"))
		{
			return PlayerPrefs.GetString("nextGiftString");
		}
		return string.Empty;
	}

	public static void SetNextGiftString(string newString)
	{
		PlayerPrefs.SetString("nextGiftString", newString);
	}

	public static bool GetTutorialFinished()
	{
		return PlayerPrefs.GetInt("tutorialFinished") == 1;
	}

	public static void SetTutorialFinished(bool finished)
	{
		PlayerPrefs.SetInt("tutorialFinished", finished ? 1 : 0);
	}

	public static bool GetPlayMusic()
	{
		// A stored 0 means play and 1 means mute, so a missing key gives true.
		return PlayerPrefs.GetInt("playMusic") == 0;
	}

	public static void SetPlayMusic(bool playMusic)
	{
		// Writes the inverse of the flag to keep the encoding GetPlayMusic expects: true is 0,
		// false is 1.
		PlayerPrefs.SetInt("playMusic", playMusic ? 0 : 1);
	}

	public static int GetLanguageIndex()
	{
		return PlayerPrefs.GetInt("languageIndex");
	}

	public static void SetLanguageIndex(int i)
	{
		PlayerPrefs.SetInt("languageIndex", i);
	}

	public static int GetUnlockCount()
	{
		return PlayerPrefs.GetInt("charactersUnlocked");
	}

	public static int UnlockCharacter()
	{
		// charactersUnlocked is a running count, separate from the per-index critterAvailable
		// flags that UnlockCritter sets.
		int count = PlayerPrefs.GetInt("charactersUnlocked");
		count ++;
		PlayerPrefs.SetInt("charactersUnlocked", count);
		return count;
	}

	public static int GetUnlockIndex()
	{
		return PlayerPrefs.GetInt("charactersUnlockedIndex");
	}

	public static void SetUnlockIndex(int i)
	{
		PlayerPrefs.SetInt("charactersUnlockedIndex", i);
	}

	public static int GetJumpIndex()
	{
		return PlayerPrefs.GetInt("jumpIndex");
	}

	public static void SetJumpIndex(int i)
	{
		PlayerPrefs.SetInt("jumpIndex", i);
	}

	public static int GetBounceIndex()
	{
		return PlayerPrefs.GetInt("bounceIndex");
	}

	public static void SetBounceIndex(int i)
	{
		PlayerPrefs.SetInt("bounceIndex", i);
	}

	public static int GetScoreIndex()
	{
		return PlayerPrefs.GetInt("scoreIndex");
	}

	public static void SetScoreIndex(int i)
	{
		PlayerPrefs.SetInt("scoreIndex", i);
	}




	public static bool GetPlayedFirstGame()
	{
		return PlayerPrefs.GetInt("playedFirstGame") == 1;
	}

	public static void SetPlayedFirstGame(bool b)
	{
		PlayerPrefs.SetInt("playedFirstGame", b ? 1 : 0);
	}



	public static bool GetNoAds()
	{
		return PlayerPrefs.GetInt("noAds") == 1;
	}

	public static void SetNoAds(bool b)
	{
		PlayerPrefs.SetInt("noAds", (b ? 1 : 0));
	}
}
