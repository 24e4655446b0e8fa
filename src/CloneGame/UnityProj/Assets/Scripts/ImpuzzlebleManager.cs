/*
 * Builds the Impuzzleble level grid and keeps progress in PlayerPrefs under
 * LAST_COMPLETED_LEVEL_ID. Start makes one cell per entry in LevelManager's list plus a trailing
 * coming-soon cell, then sizes the scroll viewport. Levels up to the stored id are COMPLETED, the
 * next is CURRENT and the rest NOTNOW; setLastCompletedLevelId reapplies this rule when progress
 * rises. GameController drives progress through setLastCompletedLevelId and areAllLevelsCompleted,
 * and grid cells call showNotNowWarningPanel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ImpuzzlebleManager : MonoBehaviour
{
    public GameObject impuzzleBlePanel;
    public Transform gridParent;
    public ImpuzzlebleGridItem impuzzlebleGridItemPrefab;
    public Image viewPort;
    public GameObject warningPanel;
    public GameObject notNowWarningPanel;
    public GameObject impuzzlebePanelSuggestorPanel;

    public static ImpuzzlebleManager instance;

    /// <summary>
    /// Holds only real level cells; the coming-soon cell is not added, so showPanel and
    /// setLastCompletedLevelId leave it alone.
    /// </summary>
    private List<ImpuzzlebleGridItem> impuzzlebleGridItemList = new List<ImpuzzlebleGridItem>();

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Ids are 1-based, so the default 0 means nothing is completed and level 1 is CURRENT.
    /// </summary>
    public int LAST_COMPLETED_LEVEL_ID
    {
        get { return PlayerPrefs.GetInt("LAST_COMPLETED_LEVEL_ID", 0); }
        set { PlayerPrefs.SetInt("LAST_COMPLETED_LEVEL_ID", value); }
    }

    // Use this for initialization
    void Start()
    {
        int count = LevelManager.instance.levelImpuzzlebleList.Count;
        Debug.Log("LAST_COMPLETED_LEVEL_ID : " + LAST_COMPLETED_LEVEL_ID);
        for (int i = 0; i < count; i++)
        {
            int id = i + 1;
            ImpuzzlebleGridItem impuzzlebleGridItem = Instantiate(impuzzlebleGridItemPrefab);
            impuzzlebleGridItem.transform.SetParent(gridParent);
            ImpuzzlebleState impuzzlebleState = ImpuzzlebleState.COMPLETED;
            // Example: stored value 3 gives ids 1 to 3 COMPLETED, 4 CURRENT, 5 and up NOTNOW.
            if (id <= LAST_COMPLETED_LEVEL_ID)
            {
                impuzzlebleState = ImpuzzlebleState.COMPLETED;
            }
            else if (id == LAST_COMPLETED_LEVEL_ID + 1)
            {
                impuzzlebleState = ImpuzzlebleState.CURRENT;
            }
            else
            {
                impuzzlebleState = ImpuzzlebleState.NOTNOW;
            }

            impuzzlebleGridItem.init(id, impuzzlebleState);
            impuzzlebleGridItem.gameObject.SetActive(true);

            impuzzlebleGridItemList.Add(impuzzlebleGridItem);
        }

        ImpuzzlebleGridItem comingSoonGridItem = Instantiate(impuzzlebleGridItemPrefab);
        comingSoonGridItem.transform.SetParent(gridParent);
        comingSoonGridItem.setComingSoon();
        comingSoonGridItem.gameObject.SetActive(true);

        // Three cells per row, not counting the coming-soon cell. Height grows by 300 per row
        // beyond four; e.g. 14 levels give 5 rows and (5-4)*300+300 = 600, while 12 levels give 4
        // rows and 0.
        int rowCount = Mathf.CeilToInt(count / 3f);
        viewPort.rectTransform.sizeDelta = new Vector2(viewPort.rectTransform.sizeDelta.x, (rowCount - 4) * 300 + (rowCount > 4 ? 300 : 0));
    }

    public void showPanel()
    {
        foreach (ImpuzzlebleGridItem impuzzlebleGridItem in impuzzlebleGridItemList)
        {
            // Refreshes every cell's visuals each time the panel opens.
            impuzzlebleGridItem.arrangeState();
        }

        impuzzleBlePanel.SetActive(true);
        // The warning shows while LevelManager.LEVEL is under 100.
        if (LevelManager.instance.LEVEL < 100)
        {
            warningPanel.SetActive(true);
        }
        else
        {
            warningPanel.SetActive(false);
        }
    }

    public void closePanel()
    {
        impuzzleBlePanel.SetActive(false);
        UIController.instance.impuzzlePanelClosed();
    }

    public void showNotNowWarningPanel()
    {
        notNowWarningPanel.SetActive(true);
    }

    public void impuzzleLevelExitClicked()
    {
        GameController.instance.exitImpuzzlebleLevel();
    }

    public void setLastCompletedLevelId(int id)
    {
        // Progress only rises; replaying an earlier level with id at or below the stored value
        // changes nothing.
        if (id > LAST_COMPLETED_LEVEL_ID)
        {
            LAST_COMPLETED_LEVEL_ID = id;
            for (int i = 0; i < impuzzlebleGridItemList.Count; i++)
            {
                ImpuzzlebleGridItem impuzzlebleGridItem = impuzzlebleGridItemList[i];
                ImpuzzlebleState impuzzlebleState = ImpuzzlebleState.COMPLETED;
                if (impuzzlebleGridItem.id <= LAST_COMPLETED_LEVEL_ID)
                {
                    impuzzlebleState = ImpuzzlebleState.COMPLETED;
                }
                else if (impuzzlebleGridItem.id == LAST_COMPLETED_LEVEL_ID + 1)
                {
                    impuzzlebleState = ImpuzzlebleState.CURRENT;
                }
                else
                {
                    impuzzlebleState = ImpuzzlebleState.NOTNOW;
                }

                // init rewrites the label and state, then calls arrangeState to redraw.
                impuzzlebleGridItem.init(impuzzlebleGridItem.id, impuzzlebleState);
            }
        }
    }

    public bool areAllLevelsCompleted(int toPlayLevel)
    {
        Debug.Log(" toPlayLevel : " + toPlayLevel);
        // toPlayLevel is the next 1-based id; with 10 levels, finishing level 10 passes 11 and
        // returns true.
        if (toPlayLevel > LevelManager.instance.levelImpuzzlebleList.Count)
        {
            return true;
        }
        return false;
    }


    public void showSuggestorPanel()
    {
        impuzzlebePanelSuggestorPanel.SetActive(true);
    }
}
