/*
 * Runs a play session as a state machine. A single FSM coroutine starts the coroutine named after
 * the current State and, when it returns, starts the one named by nextState. Handlers for player,
 * collectible, UI, purchase and ad events change the game state only by setting nextState or flags
 * such as adContinue. Each state coroutine polls nextState to decide when to end. PreGame serves
 * both new runs and continues, and newGame decides whether the run is reset. Gems, score, high
 * score and objectives go through static helpers, and the screens are driven through UI.instance
 * and UI.nextState.
 */
using UnityEngine;
using SpilGames.Unity;
using SpilGames.Unity.Utils;
using SmartLocalization;
using System.Collections;
using System.Collections.Generic;

public class GameController : MonoBehaviour {

	/// <summary>
	/// Each value's name must match a coroutine method of this class, because FSM starts states by
	/// name with StartCoroutine(currentState.ToString()). PreGame is the default value, so the
	/// first FSM pass enters PreGame without nextState being set.
	/// </summary>
	public enum State {
		PreGame,
		Tutorial,
		Gameplay,
		Paused,
		DeathAnimation,
		ContinueScreen,
		PostContinue,
		GameOver
	}

	public delegate void GameEvent();
	/// <summary>
	/// e_GameOver is raised as GameOver begins, e_secondPassed each time gameTime crosses a whole
	/// second during Gameplay, and e_GameStarted when PreGame ends.
	/// </summary>
	public static event GameEvent e_GameOver;
	public static event GameEvent e_secondPassed;
	public static event GameEvent e_GameStarted;

	public Light directionalLight;
	public Material cloudTintMaterial;
	public BackgroundAnimator backgroundAnimator;
	/// <summary>
	/// Gem cost of a continue per second of gameTime; see GetContinueGemsAmount.
	/// </summary>
	public float continueGemsPerSecond;
	/// <summary>
	/// Only the length is read: it sets how many Tutorial.MessageN localization keys the tutorial
	/// shows.
	/// </summary>
	public string[] tutorialMessages;
	public float timeBetweenTutorialMessages;
	public int gemsPerSpin;

	private State currentState;
	/// <summary>
	/// Written by handlers and state coroutines; FSM copies it into currentState only after the
	/// running state coroutine returns.
	/// </summary>
	private State nextState;

	/// <summary>
	/// Set when an objective completes mid-run; objectives advance only in GameOver, which clears
	/// it.
	/// </summary>
	private bool objectiveCompleted;

	private bool pauseCountdown;

	#region AdVariables
	/// <summary>
	/// True from asking for a rewarded video until it starts, so HandleAdStarted can tell a
	/// requested video from other ad starts.
	/// </summary>
	private bool requestVideo;
	private bool rewardedVideoSuccess;
	private int rewardedVideoAmount;
	#endregion

	private float gameTime;
	private PlayerController player;
	private ObstacleSpawnController obstacleSpawn;
	private CollectibleSpawnController collectibleSpawn;
	private CharacterSelect characterSelect;

	private ObjectiveManager objectiveManager;
	
	private bool rewardedVideoAvailable;
	
	private bool interstitialAvailable;

	private bool showInterstitialSwitch;

	/// <summary>
	/// Whether each continue type is still unused; both are restored in PreGame for a new game, so
	/// each can be used once per game.
	/// </summary>
	private bool adContinue = true;
	private bool gemsContinue = true;
	/// <summary>
	/// True when the next PreGame must reset the run; false when PreGame is entered as a continue.
	/// </summary>
	private bool newGame = true;
	/// <summary>
	/// True only until the first PreGame finishes, so the first pass skips the transition-in and
	/// keeps the ad-ready button hidden.
	/// </summary>
	private bool skipTransition = true;
	private bool playTutorial = true;

	void Start () {
		player = FindObjectOfType<PlayerController>();
		obstacleSpawn = FindObjectOfType<ObstacleSpawnController>();
		collectibleSpawn = FindObjectOfType<CollectibleSpawnController>();
		characterSelect = FindObjectOfType<CharacterSelect>();
		objectiveManager = FindObjectOfType<ObjectiveManager>();

		Localisation.gemsPerSpin = gemsPerSpin;

		playTutorial = !CCPlayerPrefs.GetTutorialFinished();

		// StartCoroutine runs FSM and PreGame up to their first yield during this call, so the
		// lookups and playTutorial above must already be set.
		StartCoroutine(FSM());

		PlayerController.e_fatalHit += HandleFatalHit;
		PlayerController.e_deathAnimFinish += HandleDeathAnimFinish;
		Collectible.e_Collected += HandleCollected;
		ComboCounter.e_longJump += HandleLongJump;
		UI.e_ButtonPressed += HandleButtonPressed;
		UI.e_NewState += HandleNewGUIState;
		CharacterSelect.e_CharacterSelected += HandleCharacterSelected;
		ObstacleSpawnController.e_spawnObstacle += HandleObstacleSpawned;
        Spil.Instance.OnAdAvailable += HandleAdAvailable;
		Spil.Instance.OnAdStarted += HandleAdStarted;
		Spil.Instance.OnAdFinished += HandleAdFinished;
		Spil.Instance.OnAdNotAvailable += HandleAdNotAvailable;
		IAPManager.e_GemsPurchased += HandleGemsPurchased;
		IAPManager.e_removeAdsPurchased += HandleRemoveAdsPurchased;


        characterSelect.SelectFromPlayerPrefs();
		UI.instance.SetHighScore(CCPlayerPrefs.GetHighScore());

		Spil.Instance.RequestMoreApps();
	
		// The first rewarded video is requested up front; HandleAdAvailable marks it ready and
		// HandleAdFinished requests another after each video.
		Spil.Instance.SendrequestRewardVideoEvent("rewardVideo");

		// Subscribing before InitFromPlayerPrefs and TrackCurrentObjective means a completion
		// raised during them still sets objectiveCompleted.
		ObjectiveManager.e_objectiveCompleted += HandleObjectiveCompleted;
		objectiveManager.InitFromPlayerPrefs();
		if(objectiveManager.currentObjective != null) {
			objectiveManager.TrackCurrentObjective();
		}
	}

	void OnDestroy () {
		PlayerController.e_fatalHit -= HandleFatalHit;
		PlayerController.e_deathAnimFinish -= HandleDeathAnimFinish;
		Collectible.e_Collected -= HandleCollected;
		ComboCounter.e_longJump -= HandleLongJump;
		UI.e_ButtonPressed -= HandleButtonPressed;
		UI.e_NewState -= HandleNewGUIState;
		CharacterSelect.e_CharacterSelected -= HandleCharacterSelected;
		ObstacleSpawnController.e_spawnObstacle -= HandleObstacleSpawned;
		IAPManager.e_GemsPurchased -= HandleGemsPurchased;
		IAPManager.e_removeAdsPurchased -= HandleRemoveAdsPurchased;
		ObjectiveManager.e_objectiveCompleted -= HandleObjectiveCompleted;
	}

	void HandleObjectiveCompleted () {
		objectiveCompleted = true;
	}

	void HandleAdAvailable(enumAdType type) {
		Debug.Log("HANDLE AD AVAILABLE: " + type);
		if(type == enumAdType.Interstitial) {
			interstitialAvailable = true;
		} else if(type == enumAdType.RewardVideo) {
			rewardedVideoAvailable = true;
		}
	}

	void HandleAdNotAvailable (enumAdType type) {
		Debug.Log("HANDLE AD NOT AVAILABLE: " + type);
		// Time is restored here as well as in HandleAdFinished, so a freeze from HandleAdStarted
		// is undone on either outcome.
		Time.timeScale = 1f;
		if(type == enumAdType.Interstitial) {
			interstitialAvailable = false;
		} else if(type == enumAdType.RewardVideo) {
			rewardedVideoAvailable = false;
		}
	}
	
	/// <summary>
	/// Freezes time for a video the game requested, or for any other ad start while an interstitial
	/// is available. Clearing requestVideo keeps later ad starts from counting as requested.
	/// </summary>
	void HandleAdStarted () {
		if(!requestVideo) {
			if(interstitialAvailable) {
				Time.timeScale = 0f;
			}
		} else {
			Debug.Log("HANDLE AD STARTED");
			Time.timeScale = 0f;
			requestVideo = false;
		}
	}
	
	void HandleAdFinished (SpilAdFinishedResponse response) {
		Time.timeScale = 1f;

		// An interstitial ending sends the game to GameOver.
		if(response.type == "interstitial")
		{
			nextState = State.GameOver;
		} else if(response.type == "rewardVideo"){
			rewardedVideoAvailable = false;

			// The reward depends on the state when the video ends: in PreGame it pays gems and
			// starts the ad cooldown; on the continue screen it spends the ad continue and resumes
			// the run. A video closed early has no reward and pays nothing; the continue screen
			// shows again.
			if(currentState == State.PreGame && response.reward != null) {

				Gems.Add(response.reward.reward, AddReason.ad);
				GiftManager.instance.WatchAd();

				UI.instance.SetAdReadyButton(false);
				UI.instance.SetGems(Gems.Get());
				UI.instance.TriggerChest(response.reward.reward);
				
			} else if(currentState == State.ContinueScreen && response.reward != null) {
				adContinue = false;
				nextState = State.PreGame;//Continue
			} else if(currentState == State.ContinueScreen) {
				UI.instance.TransitionOut();
			}
			// Another video is requested whatever the outcome, so availability is refreshed for
			// the next continue or gem offer.
			Spil.Instance.SendrequestRewardVideoEvent("rewardVideo");
		}
	}
	
	/// <summary>
	/// Pack index 0, 1 or 2 adds 500, 1100 or 2500 gems; any other index adds nothing but still
	/// refreshes the gem display.
	/// </summary>
	void HandleGemsPurchased (int i) {
		switch (i) {
		case 0:
			Gems.Add(500, AddReason.IAP);
			break;
		case 1:
			Gems.Add(1100, AddReason.IAP);
			break;
		case 2:
			Gems.Add(2500, AddReason.IAP);
			break;
		}

		UI.instance.SetGems(Gems.Get());
	}

	void HandleRemoveAdsPurchased () {
		CCPlayerPrefs.SetNoAds(true);
		// Buying ad removal also unlocks the last entry of characterPrefabs.
		characterSelect.UnlockCharacter(characterSelect.characterPrefabs.Length - 1);
	}

	void HandleFatalHit () {
		Spil.Instance.SendplayerDiesEvent("level 1");
		SocialManager.instance.TakeScreenshot(player.transform.position);
		// DeathAnimation then waits until HandleDeathAnimFinish chooses the next state.
		nextState = State.DeathAnimation;
	}

	void HandleDeathAnimFinish () {
		// Without a ready video the ad continue is dropped for the rest of this game, even if a
		// video becomes ready later.
		if(!rewardedVideoAvailable) {
			adContinue = false;
		}

		// For example, with the gem continue already used and no video ready, both flags are false
		// and the run goes straight to GameOver.
		if(adContinue || gemsContinue) {
			UI.instance.SetContinues(adContinue, gemsContinue);
			nextState = State.ContinueScreen;
		} else {
			nextState = State.GameOver;
		}
	}
	
	void HandleCollected(CollectionInfo info) {
		// Pickups outside Gameplay, such as during Tutorial or the death animation, are ignored.
		if(currentState == State.Gameplay) {

			if(info.type == Collectible.Type.coin || info.type == Collectible.Type.physicsCoin) {

				// Only plain coins are replaced; physics coins score without spawning a new one.
				if(info.type == Collectible.Type.coin) {
					collectibleSpawn.SpawnCollectibleRandom();
				}

                SFX.instance.coin.Play();

	            // ComboCounter.Collected returns the points for this pickup, which are both added
	            // to the score and shown as floating text.
	            int newScore = ComboCounter.Collected(info.position);
	            Score.Add(newScore);

				UI.instance.SetScore(Score.Get());
				UI.instance.NewFloatingText(Camera.main.WorldToScreenPoint(info.position), "+" + newScore, 0f, Size.small);

			} else {

                SFX.instance.gem.Play();

				// Any other collectible type counts as one gem.
				Gems.Add(1, AddReason.Gameplay);

				UI.instance.SetGems(Gems.Get());
				UI.instance.NewFloatingText(Camera.main.WorldToScreenPoint(info.position), LanguageManager.Instance.GetTextValue("Gameplay.GemGet"), 0f, Size.small);
				
			}
		}
	}

	void HandleLongJump () {

	    SFX.instance.coinBonus.Play();
		Score.Add(ComboCounter.instance.longJumpBonus);

		UI.instance.SetScore(Score.Get());
        // The localized text holds a % placeholder that is replaced with the bonus value.
        UI.instance.NewFloatingText(new Vector2(Screen.width * 0.5f, Screen.height * 0.25f), LanguageManager.Instance.GetTextValue("Gameplay.LongJump").Replace("%",ComboCounter.instance.longJumpBonus.ToString()), 1.0f, Size.medium);

	}

	void HandleNewGUIState(UI.State newState) {
		switch(newState) {
		case UI.State.characterSelect:
			characterSelect.ScrollToSelected();
			characterSelect.Raycast();
			characterSelect.InstantScaleSelected();
			break;
		}
	}

	void HandleButtonPressed (UI.ButtonType button) {

		SFX.instance.button.Play();

		// Buttons that change game flow set nextState; buttons that change screens set
		// UI.nextState.
		switch(button) {
		case UI.ButtonType.retry:
			nextState = State.PreGame;//Retry
			break;
		case UI.ButtonType.continueAd:
			if(rewardedVideoAvailable) {
				// The video plays only after the transition-in completes, and adContinue is
				// cleared in the same callback, before the video result is known.
				UI.instance.TransitionIn(()=>{
					requestVideo = true;
					Spil.Instance.PlayVideo();
                    adContinue = false;
					}
				);
			}
			break;
		case UI.ButtonType.continueGems:
			// The cost is computed at press time. For example, 0.5 gems per second over 9 s of
			// gameTime costs 4. With too few gems the shop opens instead.
			if(Gems.Get() >= GetContinueGemsAmount()) {
                Gems.Subtract(GetContinueGemsAmount(), false);
				UI.instance.SetGems(Gems.Get());
				gemsContinue = false;
				// A continue goes back through PreGame with newGame still false, so score and
				// spawner state carry over.
				nextState = State.PreGame;//Continue
			} else {
                UI.instance.SetOverlayState(UI.OverlayState.shop);
			}
			break;
		case UI.ButtonType.continueDismiss:
			nextState = State.GameOver;
			break;
		case UI.ButtonType.pause:
			nextState = State.Paused;
			break;
		case UI.ButtonType.characterSelectScreen:
			UI.nextState = UI.State.characterSelect;
			break;
		case UI.ButtonType.objectiveScreen:
			UI.nextState = UI.State.objective;
			break;
		case UI.ButtonType.characterSelect:
			characterSelect.SelectHovering();
			break;
		case UI.ButtonType.characterUnlock:
			int price = characterSelect.GetHoverPrice();
			if(price <= Gems.Get()) {
				Gems.Subtract(price, true);
				UI.instance.SetGems(Gems.Get());
				characterSelect.UnlockHovering();
			} else {
				UI.instance.SetOverlayState(UI.OverlayState.shop);
			}
			break;
		case UI.ButtonType.back:
			UI.nextState = UI.previousState;
			break;
		case UI.ButtonType.closeOverlay:
			UI.instance.SetOverlayState(UI.OverlayState.hidden);
			break;
		case UI.ButtonType.shop:
			UI.instance.SetOverlayState(UI.OverlayState.shop);
			// Opening the shop mid-run also pauses it; Gameplay likewise switches to Paused at
			// once if entered with the shop open.
			if(currentState == State.Gameplay) {
				nextState = State.Paused;//Pause
			}

			break;
		case UI.ButtonType.settings:
			UI.nextState = UI.State.settings;
			break;
		case UI.ButtonType.languageSelect:
			UI.nextState = UI.State.languages;
			break;
		case UI.ButtonType.preGame:
			UI.nextState = UI.State.PreGame;
			break;
		case UI.ButtonType.spinToWinScreen:
			UI.instance.TriggerSpinToWin();
			break;
		case UI.ButtonType.spinToWinStart:
			// A random character is unlocked and gemsPerSpin is charged; the spin button then
			// stays enabled only if another spin is affordable.
			characterSelect.UnlockRandomCharacter();
			UI.instance.SetUnlockedCharacter(characterSelect.GetSelectedCharacter());
			Gems.Subtract(gemsPerSpin, false);
			UI.instance.SetGems(Gems.Get());
			UI.instance.SetSpinToWinButton(Gems.Get() >= gemsPerSpin);
			break;
		case UI.ButtonType.backToMenu:
			UI.instance.TransitionIn();
			// newGame makes the PreGame entered from Paused reset the run instead of continuing
			// it.
			newGame = true;
			nextState = State.PreGame;//PreGame
			break;
		case UI.ButtonType.resumeGame:
			UI.instance.SetOverlayState(UI.OverlayState.hidden);
			// Leaving Paused for Gameplay runs the 3-2-1 countdown before play resumes.
			nextState = State.Gameplay;//Gameplay
			break;
		case UI.ButtonType.watchAdForGems:
			if(rewardedVideoAvailable) {
				requestVideo = true;
				Spil.Instance.PlayVideo();
			}
			break;
		case UI.ButtonType.freeGift:
			Gems.Add(GiftManager.instance.giftAmount, AddReason.gift);
			UI.instance.SetGems(Gems.Get());
			UI.instance.TriggerChest(GiftManager.instance.giftAmount);
			UI.instance.SetFreeGiftButton(false);
			GiftManager.instance.GiftClaimed();
			// This enables spin-to-win if the gift made it affordable; it never disables the
			// button.
			if(Gems.Get() >= gemsPerSpin) {
				UI.instance.SetSpinToWinButton(true);
			}
			break;
		case UI.ButtonType.shareScore:
			SocialManager.instance.ShareScore(Score.Get());
			break;
		}
	}

	void HandleCharacterSelected(GameObject newCharacter) {
		player.SetCharacter(newCharacter);
		// Light, cloud tint, ambient colour and background change only when the character has
		// CritterAttributes; otherwise only the player model changes.
		CritterAttributes attributes = newCharacter.GetComponent<CritterAttributes>();
		if(attributes != null) {
			directionalLight.color = attributes.directionalLightColour;
			cloudTintMaterial.color = attributes.cloudTintColour;
			RenderSettings.ambientLight = attributes.ambientColour;
			backgroundAnimator.SetSprites(attributes.backgroundSprites);
			attributes.DefaultTint();
		}

		// A selection made on the character screen returns to the pre-game screen.
		if(UI.currentState == UI.State.characterSelect) {
			UI.nextState = UI.State.PreGame;
		}
	}

	void HandleObstacleSpawned(Obstacle obstacle) {
		// Only planes and rockets get a UI tracker.
		if(obstacle.type == ObstacleType.plane || obstacle.type == ObstacleType.rocket) {
			UI.instance.TrackObstacle(obstacle);
		}
	}
	
	/// <summary>
	/// The cost is continueGemsPerSecond times gameTime, truncated, with a minimum of 1. For
	/// example, 0.2 per second over 3 s gives 0.6, which truncates to 0 and is raised to 1.
	/// gameTime restarts at zero in every PreGame, continues included, so it measures play since
	/// the last start or continue.
	/// </summary>
	int GetContinueGemsAmount () {
		int amount = (int)(continueGemsPerSecond * gameTime);
		if(amount == 0) amount = 1;
		return amount;
	}
	
	
	#region FSM
	/// <summary>
	/// A state coroutine returns once nextState differs from its own state, so state changes take
	/// effect between passes.
	/// </summary>
	IEnumerator FSM() {
		while(true) {
			currentState = nextState;
			yield return StartCoroutine(currentState.ToString());
		}
	}

	#region PreGame
	IEnumerator PreGame() {

		UI.instance.NewGame(newGame);
		if(!skipTransition) {
			UI.instance.TransitionIn();
			while(UI.currentTransitionState == UI.TransitionState.transitioning) {
				yield return null;
			}
		}

		// A new game resets score, combo, obstacle spawner and clouds and restores both continues;
		// a continue keeps them.
		if(newGame) {
			Score.Reset();
			ComboCounter.ResetCombo();
			obstacleSpawn.Reset();
			CloudTransform.TransformAll(false);
			UI.instance.SetScore(0);
			adContinue = true;
			gemsContinue = true;
			// The ad-ready button appears only after the first pass, when a video is ready and the
			// GiftManager ad cooldown has passed.
			if(!skipTransition && rewardedVideoAvailable) {
				UI.instance.SetAdReadyButton(GiftManager.instance.AdAvailable());
			} else {
				UI.instance.SetAdReadyButton(false);
			}
		} else {
			UI.instance.SetAdReadyButton(false);
		}

		player.ResetPosition();
		player.nextState = PlayerController.State.Inactive;
		Obstacle.DestroyAll();
		Collectible.DestroyAll();
		UI.instance.SetGems(Gems.Get());
		UI.nextState = UI.State.PreGame;
        UI.instance.SetMessage(LanguageManager.Instance.GetTextValue("Pregame.Instruction"));
		CameraController.tracking = true;


		// While the tutorial is pending, the scene gets no collectibles here; Tutorial fills it
		// when it finishes.
		if(!playTutorial) {
			UI.instance.SetPregameIcons(newGame);
			collectibleSpawn.FillScene();
		}

		// gameTime restarts here for continues too, which is why the continue cost counts only
		// play since the last PreGame.
		gameTime = 0f;
		
		if(UI.currentTransitionState == UI.TransitionState.full) {
			yield return new WaitForSeconds(0.7f);//UI should be ready before game starts.
			UI.instance.TransitionOut();
		}

		// Waits for a jump, which selects Tutorial or Gameplay and makes the player jump. If a
		// button changes nextState first, the loop also ends, without the jump.
		while(nextState == State.PreGame) {
			if(UI.jumpTrigger) {
				nextState = (playTutorial)?State.Tutorial:State.Gameplay;
				player.nextState = PlayerController.State.Jumping;
			} else {
				yield return null;
			}
		}
		
        // The start event is sent only when the score is zero, so continuing a run that has points
        // does not send it again.
        if (Score.Get () == 0) {
            Spil.Instance.SendlevelStartEvent("new game");
        }
		if(e_GameStarted != null) {
			e_GameStarted.Invoke();
		}
        
		// After the first pass both flags are cleared; newGame is set again by GameOver or the
		// back-to-menu button.
		newGame = false;
		skipTransition = false;
        UI.instance.DismissMessage();
	}
	#endregion

	#region Tutorial
	IEnumerator Tutorial() {
		UI.instance.SetPauseButton(false);
		UI.nextState = UI.State.Gameplay;
		CloudTransform.canTransform = false;
		Collectible.DestroyAll();

		// Each index shows one localized key: i = 0 shows Tutorial.Message1. The player is frozen
		// while a message is up and jumps when a tap dismisses it.
		for(int i = 0; i < tutorialMessages.Length; i++) {
			yield return new WaitForSeconds(timeBetweenTutorialMessages);
			player.nextState = PlayerController.State.Inactive;
			UI.instance.SetMessage(LanguageManager.Instance.GetTextValue("Tutorial.Message" + (i+1)));
			// A message stays up at least 0.75 s before a jump can dismiss it.
			yield return new WaitForSeconds(0.75f);
			yield return new WaitUntil(()=> UI.jumpTrigger);
			UI.instance.DismissMessage();
			player.nextState = PlayerController.State.Jumping;
		}
		
		CloudTransform.canTransform = true;
		collectibleSpawn.FillScene();
		playTutorial = false;
		// The stored flag means later launches start with playTutorial false.
		CCPlayerPrefs.SetTutorialFinished(true);
		UI.instance.SetPauseButton(true);

		nextState = State.Gameplay;
	}
	#endregion

	#region Gameplay
	IEnumerator Gameplay() {
		UI.nextState = UI.State.Gameplay;
		obstacleSpawn.SpawnCurrentWave();
		collectibleSpawn.StartSpawningGems();
		
		// Entering with the shop overlay open goes straight to Paused, after the spawners have
		// started.
		if(UI.currentOverlayState == UI.OverlayState.shop) {
			nextState = State.Paused;
		}

		while(nextState == State.Gameplay) {
			if(e_secondPassed != null) {
				// Fires when this frame crosses a whole second: gameTime 2.98 plus a 0.03 s frame
				// gives 2 < 3. The check runs only when there are subscribers, but gameTime
				// advances either way.
				if((int)gameTime < (int)(gameTime + Time.deltaTime)) {
					e_secondPassed.Invoke();
				}
			}
			gameTime += Time.deltaTime;
			yield return null;
		}

		// The spawners stop on any exit from Gameplay and restart on the next entry.
		collectibleSpawn.StopSpawningGems();
		obstacleSpawn.StopObstacleCoroutines();
	}
	#endregion
	
	#region Paused
	IEnumerator Paused() {
		UI.nextState = UI.State.Paused;
		player.nextState = PlayerController.State.Paused;

		// The scale is near zero but not zero, so the scaled-time waits in the countdown below can
		// still finish.
		Time.timeScale = 0.0000001f;

		while(nextState == State.Paused) {
			yield return null;
		}
		
		if(nextState == State.Gameplay) {
            UI.nextState = UI.State.Blank;
			for(int i = 3; i > 0; i--) {
				UI.instance.NewFloatingText(new Vector2(Screen.width * 0.5f, Screen.height * 0.5f), i.ToString(), Size.large);
				// Scaled time runs at Time.timeScale seconds per real second, so waiting
				// Time.timeScale scaled seconds takes about one real second per number.
				yield return new WaitForSeconds(Time.timeScale);
			}
			player.nextState = PlayerController.State.Idle;
		} else if(nextState == State.PreGame) {
			player.nextState = PlayerController.State.Inactive;
		}

		// Normal speed is restored on every exit from Paused.
		Time.timeScale = 1f;
		
	}
	#endregion
	#region DeathAnimation
	/// <summary>
	/// Camera tracking stops and pausing is blocked until HandleDeathAnimFinish picks
	/// ContinueScreen or GameOver.
	/// </summary>
	IEnumerator DeathAnimation() {
		CameraController.tracking = false;
		UI.canPause = false;
		while(nextState == State.DeathAnimation) {
			yield return null;
		}

		UI.canPause = true;
	}
	#endregion
	
	#region ContinueScreen
	IEnumerator ContinueScreen() {
		UI.nextState = UI.State.Continue;
		// The cost shown comes from gameTime, which has not advanced since Gameplay ended.
		UI.instance.SetGemsContinueAmount(GetContinueGemsAmount());
		player.nextState = PlayerController.State.Inactive;
		while(nextState == State.ContinueScreen) {
			yield return null;
		}
	}
	#endregion

	#region GameOver
	IEnumerator GameOver() {
		if(e_GameOver != null) e_GameOver.Invoke();

        Spil.Instance.SendlevelCompleteEvent("game over");

		UI.nextState = UI.State.GameOver;

		// With newGame set, the next PreGame, whether from retry or the menu, resets the run.
		newGame = true;
		UI.instance.SetFreeGiftButton(GiftManager.instance.CheckForGift());
		UI.instance.SetSpinToWinButton(Gems.Get() >= gemsPerSpin);

		// Objectives advance only here, after the run ends, and the next one is tracked only if
		// one exists.
		if(objectiveCompleted) {
			objectiveManager.UnTrackCurrentObjective();
			objectiveManager.NextObjective();
			if(objectiveManager.currentObjective != null) {
				objectiveManager.TrackCurrentObjective();
			}
			objectiveCompleted = false;
		}

		// A new high score is saved before the display and the leaderboard report both read it
		// back.
		if(Score.Get() > CCPlayerPrefs.GetHighScore()) {
            CCPlayerPrefs.SetHighScore(Score.Get());
			UI.instance.NewHighScore(true);
            Spil.Instance.SendmilestoneAchievedEvent("newHighScoreAchieved");
		} else {
			UI.instance.NewHighScore(false);
		}

		UI.instance.SetHighScore(CCPlayerPrefs.GetHighScore());
		SocialManager.instance.ReportScore(CCPlayerPrefs.GetHighScore());

		while(nextState == State.GameOver) {
			yield return null;
		}
	}
	#endregion
	
	#endregion
}
