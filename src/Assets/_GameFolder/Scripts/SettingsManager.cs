/*
 * Shows and hides three settings buttons with staggered DOTween fades, and stores whether the
 * settings tutorial is done. isAnimationPlaying ignores clicks until the longest fade of the
 * current toggle finishes. settingsOn flips as soon as a toggle starts. hideSettingsPanel and
 * hideIfActive route closing through the same toggle.
 */
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

public class SettingsManager : MonoBehaviour
{
    public Image vibrationButton;
    public Image soundButton;
    public Image ppButton;

    [HideInInspector]
    public bool settingsOn;

    public GameObject settings_tutorial_panel;

    /// <summary>
    /// Locks settingsButtonClicked from the start of a toggle until its last fade completes.
    /// </summary>
    bool isAnimationPlaying;

    public static SettingsManager instance;

    void Awake()
    {
        instance = this;
        settingsOn = false;
        isAnimationPlaying = false;
    }

	/// <summary>
	/// Stored in PlayerPrefs as 1 or 0; a missing key reads as false.
	/// </summary>
	public bool IS_SETTINGS_TUTORIAL_COMPLETED
	{
		get
		{
			return PlayerPrefs.GetInt("IS_SETTINGS_TUTORIAL_COMPLETED", 0) == 1;
		}
		set
		{
			PlayerPrefs.SetInt("IS_SETTINGS_TUTORIAL_COMPLETED", value ? 1 : 0);
		}
	}


    /// <summary>
    /// Closing fades pp at 0.1 s, sound at 0.2 s and vibration at 0.4 s, each lasting 0.3 s. The
    /// vibration fade ends last, at 0.7 s, and its callback deactivates the buttons and releases
    /// the lock.
    /// </summary>
    public void settingsButtonClicked()
    {
        if(isAnimationPlaying)
        {
            return;
        }

        isAnimationPlaying = true;

        if(settingsOn)
        {
            Sequence waitAndFade1 = DOTween.Sequence();
            waitAndFade1.AppendInterval(0.1f);
            waitAndFade1.Append(ppButton.DOFade(0f, 0.3f));

            Sequence waitAndFade2 = DOTween.Sequence();
            waitAndFade2.AppendInterval(0.2f);
            waitAndFade2.Append(soundButton.DOFade(0f, 0.3f));

            Sequence waitAndFade3 = DOTween.Sequence();
            waitAndFade3.AppendInterval(0.4f);
            waitAndFade3.Append(vibrationButton.DOFade(0f, 0.3f));

            waitAndFade1.Play();
            waitAndFade2.Play();
            waitAndFade3.Play().OnComplete(()=>
            {
                soundButton.gameObject.SetActive(false);
                vibrationButton.gameObject.SetActive(false);
                ppButton.gameObject.SetActive(false);

                isAnimationPlaying = false;

            });
        }else
        {
			// Opening also marks the tutorial done and hides its panel. Vibration fades in at
			// once, sound at 0.1 s and pp at 0.3 s. The pp fade ends last, at 0.6 s, so its
			// completion releases the lock.
			this.IS_SETTINGS_TUTORIAL_COMPLETED = true;
			this.settings_tutorial_panel.SetActive(false);
			this.soundButton.gameObject.SetActive(true);
            this.vibrationButton.gameObject.SetActive(true);
            this.ppButton.gameObject.SetActive(true);
            vibrationButton.DOFade(1, 0.3f);

            Sequence waitAndFade = DOTween.Sequence();
            waitAndFade.AppendInterval(0.1f);
            waitAndFade.Append(soundButton.DOFade(1f, 0.3f));

            Sequence waitAndFade2 = DOTween.Sequence();
            waitAndFade2.AppendInterval(0.3f);
            waitAndFade2.Append(ppButton.DOFade(1f, 0.3f));

            waitAndFade.Play();
            waitAndFade2.Play().OnComplete( () =>
            {
                isAnimationPlaying = false;
            });



        }

        settingsOn = !settingsOn;
    }

    /// <summary>
    /// Forcing settingsOn to true makes the toggle take the closing branch.
    /// </summary>
    public void hideSettingsPanel()
    {
        settingsOn = true;
        settingsButtonClicked();
    }

    public void hideIfActive()
    {
        if(settingsOn)
        {
            hideSettingsPanel();
        }
    }

    /// <summary>
    /// On every path the tutorial panel is set inactive, and the flag is set to true before the
    /// level check.
    /// </summary>
    public void tryToShowTutorial()
    {
        if (IS_SETTINGS_TUTORIAL_COMPLETED)
		{
            this.settings_tutorial_panel.SetActive(false);
            return;
        }

        //Fixed upper version, deactivate it temprarely
		IS_SETTINGS_TUTORIAL_COMPLETED = true;

		if (LevelManager.instance.LEVEL >= 3 && LevelManager.instance.LEVEL <= 4 && !IS_SETTINGS_TUTORIAL_COMPLETED)
		{
			this.settings_tutorial_panel.SetActive(false);
		}
		else
		{
			this.settings_tutorial_panel.SetActive(false);
		}
    }

    /// <summary>
    /// Opens the privacy policy document, then toggles the settings, which closes them when they
    /// are open.
    /// </summary>
    public void ppButtonClicked()
    {
		Application.OpenURL("https://privacy.example/RollerPaint_Privacy_Policy.docx");

        settingsButtonClicked();
    }

}
