using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

public class SFX : MonoBehaviour
{
    public static SFX instance;

    public AudioSource music;
    public AudioSource coin;
    public AudioSource coinBonus;
    public AudioSource gem;
    public AudioSource balloon;
    public AudioSource cloud;
    public AudioSource electricity;

    public AudioSource drumRoll;
    public AudioSource button;

    //The toggles used for muting music and sound..
    public Toggle playMusicToggle;


    public AudioMixer masterMixer;

    void Awake()
    {
        // Set in Awake so code in other objects' Start methods and collision handlers can use it.
        instance = this;
    }

    void Start()
    {
        bool playMusic = CCPlayerPrefs.GetPlayMusic();
        SetPlayMusicToggle(playMusic);

    }

    /// <summary>
    /// Sets the play sound toggle within this script and in the scene equal to the bool passed through.
    /// </summary>
    /// <param name="play"></param>
    public void SetPlayMusicToggle(bool play)
    {
        // Only applies the setting when the toggle already shows it. Otherwise only the toggle
        // changes, and applying it falls to whatever listens for the toggle's value change.
        if (play == playMusicToggle.isOn)
        {
            PlayMusic(play);
        }
        else
        {
            playMusicToggle.isOn = play;
        }
    }

    /// <summary>
    /// Saves the music setting and mutes or unmutes the master mixer depending on the bool passed.
    /// </summary>
    /// <param name="playSound"></param>
    public void PlayMusic(bool playSound)
    {
        // Saved before muting, so the choice persists even though the mixer change does not.
        CCPlayerPrefs.SetPlayMusic(playSound);

        if (playSound)
        {
            //WE CLEAR THE FLOAT! IF WE SET IT THEN IT WONT RESET!
            masterMixer.ClearFloat("masterVolume");
        }
        else
        {
            // Mutes the whole master mixer, sound effects included, not just the music.
            masterMixer.SetFloat("masterVolume", -80f);
        }
    }
}
