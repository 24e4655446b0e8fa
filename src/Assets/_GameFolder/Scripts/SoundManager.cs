/*
 * Plays the roll and success clips only while the saved IS_SOUND_ON pref is 1, the default, and
 * shows the matching sprite on the settings sound button. soundButtonClicked flips the pref and
 * reruns Start to swap the sprite.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public AudioSource audioSource;
    public AudioClip movementClip;
    public AudioClip successClip;

    public Sprite soundOnSprite;
    public Sprite soundOffSprite;

    public static SoundManager instance;

    public bool IS_SOUND_ON
    {
        // Any stored value other than 1 counts as off.
        get { return PlayerPrefs.GetInt("IS_SOUND_ON", 1) == 1; }
        set { PlayerPrefs.SetInt("IS_SOUND_ON", value ? 1 : 0); }
    }

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        SettingsManager.instance.soundButton.sprite = IS_SOUND_ON ? soundOnSprite : soundOffSprite;
    }

    public void soundButtonClicked()
    {
        IS_SOUND_ON = !IS_SOUND_ON;
        Start();
    }

    public void playMovementSound()
    {
        if (IS_SOUND_ON)
        {
            audioSource.PlayOneShot(movementClip);
        }
    }

    public void playSuccessSound()
    {
        if (IS_SOUND_ON)
        {
            audioSource.PlayOneShot(successClip);
        }
    }
}
