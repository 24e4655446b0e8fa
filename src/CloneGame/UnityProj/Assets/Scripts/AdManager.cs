/*
 * Manages Heyzap ads. On Start it starts the SDK, registers display listeners, fetches a rewarded
 * ad, shows a bottom banner and opens the first interstitial cooldown. Interstitials are gated by
 * the timeCheck flag. reklamAralariAyarlamasi clears that flag and a delayed Invoke sets it again.
 * The rewarded flow runs from ShowIncentivizedAdForSkipLevel, which stores a one-shot callback in
 * adSuccess. The listener then calls onIncentivizedAdSuccess on completion, which runs the
 * callback, clears it and refetches.
 */
using GameAnalyticsSDK;
using Heyzap;
using System;
using UnityEngine;
using UnityEngine.UI;

public class AdManager : MonoBehaviour
{
    /// <summary>
    /// Seconds after Start before the first interstitial may show.
    /// </summary>
    private const int startGameDelayTime = 30;
    /// <summary>
    /// Cooldown in seconds after an interstitial is shown or a rewarded ad completes.
    /// </summary>
    private const int ad2adDelayTime = 40;

    public static AdManager instance;
    private int HAS_ACCEPTED_GDPR
    {
        get { return PlayerPrefs.GetInt("HAS_ACCEPTED_GDPR", 0); }
        set { PlayerPrefs.SetInt("HAS_ACCEPTED_GDPR", value); }
    }

    /// <summary>
    /// True only once the cooldown Invoke has fired; canShowAd requires it.
    /// </summary>
    bool timeCheck;
    /// <summary>
    /// One-shot reward callback, cleared after it runs so a later completion does not repeat the
    /// reward.
    /// </summary>
    private Action adSuccess;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", 0);

        // An incomplete view brings back the replay button and fetches again; "available" reveals
        // the skip button only in NORMAL mode.
        HZIncentivizedAd.AdDisplayListener incentivizedListener = delegate (string adState, string adTag)
        {
            if(adState.Equals("incentivized_result_complete"))
            {
                onIncentivizedAdSuccess();
            }

            if(adState.Equals("incentivized_result_incomplete"))
            {
                UIController.instance.replayButton.gameObject.SetActive(true);
                HZIncentivizedAd.Fetch();
            }

            if(adState.Equals("available"))
            {
                if(GameController.instance.gameMode == GameMode.NORMAL)
                    UIController.instance.skipButton.gameObject.SetActive(true);
            }
        };

        HZInterstitialAd.AdDisplayListener interstitialListener = delegate (string adState, string adTag)
        {
            if (adState.Equals("hide"))
            {
            }

            if (adState.Equals("available"))
            {
            }
        };

        HZInterstitialAd.SetDisplayListener(interstitialListener);

        HZIncentivizedAd.SetDisplayListener(incentivizedListener);

        fetchIncentivizedAd();

        HZBannerShowOptions options = new HZBannerShowOptions();
        options.Position = HZBannerShowOptions.POSITION_BOTTOM;
        HZBannerAd.ShowWithOptions(options);

        reklamAralariAyarlamasi(startGameDelayTime);

        // The key defaults to 0 when never stored, so consent is reported as not given.
        if (HAS_ACCEPTED_GDPR == 0)
        {
            HeyzapAds.SetGdprConsent(false);
        }
    }

    /// <summary>
    /// Cancels any pending timer before scheduling, so repeated calls push the window out instead
    /// of stacking invokes; e.g. a call at t=10 with 40 allows interstitials from t=50.
    /// </summary>
    public void reklamAralariAyarlamasi(int delayTime)
    {
        timeCheck = false;
        CancelInvoke("timeCheckActivate");
        Invoke("timeCheckActivate", delayTime);
    }

    void timeCheckActivate()
    {
        timeCheck = true;
    }

    public void showAd()
    {
        if (canShowAd())
        {
            HZInterstitialAd.Show();
            reklamAralariAyarlamasi(ad2adDelayTime);
        }
    }

    public bool canShowAd() // interstitial
    {
        if (timeCheck && isInterstitialAdAvailable())
        {
            return true;
        }
        return false;
    }

    public void showIncentivizedAd()
    {
        if (HZIncentivizedAd.IsAvailable())
        {
            HZIncentivizedAd.Show();
        }
    }

    public void fetchIncentivizedAd()
    {
        if (!HZIncentivizedAd.IsAvailable())
        {
            HZIncentivizedAd.Fetch();
        }
    }

    public bool isIncentivizedAvailable()
    {
        return HZIncentivizedAd.IsAvailable();
    }

    public bool isInterstitialAdAvailable()
    {
        return HZInterstitialAd.IsAvailable();
    }

    public void onIncentivizedAdSuccess()
    {
        reklamAralariAyarlamasi(ad2adDelayTime);
        if (adSuccess != null)
        {
            adSuccess();
            adSuccess = null;
        }
        // Refetch so the next rewarded ad is ready.
        HZIncentivizedAd.Fetch();
    }

    public void ShowIncentivizedAdForSkipLevel()
    {
        // With no ad ready it only starts a fetch, and the player must tap again.
        if (!isIncentivizedAvailable())
        {
            fetchIncentivizedAd();
            return;
        }
        // Hiding both buttons keeps a second ad from being started while this one plays.
        UIController.instance.replayButton.gameObject.SetActive(false);
        UIController.instance.skipButton.gameObject.SetActive(false);
        adSuccess = () =>
        {
            UIController.instance.levelSkippedByAd();
        };
        showIncentivizedAd();
    }
}
