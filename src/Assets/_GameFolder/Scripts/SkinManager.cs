/*
 * Holds the skin definitions and grid cells and stores the unlocked ids and the selected id in
 * PlayerPrefs. Selection and unlocking from the cells are routed through here. Start builds each
 * cell from its definition and its stored state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// unlockValue is read against unlockType: a level, a completed puzzle id or a day count.
/// </summary>
[System.Serializable]
public class SkinDefinition
{
    public UnlockType unlockType;
    public int unlockValue;
    public string descriptionText;
    public Sprite sprite;
}

class SkinManager : MonoBehaviour
{
    public Image karakterMaskGridImage;
    public GameObject skinPanel;

    /// <summary>
    /// Unlocked ids are stored as "_id_" tokens, and the default "_0_" keeps skin 0 unlocked. After
    /// unlocking 3 and 5 the value is "_0__3__5_". Matching "_3_" this way cannot hit 13.
    /// </summary>
    public string COMPLETED_SKIN_IDS
    {
        get
        {
            return PlayerPrefs.GetString("COMPLETED_SKIN_IDS", "_0_");
        }
        set
        {
            PlayerPrefs.SetString("COMPLETED_SKIN_IDS", value);
        }
    }

    public int LAST_SELECTED_SKIN_ID
    {
        get
        {
            return PlayerPrefs.GetInt("LAST_SELECTED_SKIN_ID", 0);
        }
        set
        {
            PlayerPrefs.SetInt("LAST_SELECTED_SKIN_ID", value);
        }
    }

    public List<SkinDefinition> skinDefinitionList;
    public List<SkinGridItem> skinGridItemList;

    public Text skinsText;
    public GameObject skinUnlem;

    public static SkinManager instance;

    void Awake()
    {


        instance = this;
    }

    /// <summary>
    /// Cell i gets definition i, so skinDefinitionList must be at least as long as
    /// skinGridItemList.
    /// </summary>
    void Start()
    {
        for (int i = 0; i < skinGridItemList.Count; i++)
        {
            skinGridItemList[i].init(i, getLockStateBySkinId(i), skinDefinitionList[i]);
        }

    }

    /// <summary>
    /// The selected id wins over the unlocked list, so the selected skin starts ACTIVE.
    /// </summary>
    LockState getLockStateBySkinId(int skinId)
    {
        if(LAST_SELECTED_SKIN_ID==skinId)
        {
            return LockState.ACTIVE;
        }else if(COMPLETED_SKIN_IDS.Contains("_"+skinId+"_"))
        {
            return LockState.UNLOCKED;
        }else
        {
            return LockState.LOCKED;
        }
    }

    public void useClicked(int skinId)
    {
        select(skinGridItemList[skinId]);
    }
    /// <summary>
    /// The id must be saved before activate, because activate leads to updatePlayerColor, which
    /// reads LAST_SELECTED_SKIN_ID.
    /// </summary>
    public void select (SkinGridItem skinGridItem)
    {
        skinGridItemList[LAST_SELECTED_SKIN_ID].deActivate();

        LAST_SELECTED_SKIN_ID = skinGridItem.getId();
        skinGridItem.activate();
    }

    /// <summary>
    /// Records the id, repaints the cell and shows the unlock popup. It also changes the skins
    /// label and shows the notice marker.
    /// </summary>
    public void unlock(SkinGridItem skinGridItem)
    {
        COMPLETED_SKIN_IDS += "_"+ skinGridItem.getId()+"_";

        skinGridItem.unlock();

        UIController.instance.showPopupForSkin(skinGridItem.getSkinDefinition().sprite, skinGridItem.getId());

        skinsText.text = "   skins";
        skinUnlem.SetActive(true);
    }

    public void checkForUnlock()
    {
        foreach(SkinGridItem skinGridItem in skinGridItemList)
        {
            skinGridItem.checkForUnlock(false, false);
        }
    }

    /// <summary>
    /// Opening the panel clears the unlock notice and tints the skin 0 preview with the current
    /// level's basic color.
    /// </summary>
    public void skinButtonClicked()
    {
        skinsText.text = "+skins";
        skinUnlem.SetActive(false);

        skinGridItemList[0].skinImageContainer.color = GameController.instance.myPlayerController.getBasicCharColor();

        UIController.instance.skinUnlockedPanel.SetActive(false);
        skinPanel.SetActive(true);
    }

    public void skinHideClicked()
    {
        skinPanel.SetActive(false);
    }
}
