/*
 * Drives the HUD around the game's turns. It shows the swipe hint on the first level, and on a
 * completed level it hides skip and replay, then moves on after 1.5 s through playNextLevel.
 * playNextLevel also checks skin unlocks, the rate-us prompt, the cross-promotion ad and, at level
 * 100, the impuzzle suggestion. The skin popup remembers the unlocked id until its use button is
 * pressed, and closing the impuzzle panel lets the current mode choose between the exit and skip
 * buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIController : MonoBehaviour
{
    public Image levelTellerImageContainer;
    public Button skipButton;
    public Button replayButton;
    public GameObject exitPuzzleButton;
    public GameObject swipeHint;

    public GameObject skinUnlockedPanel;
    public Image skinUnlockedImage;

    public static UIController instance;

    int unlockedSkinId;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        swipeHint.SetActive(LevelManager.instance.LEVEL == 0);
        SettingsManager.instance.tryToShowTutorial();
    }

    public void checkForTutorialCompleteness()
    {
        swipeHint.SetActive(false);
    }

    public void levelCompleted()
    {
        skipButton.gameObject.SetActive(false);
        replayButton.gameObject.SetActive(false);
        // Called by name, so renaming playNextLevel breaks the delayed call without a compile
        // error.
        Invoke("playNextLevel", 1.5f);
    }

    public void levelSkippedByAd()
    {
        // A level skipped by an ad moves on at once, with no delay.
        playNextLevel();
    }

    void playNextLevel()
    {
        GameController.instance.playNextLevel();
        replayButton.gameObject.SetActive(true);

        SkinManager.instance.checkForUnlock();
        RateUs.instance.showRateUs();

        if (!CrossManager.instance.isShown)
        {
            CrossManager.instance.ShowAd();
        }
        // Only on the level that reaches exactly 100.
        if (LevelManager.instance.LEVEL == 100)
        {
            ImpuzzlebleManager.instance.showSuggestorPanel();
        }
    }

    public void showPopupForSkin(Sprite sprite, int skinId)
    {
        unlockedSkinId = skinId;
        skinUnlockedImage.sprite = sprite;
        skinUnlockedPanel.SetActive(true);
    }

    public void useSkinClicked()
    {
        skinUnlockedPanel.SetActive(false);
        SkinManager.instance.useClicked(unlockedSkinId);
    }

    public void impuzzlePanelClosed()
    {
        exitPuzzleButton.SetActive(GameController.instance.gameMode == GameMode.IMPUZZLEBLE);
        skipButton.gameObject.SetActive(GameController.instance.gameMode == GameMode.NORMAL && AdManager.instance.isIncentivizedAvailable());
    }
}
