/*
 * Vibrates the handheld only while the saved IS_VIBRATION_ON pref is 1, the default, and shows the
 * matching sprite on the settings vibration button. vibrationButtonClicked flips the pref and
 * reruns Start to swap it.
 */
using UnityEngine;

public class VibrationManager : MonoBehaviour
{
    public Sprite vibrationOnSprite;
    public Sprite vibrationOffSprite;

    public static VibrationManager instance;

    public bool IS_VIBRATION_ON
    {
        get { return PlayerPrefs.GetInt("IS_VIBRATION_ON", 1) == 1; }
        set { PlayerPrefs.SetInt("IS_VIBRATION_ON", value ? 1 : 0); }
    }

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        SettingsManager.instance.vibrationButton.sprite = IS_VIBRATION_ON ? vibrationOnSprite : vibrationOffSprite;
    }

    public void vibrationButtonClicked()
    {
        IS_VIBRATION_ON = !IS_VIBRATION_ON;
        Start();
    }

    public void doVibrate()
    {
        if (IS_VIBRATION_ON)
        {
            Handheld.Vibrate();
        }
    }
}
