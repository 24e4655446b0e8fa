using GameAnalyticsSDK;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

[Serializable]
public class AdData
{
    public int id;
    public string url;
    public string banner;
    public string yayinDurum;
    public string icon;
    public string oyunadi;
    public string yazi;
}

public class CrossManager : MonoBehaviour
{
    public PlayerController playerController;
    Sprite sprite;
    public Image image;
    public GameObject parent;

    public RawImage miniIcon;
    public Text iconText;
    public GameObject iconParentForDisable;

    [NonSerialized]
    public bool inView;
    public static CrossManager instance;

    string url;
    Texture2D adImage;

    [NonSerialized]
    public bool isShown;

    void Awake()
    {
        instance = this;
        inView = false;
        isShown = false;
    }

    IEnumerator Start()
    {
        string platform = "ios";

#if UNITY_ANDROID
        platform = "android";
#endif

        WWW www = new WWW(Uri.EscapeUriString("http://crossads.example/?game=142&platform=" + platform));
        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            AdData adData;

            try
            {
                adData = JsonUtility.FromJson<AdData>(www.text);
            }
            catch (Exception)
            {
                yield break;
            }

            if (string.IsNullOrEmpty(adData.yayinDurum) || adData.yayinDurum.ToLower() == "false")
            {
                isShown = true;
                yield break;
            }

            if (!string.IsNullOrEmpty(adData.banner))
            {
                WWW picture = new WWW(Uri.EscapeUriString("http://crossads.example/upload/reklamlar/" + adData.banner));
                yield return picture;
                if (string.IsNullOrEmpty(picture.error) && picture.texture != null)
                {
                    adImage = picture.texture;
                }
            }
            else
            {
                isShown = true;
            }

            if (!string.IsNullOrEmpty(adData.url))
            {
                url = adData.url;
                if (!playerController.isPlayerEverMoved)
                {
                    ShowAd(adImage, url);
                }
            }
            else
            {
                isShown = true;
            }

            if (!string.IsNullOrEmpty(adData.icon))
            {
                WWW picture = new WWW(Uri.EscapeUriString("http://crossads.example/upload/reklamlar/" + adData.icon));
                yield return picture;
                if (string.IsNullOrEmpty(picture.error) && picture.texture != null)
                {
                    miniIcon.texture = picture.texture;
                    miniIcon.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        GameAnalytics.NewDesignEvent("MyMetaData:SmallCrossClicked", 1);
                        Application.OpenURL(url);

                    });
                    iconText.text = "play " + adData.yazi;                  
                    miniIcon.gameObject.SetActive(true);
                    iconParentForDisable.SetActive(true);
                    iconText.gameObject.SetActive(true);

                }
            }
            else
            {
                isShown = true;
                yield break;
            }
        }
        else
        {
            isShown = true;
        }
    }

    public void ShowAd()
    {
        ShowAd(adImage, url);
    }

    public void ShowAd(Texture2D picture, string url)
    {
        if (picture == null) return;
        isShown = true;
        sprite = Sprite.Create(picture, new Rect(0, 0, picture.width, picture.height), new Vector2(0.5f, 0.5f));
        image.sprite = sprite;
        inView = true;

        image.GetComponent<Button>().onClick.AddListener(() =>
        {            
            inView = false;
            parent.SetActive(false);
            GameAnalytics.NewDesignEvent("MyMetaData:BigCrossClicked", 1);
            Application.OpenURL(url);

        });
        parent.SetActive(true);

        float width = image.sprite.rect.width;
        float height = image.sprite.rect.height;
        double proportion = width / height;


        float parentWidth = image.GetComponent<RectTransform>().rect.width;
        float parentheight = image.GetComponent<RectTransform>().rect.height;
        double toBe = parentheight * proportion;
        if (toBe <= parentWidth)
        {
            ResizeRect((float)toBe, parentheight);
        }
        else
        {
            double toBeHeight = parentWidth / proportion;
            ResizeRect(parentWidth, (float)toBeHeight);
        }
    }

    private void ResizeRect(float width, float height)
    {
        this.image.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
    }

    public void CloseAd()
    {
        inView = false;
        parent.SetActive(false);
    }
}
