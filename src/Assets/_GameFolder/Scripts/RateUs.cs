/*
 * Counts app launches in PlayerPrefs and shows the rating popup at most once per session. It shows
 * only at LEVEL 10 or higher while "isRate" is still 0. OnRatePopUpClose records the answer and
 * opens the store page on a positive reply.
 */
using UnityEngine;
using UnityEngine.UI;

public class RateUs : MonoBehaviour
{
    public GameObject androidPopUp;

    int openCount;
    string androidUrl = string.Empty;

    public static RateUs instance;

    bool isPopupShownInThisSession;
    void Awake()
    {
        instance = this;
        androidUrl = "https://play.google.com/store/apps/details?id=" + Application.identifier;
    }

    void Start()
    {
        openCount = PlayerPrefs.GetInt("gameOpenCount", 0);
        openCount++;

        PlayerPrefs.SetInt("gameOpenCount", openCount);
    }

    public void showRateUs()
    {
        if (isPopupShownInThisSession)
        {
            return;
        }

        if (PlayerPrefs.GetInt("isRate",0)==0 && LevelManager.instance.LEVEL>=10)
        {
            isPopupShownInThisSession = true;
            androidPopUp.SetActive(true);
        }
    }

    public void OnRatePopUpClose(int result)
    {
        androidPopUp.SetActive(false);

        // A result of -1 stores -1 and 1 stores 1, so the popup never returns. A result of 0
        // leaves "isRate" at 0, so it can show again next session.
        if (result == -1)
        {
            PlayerPrefs.SetInt("isRate", -1);
        }
        else if (result == 0)
        {

        }
        else if (result == 1)
        {
            PlayerPrefs.SetInt("isRate", 1);

            if (!string.IsNullOrEmpty(androidUrl))
                Application.OpenURL(androidUrl);
        }
    }
}
