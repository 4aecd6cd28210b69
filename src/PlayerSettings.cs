using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's options, saved in PlayerPrefs. Lives on the object named "Settings", which
/// AudioCheck finds by name. Each settings button calls one toggle and shows the on or off sprite
/// of its SettingsButtonImages.
/// </summary>
public class PlayerSettings : MonoBehaviour
{
    public static PlayerSettings instance;

    public static bool screenShakeEnabled;
    public static bool hapticOff;
    public static bool noAds;

    public AudioSource musicSource;

    /// <summary>
    /// Sound effect sources; each re-reads the sound setting when it changes.
    /// </summary>
    public AudioCheck[] audioChecks;

    [Header("Buttons")]
    public Image musicBtn;
    public Image soundBtn;
    public Image hapticsBtn;
    public Image screenShakeBtn;
    public Image kidsModeBtn;

    const string musicKey = "MusicMuted";
    const string soundKey = "SoundMuted";
    const string hapticKey = "HapticOff";
    const string screenShakeKey = "ScreenShake";
    const string kidsModeKey = "KidsMode";
    // Written as 1 by Purchaser once remove-ads is bought; CheckRemoveAds reads the same key.
    const string adsKey = "AdsOff";

    void Awake()
    {
        instance = this;

        // Screen shake is on until the player turns it off.
        screenShakeEnabled = PlayerPrefs.GetInt(screenShakeKey, 1) == 1;
        hapticOff = PlayerPrefs.GetInt(hapticKey, 0) == 1;
        noAds = PlayerPrefs.GetInt(adsKey, 0) == 1;

        musicSource.mute = MusicMuted();

        UpdateButton(musicBtn, !MusicMuted());
        UpdateButton(soundBtn, !AudioMuted());
        UpdateButton(hapticsBtn, !hapticOff);
        UpdateButton(screenShakeBtn, screenShakeEnabled);
        UpdateButton(kidsModeBtn, KidsModeEnabled());
    }

    // These read PlayerPrefs on each call, so they are right even for an AudioCheck that wakes
    // before this object does.
    public bool KidsModeEnabled()
    {
        return PlayerPrefs.GetInt(kidsModeKey, 0) == 1;
    }

    public bool AudioMuted()
    {
        return PlayerPrefs.GetInt(soundKey, 0) == 1;
    }

    public bool MusicMuted()
    {
        return PlayerPrefs.GetInt(musicKey, 0) == 1;
    }

    /// <summary>
    /// A toggle, used by the music button and by HeyZapManager, which calls it once to mute for an
    /// ad and once more to unmute.
    /// </summary>
    public void MuteMusic()
    {
        bool muted = !MusicMuted();
        PlayerPrefs.SetInt(musicKey, muted ? 1 : 0);
        musicSource.mute = muted;
        UpdateButton(musicBtn, !muted);
    }

    public void ToggleSound()
    {
        bool muted = !AudioMuted();
        PlayerPrefs.SetInt(soundKey, muted ? 1 : 0);
        for (int i = 0; i < audioChecks.Length; i++)
        {
            audioChecks[i].InitialiseAudio();
        }
        UpdateButton(soundBtn, !muted);
    }

    public void ToggleHaptics()
    {
        hapticOff = !hapticOff;
        PlayerPrefs.SetInt(hapticKey, hapticOff ? 1 : 0);
        UpdateButton(hapticsBtn, !hapticOff);
    }

    public void ToggleScreenShake()
    {
        screenShakeEnabled = !screenShakeEnabled;
        PlayerPrefs.SetInt(screenShakeKey, screenShakeEnabled ? 1 : 0);
        UpdateButton(screenShakeBtn, screenShakeEnabled);
    }

    /// <summary>
    /// Takes effect from the next run, when Score and PlayerStrike reset.
    /// </summary>
    public void ToggleKidsMode()
    {
        bool kidsMode = !KidsModeEnabled();
        PlayerPrefs.SetInt(kidsModeKey, kidsMode ? 1 : 0);
        UpdateButton(kidsModeBtn, kidsMode);
    }

    /// <summary>
    /// Shows the regular on or off sprite, which SettingsButtonClick swaps for its pressed form.
    /// </summary>
    void UpdateButton(Image button, bool isOn)
    {
        SettingsButtonImages images = button.gameObject.GetComponent<SettingsButtonImages>();
        button.sprite = isOn ? images.onRegSprite : images.offRegSprite;
    }
}
