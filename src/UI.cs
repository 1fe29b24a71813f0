using SmartLocalization;
using SpilGames.Unity;
using SpilGames.Unity.Metrics;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Screen controller driven by nextState and the animator; other scripts react through the static
/// events.
/// </summary>
public class UI : MonoBehaviour
{
    public enum State
    {
        PreGame,
        Gameplay,
        Paused,
        Continue,
        GameOver,
        Blank,
        characterSelect,
        objective,
        settings,
        languages,
        spinToWin
    }

    public enum OverlayState
    {
        textMessage,
        shop,
        hidden
    }

    public enum TransitionState
    {
        invisible,
        transitioning,
        full
    }

    public enum ButtonType
    {
        pause,
        retry,
        continueAd,
        continueGems,
        continueDismiss,
        characterSelectScreen,
        objectiveScreen,
        characterSelect,
        characterUnlock,
        back,
        closeOverlay,
        shop,
        settings,
        languageSelect,
        preGame,
        spinToWinScreen,
        spinToWinStart,
        backToMenu,
        resumeGame,
        watchAdForGems,
        freeGift,
        shareScore
    }

    public delegate void GUIEvent();
    public delegate void GUIButtonEvent(ButtonType button);
    public delegate void GUIIAPEvent(int id);
    public delegate void GUIStateEvent(State state);
    
    public static event GUIEvent e_objectiveReward;  //Called when a player presses the objectives reward button
    public static event GUIButtonEvent e_ButtonPressed;  //Called anytime a button is pressed
    public static event GUIStateEvent e_NewState;  //Called anytime the GUI moves to a new state
    public static event GUIIAPEvent e_requestPurchase;

    public GameObject overlayBox;
    public GameObject shopObject;
    public Text[] scoreText;  //All score texts
    public Text[] highScoreText;  //All highscore texts
    public Text[] gemsText;  //All gems texts
    public GameObject[] newGameObjects;  //The objects to show/hide when there is a new game
    public GameObject highScoreObject;  //The object to show when the player does not have a new highscore
    public GameObject newHighScoreText;  //The object to show when the player does have a new highscore
    public Button adContinueButton;  //The ad continue button
    public Button gemsContinueButton;  //The gem continue button
    public Text adContinueText;  //The ad continue text
    public Text gemsContinueText;  //The gem continue text
    public Color continueActive;  //The color of the continue text when active
    public Color continueInactive;  //Color when inactive
    public float fadeOutAnimTime;  //How long should it take for the animation to move the text
    public float fadeOutAnimDistance; //How far should the text move
    public float defaultFloatingTextTime;  //Default amount of time to show the floating text for
    public int smallFloatingFontSize;  //Small font size
    public int mediumFloatingFontSize;  //Medium font size
    public int largeFloatingFontSize; //Large font size
    public GameObject floatingTextPrefab;  //Floating text prefab
    [Range(0, 1)]
    public float messageVerticalPosition;  //Where should a dismissable message be shown vertically
    public CanvasGroup fullscreenTransition;  //A transition between states
    public float transitionTime;  //How long each transition should take
    public GameObject horizontalObstacleWarningPrefab;  //Obstacle tracking indicator UI
    public GameObject verticalObstacleWarningPrefab;  //Obstacle tracking indicator UI
    public ParticleSystem characterUnlockParticles;  //Character unlock particles
    public ParticleSystem chestParticles;  //Chest coins particles
    public Transform characterUnlockParent;  //Where should the unlocked character show
    public Text characterUnlockText;  //Unlock text
    public GameObject freeGiftButton; //Free gift button (when available)
    public GameObject spinToWinButton; //Spin to win button (after the first game)
    public GameObject pregameIconsObject;  //All pre game icons
    public GameObject pauseButton;  //Pause button on ingame screen
    public Text chestText;  //Chest (gem amount)
    public GameObject adReadyObject;  //The object to show when a rewarded ad is ready
    public static UI instance;  //Singleton
    public static bool canPause = true;  //Can the user pause the game
    public GameObject doubleGemsButton;  //Double gems button, not shown if NoAds
    /// <summary>
    /// Written by other scripts; Start applies it once and Update applies it on any later frame
    /// where it differs from currentState.
    /// </summary>
    public static State nextState;  //The next state that the GUI should end up in

    private List<UIObjective> objectives;  //Objectives UI
    private GameObject messageObject;  //Current message floating text object
    public static State currentState { get; private set; }  //Current state
    public static State previousState { get; private set; }  //Previous state
    public static OverlayState currentOverlayState { get; private set; }  //Current overlay state
    public static TransitionState currentTransitionState { get; private set; }  //Current transition state
    public static bool jumpTrigger { get; private set; }  //Set to true for 1 frame after any jump

    private GameObject spinToWinCharacter;  //Unlocked spin to win character object
    private Animator animator;  //GUI animator
    private RectTransform rectTransform;  //Rect transform
    
    //Animation hashes
    private int preGameHash;  
    private int gameplayHash;
    private int characterSelectHash;
    private int objectiveHash;
    private int pausedHash;
    private int continueHash;
    private int gameOverHash;
    private int spinToWinHash;
    private int continuesLeftHash;
    private int settingsHash;
    private int languagesHash;
    private int spinToWinStartHash;
    private int blankHash;
    private int overlayHash;
    private int chestHash;

    private void Awake()
    {
        // Set in Awake so other scripts can use UI.instance from their own Start.
        instance = this;
    }

    private void Start()
    {
        //Setup components
        rectTransform = GetComponent<RectTransform>();
        animator = GetComponent<Animator>();
        objectives = new List<UIObjective>(GetComponentsInChildren<UIObjective>(true));

        //Calculate animation trigger hashes
        preGameHash = Animator.StringToHash("PreGame");
        gameplayHash = Animator.StringToHash("Gameplay");
        characterSelectHash = Animator.StringToHash("CharacterSelect");
        objectiveHash = Animator.StringToHash("ObjectiveScreen");
        pausedHash = Animator.StringToHash("Paused");
        continueHash = Animator.StringToHash("Continue");
        gameOverHash = Animator.StringToHash("GameOver");
        spinToWinHash = Animator.StringToHash("SpinToWin");
        continuesLeftHash = Animator.StringToHash("ContinuesLeft");
        settingsHash = Animator.StringToHash("Settings");
        languagesHash = Animator.StringToHash("LanguageSelect");
        spinToWinStartHash = Animator.StringToHash("UnlockCharacter");
        blankHash = Animator.StringToHash("Blank");
        overlayHash = Animator.StringToHash("ShopOverlay");
        chestHash = Animator.StringToHash("ChestAnimation");

        //Set initial overlay transition state
        currentTransitionState = TransitionState.invisible;
        // The fade starts clear and lets input through, which is the invisible state TransitionIn
        // requires.
        fullscreenTransition.alpha = 0;
        fullscreenTransition.blocksRaycasts = false;

        //Switch to the starting state
        SwitchState(nextState);
    }

    private void Update()
    {
        //Check for state changes
        if (nextState != currentState)
        {
            // Only the last value written before this runs counts; setting nextState back to
            // currentState in the same frame changes nothing.
            SwitchState(nextState);
        }

        //Escape button behaviours
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // An open shop takes Escape before the screen beneath it.
            if(currentOverlayState == OverlayState.shop)
            {
                CloseOverlay();
            } else
            {
                switch (currentState)
                {
                    case State.languages:
                        BackButton();
                        break;
                    case State.settings:
                        Pregame();
                        break;
                    case State.Paused:
                        ResumeGame();
                        break;
                    case State.Continue:
                        ContinueDismiss();
                        break;
                    case State.characterSelect:
                        Pregame();
                        break;
                    case State.Gameplay:
                        PauseButton();
                        break;
                    case State.GameOver:
                        // Retries only once animator layer 0 is in a state tagged "GameOver", so
                        // Escape does nothing while the game-over screen is still animating in.
                        if (animator.GetCurrentAnimatorStateInfo(0).tagHash == gameOverHash)
                        {
                            RetryButton();
                        }
                        break;
                    case State.PreGame:
                        // Escape on the main menu quits; Application.Quit has no effect in the
                        // Editor.
                        Application.Quit();
                        break;
                }
            }
        }
    }

    private void OnApplicationPause(bool pause)
    {
        //When the application resumes during gameplay, treat this as if the player has pressed pause
        if (!pause && currentState == State.Gameplay)
        {
            // Goes through PauseButton, so canPause and the button listeners still decide whether
            // the game pauses.
            PauseButton();
        }
    }

    //Called by the GUI animator whenever the player jumps
    public void JumpTrigger()
    {
        // Cleared again in LateUpdate, so this is only true during the frame it was set.
        jumpTrigger = true;
    }

    private void LateUpdate()
    {
        //Reset the jump trigger after a frame
        jumpTrigger = false;
    }

    //Switches GUI states
    private void SwitchState(State newState)
    {
        // Updated even when newState equals currentState, as on the first switch from Start.
        previousState = currentState;
        currentState = newState;

        switch (currentState)
        {
            case State.PreGame:
                // Clearing the sub-screen flags sends the animator back to the menu from character
                // select, objectives or settings.
                animator.SetBool(characterSelectHash, false);
                animator.SetBool(objectiveHash, false);
                animator.SetBool(settingsHash, false);
                animator.SetTrigger(preGameHash);
                break;
            case State.characterSelect:
                animator.SetBool(characterSelectHash, true);
                break;
            case State.objective:
                animator.SetBool(objectiveHash, true);
                for (int i = 0; i < objectives.Count; i++)
                {
                    objectives[i].Init(ObjectiveManager.instance.objectives[i]);
                }
                break;
            case State.Gameplay:
                animator.SetTrigger(gameplayHash);
                // Clearing paused and blank returns to play whether gameplay resumes from the
                // pause screen or from the blank screen.
                animator.SetBool(pausedHash, false);
                animator.SetBool(blankHash, false);
                break;
            case State.Paused:
                animator.SetBool(pausedHash, true);
                break;
            case State.Continue:
                // ContinuesLeft steers the animator toward the continue screen; GameOver sets it
                // false to take the other branch.
                animator.SetBool(continuesLeftHash, true);
                animator.SetTrigger(continueHash);
                break;
            case State.GameOver:
                animator.SetBool(continuesLeftHash, false);
                animator.SetTrigger(gameOverHash);
                animator.SetBool(spinToWinHash, false);
                break;
            case State.settings:
                // Clearing languages makes the language screen return to settings.
                animator.SetBool(languagesHash, false);
                animator.SetBool(settingsHash, true);
                break;
            case State.languages:
                animator.SetBool(languagesHash, true);
                break;
            case State.spinToWin:
                animator.SetBool(spinToWinHash, true);
                // spinToWin is held true for 0.5 s and then cleared, so it acts like a trigger
                // that survives a short delay.
                StartCoroutine(SpinToWinReset());
                break;
            case State.Blank:
                animator.SetBool(blankHash, true);
                break;
        }


        // Listeners run after the animator parameters are set; a nextState they write is applied
        // on the next Update.
        if (e_NewState != null)
        {
            e_NewState(currentState);
        }
    }


    private IEnumerator SpinToWinReset()
    {
        yield return new WaitForSeconds(0.5f);
        animator.SetBool(spinToWinHash, false);
    }

    //Toggles the objects shown when there is a new game
    public void NewGame(bool newGame)
    {
        for (int i = 0; i < newGameObjects.Length; i++)
        {
            newGameObjects[i].SetActive(newGame);
        }
    }

    //Sets the current GUI overlay state
    public void SetOverlayState(OverlayState newState)
    {
        // Requests are ignored until IAPManager reports initialised, including requests to hide.
        // Repeating the current state also does nothing.
        if (newState != currentOverlayState && IAPManager.instance.initialised)
        {
            currentOverlayState = newState;
            if (newState == OverlayState.hidden)
            {
                // Hiding leaves shopObject as it was; the next shop or text request sets it again.
                animator.SetBool(overlayHash, false);
            }
            else
            {
                animator.SetBool(overlayHash, true);
                if(newState == OverlayState.shop)
                {
                    shopObject.SetActive(true);
                } else if(newState == OverlayState.textMessage)
                {
                    shopObject.SetActive(false);
                }
            }
        }
    }

    //Fades out the given GUI object
    public void FadeOut(GameObject fadeObject)
    {
        RectTransform fadeRect = fadeObject.GetComponent<RectTransform>();
        Text fadeText = fadeObject.GetComponent<Text>();

        // Objects missing either the RectTransform or the Text are neither animated nor destroyed.
        if(fadeRect != null && fadeText != null)
            StartCoroutine(FadeRoutine(fadeRect, fadeText));
    }

    //Routine to fade / animate the given object out
    private IEnumerator FadeRoutine(RectTransform fadeRect, Text fadeText)
    {
        float timer = 0;
        // Scaling by timeScale keeps the fade at fadeOutAnimTime real seconds. Example: 1 s at
        // timeScale 0.5 gives totalTime 0.5, and deltaTime adds 0.5 per real second, so the fade
        // lasts 1 real second. At timeScale 0 the loop is skipped and the object is destroyed at
        // once.
        float totalTime = fadeOutAnimTime * Time.timeScale;

        Vector2 startAnchoredPos = fadeRect.anchoredPosition;
        Vector2 endAnchoredPos = startAnchoredPos + new Vector2(0, fadeOutAnimDistance);
        Color startColour = fadeText.color;
        Color endColour = new Color(startColour.r, startColour.g, startColour.b, 0);

        while (timer < totalTime)
        {
            fadeRect.anchoredPosition = Vector2.Lerp(startAnchoredPos, endAnchoredPos, timer / totalTime);
            fadeText.color = Color.Lerp(startColour, endColour, timer / totalTime);
            timer += Time.deltaTime;
            yield return null;
        }

        // Removes the whole object. This also ends a message, which makes messageObject compare
        // equal to null.
        Destroy(fadeRect.gameObject);
    }

    //Creates a new floating text at the given position
    public GameObject NewFloatingText(Vector2 screenPosition, string content, Size size)
    {
       return NewFloatingText(screenPosition, content, defaultFloatingTextTime, size);
    }

    //Creates a new floating text at the given position with a given floating time
    public GameObject NewFloatingText(Vector2 screenPosition, string content, float time, Size size)
    {
        GameObject newFloatingText = Instantiate(floatingTextPrefab);
        Text textComponent = newFloatingText.GetComponent<Text>();
        textComponent.text = content;

        switch (size)
        {
            case Size.small:
                textComponent.fontSize = smallFloatingFontSize;
                break;
            case Size.medium:
                textComponent.fontSize = mediumFloatingFontSize;
                break;
            case Size.large:
                textComponent.fontSize = largeFloatingFontSize;
                break;
        }


        // Parented to the UI so the text lives on this canvas at unit scale.
        newFloatingText.transform.SetParent(transform);
        newFloatingText.transform.localScale = Vector3.one;
        // The first sibling is drawn first, so floating text sits behind the other UI.
        newFloatingText.transform.SetAsFirstSibling();

        Vector2 localPos = Vector2.zero;
        // Converts the screen point into this object's local space, which anchoredPosition
        // expects.
        RectTransformUtility.ScreenPointToLocalPointInRectangle((RectTransform)transform, screenPosition, Camera.main, out localPos);
        textComponent.rectTransform.anchoredPosition3D = new Vector3(localPos.x, localPos.y, 0);

        // A negative time means the text never fades on its own; the caller must pass it to
        // FadeOut. SetMessage relies on this.
        if(time >= 0)
            StartCoroutine(FloatingTextRoutine(newFloatingText, time));

        return newFloatingText;
    }

    //Starts the floating text animation after a given time
    private IEnumerator FloatingTextRoutine(GameObject fadeObject, float time)
    {
        // WaitForSeconds counts scaled time, so multiplying by timeScale waits about `time` real
        // seconds at the scale in force when the wait starts.
        yield return new WaitForSeconds(time * Time.timeScale);
        FadeOut(fadeObject);
    }

    //Shows a dismissable message
    public void SetMessage(string content)
    {
        // Only one message is shown at a time; the old one fades out while the new one appears.
        if (messageObject != null)
        {
            DismissMessage();
        }
        // Centred horizontally at a fraction of the screen height. Example: 0.75 on a
        // 1920-pixel-high screen gives y = 1440 from the bottom.
        messageObject = NewFloatingText(new Vector2(Screen.width * 0.5f, Screen.height * messageVerticalPosition), content, -1.0f, Size.medium);
    }

    //Dismisses the current message
    public void DismissMessage()
    {
        // Expects a message to be showing. The field is not cleared here; it turns null only when
        // the fade destroys the object.
        FadeOut(messageObject);
    }

    //Enable continues
    public void SetContinues(bool adContinue, bool gemsContinue)
    {
        if (adContinue)
        {
            // Disabling the Button component stops clicks without hiding it; the text colour shows
            // whether it is available.
            adContinueButton.enabled = true;
            adContinueText.color = continueActive;
        }
        else
        {
            adContinueButton.enabled = false;
            adContinueText.color = continueInactive;
        }

        if (gemsContinue)
        {
            gemsContinueButton.enabled = true;
            gemsContinueText.color = continueActive;
        }
        else
        {
            gemsContinueButton.enabled = false;
            gemsContinueText.color = continueInactive;
        }
    }

    public void SetGemsContinueAmount(int amount)
    {
        // Every "%" in the localized text is replaced. Example: amount 25 puts "25" there.
        gemsContinueText.text = LanguageManager.Instance.GetTextValue("Continue.Gem").Replace("%", amount.ToString());
    }

    //Updates GUI score texts
    public void SetScore(int score)
    {
        string scoreString = score.ToString();

        for(int i = 0; i < scoreText.Length; i++)
        {
            scoreText[i].text = scoreString;
        }
    }

    //Updates GUI high score texts
    public void SetHighScore(int highScore)
    {
        string highScoreString = highScore.ToString();

        for (int i = 0; i < highScoreText.Length; i++)
        {
            highScoreText[i].text = highScoreString;
        }
    }

    //Updates GUI new high score objects
    public void NewHighScore(bool newHighScore)
    {
        //Toggle the new high score and not high score objects
        newHighScoreText.SetActive(newHighScore);
        highScoreObject.SetActive(!newHighScore);
    }

    //Updates GUI gems texts
    public void SetGems(int gems)
    {
        string gemsString = gems.ToString();

        for (int i = 0; i < gemsText.Length; i++)
        {
            gemsText[i].text = gemsString;
        }
    }

    //Plays transition in animation with no callback
    public void TransitionIn()
    {
        TransitionIn(null);
    }

    //Plays transition in animation with given callback
    public void TransitionIn(Action callback)
    {
        // Only starts from invisible; a call during a transition or while full is ignored, and its
        // callback never runs. Input is blocked from the first frame of the fade-in.
        if (currentTransitionState == TransitionState.invisible)
        {
            fullscreenTransition.blocksRaycasts = true;
            StartCoroutine(FullscreenTransition(true, callback));
        }
    }

    //Plays transition out animation with no callback
    public void TransitionOut()
    {
        TransitionOut(null);
    }

    //Plays transition out animation with given callback
    public void TransitionOut(Action callback)
    {
        // Only starts from full, so it cannot interrupt a fade-in that is still running.
        if (currentTransitionState == TransitionState.full)
        {
            StartCoroutine(FullscreenTransition(false, callback));
        }
    }

    //Plays transition
    private IEnumerator FullscreenTransition(bool transitionIn, Action callback)
    {
        currentTransitionState = TransitionState.transitioning;
        float timer = 0;

        // Advances with scaled deltaTime, so the duration stretches with Time.timeScale.
        while (timer <= transitionTime)
        {
            fullscreenTransition.alpha = Mathf.Lerp(transitionIn ? 0 : 1, transitionIn ? 1 : 0, timer / transitionTime);
            timer += Time.deltaTime;
            yield return null;
        }

        // Snaps to the end value because the timer seldom lands exactly on transitionTime.
        fullscreenTransition.alpha = transitionIn ? 1 : 0;

        if (!transitionIn)
        {
            // Input stays blocked until the fade-out is complete.
            fullscreenTransition.blocksRaycasts = false;
        }

        // The state is still transitioning while the callback runs, so TransitionIn or
        // TransitionOut called from it is ignored.
        if (callback!= null)
        {
            callback();
        }
        currentTransitionState = transitionIn? TransitionState.full : TransitionState.invisible;
    }

    //Starts obstacle tracking indicator
    public void TrackObstacle(Obstacle obstacle)
    {
        StartCoroutine(TrackingRoutine(obstacle));
    }

    //Tracks the given obstacle and shows an indicator if it's off screen
    private IEnumerator TrackingRoutine(Obstacle obstacle)
    {
        RectTransform indicator;

        //Sets up the tracking indicator prefab
        if (obstacle.moveDirection == Direction.left || obstacle.moveDirection == Direction.right)
        {
            // The prefab is chosen from the movement axis so the warning matches the screen edge
            // it will sit on.
            indicator = Instantiate(horizontalObstacleWarningPrefab).GetComponent<RectTransform>();
        }
        else
        {
            indicator = Instantiate(verticalObstacleWarningPrefab).GetComponent<RectTransform>();
        }
        indicator.transform.SetParent(transform);
        indicator.transform.SetAsFirstSibling();
        indicator.transform.localScale = Vector3.one;
        // Starts at the centre until the first off-screen update moves it.
        indicator.anchoredPosition3D = Vector3.zero;

        //After the obstacle has been triggered, start to show the indicator when off screen
        bool tracking = true;
        // Stops when the obstacle is destroyed or first becomes visible. After that the warning is
        // gone for good, even if the obstacle leaves the screen again.
        while(obstacle != null && tracking)
        {
            if (obstacle.IsVisible())
            {
                tracking = false;
            }
            else
            {
                //Calculate clamped (on screen)  position
                Vector3 obstacleScreenPos = Camera.main.WorldToScreenPoint(obstacle.transform.position);
                if (obstacle.moveDirection == Direction.left || obstacle.moveDirection == Direction.right)
                {
                    // Clamped only along the movement axis so the warning sits on the edge the
                    // obstacle comes from. Example: x = -200 on a 1080-wide screen becomes 0, and
                    // y is unchanged.
                    obstacleScreenPos = new Vector3(Mathf.Clamp(obstacleScreenPos.x, 0, Screen.width), obstacleScreenPos.y, obstacleScreenPos.z);
                }
                else
                {
                    obstacleScreenPos = new Vector3(obstacleScreenPos.x, Mathf.Clamp(obstacleScreenPos.y, 0, Screen.height), obstacleScreenPos.z);
                }

                //Update indicator position
                Vector2 localPos = Vector2.zero;
                RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, obstacleScreenPos, Camera.main, out localPos);
                indicator.anchoredPosition = localPos;
                yield return null;
            }
        }

        //Destroy the tracking indicator
        Destroy(indicator.gameObject); 
    }

    //Unlock character UI
    public void PlayCharacterUnlockParticles()
    {
        characterUnlockParticles.Play();
    }

    //Sets the unlocked character and unlock text for the spin to win screen
    public void SetUnlockedCharacter(GameObject newCharacter)
    {
        //Destroy current character on screen
        if (spinToWinCharacter != null)
        {
            // Only one unlocked character is shown; the previous one is replaced.
            Destroy(spinToWinCharacter);
        }

        spinToWinCharacter = Instantiate(newCharacter);
        spinToWinCharacter.transform.SetParent(characterUnlockParent);
        spinToWinCharacter.transform.localPosition = Vector3.zero;
        spinToWinCharacter.transform.localRotation = Quaternion.identity;
        spinToWinCharacter.transform.localScale = Vector3.one;

        // Uses the prefab's name, not the clone's, because Unity adds "(Clone)" to instantiated
        // names. The localization key is "Character: " plus that name.
        characterUnlockText.text = LanguageManager.Instance.GetTextValue("CharacterUnlock.Unlocked").Replace("%", LanguageManager.Instance.GetTextValue("Character: " + newCharacter.name));
    }

    //Enables pre game icons
    public void SetPregameIcons(bool enable)
    {
        pregameIconsObject.SetActive(enable);
    }

    //Enables the ingame pause button
    public void SetPauseButton(bool enable)
    {
        pauseButton.SetActive(enable);
    }

    //Enables the free gift button
    public void SetFreeGiftButton(bool enabled)
    {
        freeGiftButton.SetActive(enabled);
    }

    //Enables the spin to win button
    public void SetSpinToWinButton(bool enabled)
    {
        spinToWinButton.SetActive(enabled);
    }

    //Enables the ad ready button
    public void SetAdReadyButton(bool enabled)
    {
        adReadyObject.SetActive(enabled);
    }

    //Plays chest animation with given gem gain text
    public void TriggerChest(int amount)
    {
        chestText.text = LanguageManager.Instance.GetTextValue("Shop.Gems").Replace("%", amount.ToString());
        animator.SetTrigger(chestHash);
    }

    //Plays chest particles
    public void TriggerChestParticles()
    {
        // The chest particles are optional and may be left unassigned.
        if(chestParticles)
            chestParticles.Play();
    }

    //Triggers the spin to win animation
    public void TriggerSpinToWin()
    {
        animator.SetTrigger(spinToWinHash);
    }

    //Called after splash screens finish
    public void SplashScreenEnd()
    {
        // Keeps music already playing from restarting.
        if (!SFX.instance.music.isPlaying)
        {
            SFX.instance.music.Play();
        }
    }

    //Button actions

    //Call functions pausing the game
    public void PauseButton()
    {
        // While canPause is false, pause requests are dropped, including those from
        // OnApplicationPause.
        if (e_ButtonPressed != null && canPause)
        {
            e_ButtonPressed(ButtonType.pause);
        }

    }

    //Call functions for the Continues via Ad button
    public void ContinueAd()
    {
        if (e_ButtonPressed != null)
        {
            e_ButtonPressed(ButtonType.continueAd);
        }
    }

    //Call functions for the Continues via Gems button
    public void ContinueGems()
    {
        if (e_ButtonPressed != null)
        {
            e_ButtonPressed(ButtonType.continueGems);
        }
    }

    //Call functions for dismissing the continue screen
    public void ContinueDismiss()
    {
        if (e_ButtonPressed != null)
        {
            e_ButtonPressed(ButtonType.continueDismiss);
        }
    }

    //Call functions to retry the game
    public void RetryButton()
    {
        if (e_ButtonPressed != null)
        {
            e_ButtonPressed(ButtonType.retry);
        }
    }

    //Call functions to move to the character select gameobject
    public void CharacterSelectScreen()
    {
        if (e_ButtonPressed != null)
        {
            e_ButtonPressed(ButtonType.characterSelectScreen);
        }
    }

    //Call functions to move to the objective screen
    public void ObjectiveScreen()
    {
        if (e_ButtonPressed != null)
        {
            e_ButtonPressed(ButtonType.objectiveScreen);
        }
    }

    //Call functions to select a character in character select
    public void CharacterSelect()
    {
        if (e_ButtonPressed != null)
        {
            e_ButtonPressed(ButtonType.characterSelect);
        }
    }

    //Call functions to unlock a character
    public void CharacterUnlock()
    {
        if (e_ButtonPressed != null)
        {
            e_ButtonPressed(ButtonType.characterUnlock);
        }
    }

    //Call functions to go to the previous gameobject
    public void BackButton()
    {
        if (e_ButtonPressed != null)
        {
            e_ButtonPressed(ButtonType.back);
        }
    }

    //Call functions to close an overlay
    public void CloseOverlay()
    {
        if (e_ButtonPressed != null)
        {
            e_ButtonPressed(ButtonType.closeOverlay);
        }
    }

    //Call functions to open shop
    public void Shop()
    {

        // Set before listeners open the shop, so the double gems button is already right when the
        // shop appears. It is hidden once no-ads is owned.
        doubleGemsButton.SetActive(!CCPlayerPrefs.GetNoAds());
        if (e_ButtonPressed != null)
        {
            e_ButtonPressed(ButtonType.shop);
        }
    }

    //Call functions to go to the settings screen
    public void Settings()
    {
        if (e_ButtonPressed != null)
        {
            e_ButtonPressed(ButtonType.settings);
        }
    }

    //Call functions to go to the language select screen
    public void LanguageSelect()
    {
        if (e_ButtonPressed != null)
        {
            e_ButtonPressed(ButtonType.languageSelect);
        }
    }

    //Call functions to go to pre game
    public void Pregame()
    {
        if (e_ButtonPressed != null)
        {
            e_ButtonPressed(ButtonType.preGame);
        }
    }

    //Call functions to go to the spin to win screen
    public void SpinToWinScreen()
    {
        if (e_ButtonPressed != null)
        {
            e_ButtonPressed(ButtonType.spinToWinScreen);
        }
    }

    //Call functions to start spin to win
    public void SpinToWinStart()
    {
        // The unlock animation starts even when nothing is listening for the button.
        animator.SetTrigger(spinToWinStartHash);
        if (e_ButtonPressed != null)
        {
            e_ButtonPressed(ButtonType.spinToWinStart);
        }
    }

    //Call functions to go back to the menu
    public void BackToMenu()
    {
        if (e_ButtonPressed != null)
        {
            e_ButtonPressed(ButtonType.backToMenu);
        }
    }

    //Call functions to resume the game
    public void ResumeGame()
    {
        if (e_ButtonPressed != null)
        {
            e_ButtonPressed(ButtonType.resumeGame);
        }
    }

    //Call functions to watch an ad for gems
    public void WatchAnAdForGems()
    {
        if (e_ButtonPressed != null)
        {
            e_ButtonPressed(ButtonType.watchAdForGems);
        }
    }

    //Call functions to get a free gift
    public void ClaimFreeGift()
    {
        if (e_ButtonPressed != null)
        {
            e_ButtonPressed(ButtonType.freeGift);
        }
    }

    //Call functions to share score
    public void ShareScore()
    {
        if (e_ButtonPressed != null)
        {
            e_ButtonPressed(ButtonType.shareScore);
        }
    }

    //Opens more apps
    public void MoreGames()
    {
        Spil.Instance.PlayMoreApps();
    }

    //Requests a purchase
    public void RequestPurchase(int id)
    {
        if (e_requestPurchase != null)
        {
            e_requestPurchase(id);
        }
    }

    //Plays the drumroll sound
    public void PlayDrumroll()
    {
        SFX.instance.drumRoll.Play();
    }
}
