/*
 * Keeps the on-screen UI text in the chosen language. Start subscribes to SmartLocalization's
 * language-change event and applies the saved language index, and each later change refills every
 * assigned Text field from the language table. The nested serializable structs only group those
 * Text references, plus a few count fields, by screen so they can be wired in the Inspector. The
 * saved index lives in CCPlayerPrefs, so ChangeLanguage both stores the choice and switches the
 * language.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class Localisation : MonoBehaviour {

    [System.Serializable]
    public struct Pregame
    {
        public Text title;
        public Text earnGems;
    }

    [System.Serializable]
    public struct Settings
    {
        public Text title;
        public Text sound;
        public Text language;
    }

    [System.Serializable]
    public struct Shop
    {
        public Text title;
        public Text doubleValue;
        public Text firstIAP;
        /// <summary>
        /// Substituted for the % placeholder in the Shop.Gems text of firstIAP. The other Amount
        /// fields work the same way for their own labels.
        /// </summary>
        public int firstIAPAmount;
        public Text secondIAP;
        public int secondIAPAmount;
        public Text thirdIAP;
        public int thirdIAPAmount;
        public Text doubler;
        public Text firstExtraGems;
        public int firstExtraGemsAmount;
        public Text secondExtraGems;
        public int secondExtraGemsAmount;
    }

    [System.Serializable]
    public struct CharacterSelect
    {
        public Text select;
        public Text locked;
    }

    [System.Serializable]
    public struct Paused
    {
        public Text title;
        public Text back;
    }

    [System.Serializable]
    public struct Continue
    {
        public Text title;
        public Text ad;
        public Text gem;
    }

    [System.Serializable]
    public struct GameOver
    {
        public Text newHigh;
        public Text best;
        public Text freeGift;
        public Text unlockCharacter;
        public Text again;
    }

    [System.Serializable]
    public struct CharacterUnlock
    {
        public Text unlock;
    }

    [System.Serializable]
    public struct FullScreenTransition
    {
        public Text title;
    }

    public Pregame pregame;
    public Settings settings;
    public Shop shop;
    public CharacterSelect characterSelect;
    public Paused paused;
    public Continue continueBox;
    public GameOver gameOver;
    public CharacterUnlock characterUnlock;
    public FullScreenTransition fullScreenTransition;

    /// <summary>
    /// Static and read only when the language changes, so it must be set before a change for the
    /// game-over unlock text to show the right number.
    /// </summary>
    public static int gemsPerSpin; // number of gems for the wheel spin







    private void Start()
    {
        // Subscribing before the first ChangeLanguage call puts the handler in place for the
        // initial language, so a change announced by that call reaches it and the labels are
        // filled at start.
        LanguageManager.Instance.OnChangeLanguage += OnLanguageChange;
        ChangeLanguage(CCPlayerPrefs.GetLanguageIndex());
    }






    /// <summary>
    /// The index is saved before the switch, so an index outside 0 to 15 is still stored but leaves
    /// the current language unchanged. For example, 5 selects pt-BR.
    /// </summary>
    public void ChangeLanguage(int i)
    {
        CCPlayerPrefs.SetLanguageIndex(i);
        switch (i)
        {
            case 0:
                LanguageManager.Instance.ChangeLanguage("en-GB");
                break;
            case 1:
                LanguageManager.Instance.ChangeLanguage("nl-NL");
                break;
            case 2:
                LanguageManager.Instance.ChangeLanguage("fr-FR");
                break;
            case 3:
                LanguageManager.Instance.ChangeLanguage("de-DE");
                break;
            case 4:
                LanguageManager.Instance.ChangeLanguage("es-ES");
                break;
            case 5:
                LanguageManager.Instance.ChangeLanguage("pt-BR");
                break;
            case 6:
                LanguageManager.Instance.ChangeLanguage("it-IT");
                break;
            case 7:
                LanguageManager.Instance.ChangeLanguage("sv-SE");
                break;
            case 8:
                LanguageManager.Instance.ChangeLanguage("pl-PL");
                break;
            case 9:
                LanguageManager.Instance.ChangeLanguage("ru-RU");
                break;
            case 10:
                LanguageManager.Instance.ChangeLanguage("id-ID");
                break;
            case 11:
                LanguageManager.Instance.ChangeLanguage("tr-TR");
                break;
            case 12:
                LanguageManager.Instance.ChangeLanguage("ja-JP");
                break;
            case 13:
                LanguageManager.Instance.ChangeLanguage("ko-KR");
                break;
            case 14:
                LanguageManager.Instance.ChangeLanguage("zh-CN");
                break;
            case 15:
                LanguageManager.Instance.ChangeLanguage("zh-TW");
                break;
        }
    }

    void OnLanguageChange(LanguageManager languageManager)
    {
        // Replaces any message already shown with the pregame instruction in the new language.
        UI.instance.DismissMessage();
        UI.instance.SetMessage(LanguageManager.Instance.GetTextValue("Pregame.Instruction"));

        // Each label is null-checked, so any field left unassigned in the Inspector is simply
        // skipped.
        if (pregame.title != null)
            pregame.title.text = languageManager.GetTextValue("Pregame.Title");
        if (pregame.earnGems != null)
            pregame.earnGems.text = languageManager.GetTextValue("Pregame.EarnGems");

        if (settings.title != null)
            settings.title.text = languageManager.GetTextValue("Settings.Title");
        if (settings.sound != null)
            settings.sound.text = languageManager.GetTextValue("Settings.Sound");
        if (settings.language != null)
            settings.language.text = languageManager.GetTextValue("Settings.Language");

        if (shop.title != null)
            shop.title.text = languageManager.GetTextValue("Shop.Title");
        if (shop.doubleValue != null)
            shop.doubleValue.text = languageManager.GetTextValue("Shop.Double");
        if (shop.firstIAP != null)
            shop.firstIAP.text = languageManager.GetTextValue("Shop.Gems").Replace("%", shop.firstIAPAmount.ToString());
        if (shop.secondIAP != null)
            shop.secondIAP.text = languageManager.GetTextValue("Shop.Gems").Replace("%", shop.secondIAPAmount.ToString());
        if (shop.thirdIAP != null)
            shop.thirdIAP.text = languageManager.GetTextValue("Shop.Gems").Replace("%", shop.thirdIAPAmount.ToString());
        if (shop.firstExtraGems != null)
            shop.firstExtraGems.text = languageManager.GetTextValue("Shop.ExtraGems").Replace("%", shop.firstExtraGemsAmount.ToString());
        if (shop.secondExtraGems != null)
            shop.secondExtraGems.text = languageManager.GetTextValue("Shop.ExtraGems").Replace("%", shop.secondExtraGemsAmount.ToString());
        // Built from three table entries joined with " + " and a line break, so the doubler label
        // shows two lines.
        if (shop.doubler != null)
            shop.doubler.text = languageManager.GetTextValue("Shop.Double") +
                                " + " +
                                languageManager.GetTextValue("Character: MONEY CAT") +
                                "\n+ " +
                                languageManager.GetTextValue("Shop.NoAds");

        if (characterSelect.select != null)
            characterSelect.select.text = languageManager.GetTextValue("CharacterSelect.Select");
        if (characterSelect.locked != null)
            characterSelect.locked.text = languageManager.GetTextValue("CharacterSelect.Locked");

        if (paused.title != null)
            paused.title.text = languageManager.GetTextValue("Paused.Paused");
        if (paused.back != null)
            paused.back.text = languageManager.GetTextValue("Paused.Back");

        if (continueBox.title != null)
            continueBox.title.text = languageManager.GetTextValue("Continue.Title");
        if (continueBox.ad != null)
            continueBox.ad.text = languageManager.GetTextValue("Continue.Ad");
        if (continueBox.gem != null)
            continueBox.gem.text = languageManager.GetTextValue("Continue.Gem");

        if (gameOver.newHigh != null)
            gameOver.newHigh.text = languageManager.GetTextValue("GameOver.NewHigh");
        if (gameOver.best != null)
            gameOver.best.text = languageManager.GetTextValue("GameOver.Best");
        if (gameOver.freeGift != null)
            gameOver.freeGift.text = languageManager.GetTextValue("GameOver.FreeGift");
        if (gameOver.unlockCharacter != null)
            gameOver.unlockCharacter.text = languageManager.GetTextValue("GameOver.UnlockCharacter").Replace("%",gemsPerSpin.ToString());
        if (gameOver.again != null)
            gameOver.again.text = languageManager.GetTextValue("GameOver.Again");

        if (characterUnlock.unlock != null)
            characterUnlock.unlock.text = languageManager.GetTextValue("CharacterUnlock.Unlock");

        if (fullScreenTransition.title != null)
            fullScreenTransition.title.text = languageManager.GetTextValue("Pregame.Title");
    }
}
