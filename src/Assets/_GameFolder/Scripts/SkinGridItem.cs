/*
 * One cell of the skin grid. It holds its id, lock state and definition, colors its background by
 * state, and asks SkinManager to unlock it when its condition is met. Selection goes through
 * SkinManager.select, which deactivates the previous cell before activating this one. Entering
 * ACTIVE also applies the skin to the player.
 */
using UnityEngine;
using UnityEngine.UI;

class SkinGridItem : MonoBehaviour
{
    int id;
    LockState lockState;
    SkinDefinition skinDefinition;

    public Image skinImageContainer;
    public Text descriptionText;
    public Image bgImage;

    public Color lockBgColor;
    public Color unLockedBgColor;
    public Color activeBgColor;

    public PlayerController playerController;

    /// <summary>
    /// At init, checkForUnlock(true, true) tests only retention-day skins; level-based unlocks wait
    /// for SkinManager.checkForUnlock.
    /// </summary>
    public void init(int id, LockState lockState, SkinDefinition skinDefinition )
    {
        this.id = id;
        this.lockState = lockState;
        this.skinDefinition = skinDefinition;

        skinImageContainer.sprite = skinDefinition.sprite;
        descriptionText.text = skinDefinition.descriptionText;

        checkForUnlock(true, true);
        arrangeAccordingToState();
    }

    public int getId()
    {
        return id;
    }

    public SkinDefinition getSkinDefinition()
    {
        return skinDefinition;
    }
    /// <summary>
    /// The ACTIVE branch calls activateSkin every time it runs, so init, activate and deActivate on
    /// an active cell all reapply the skin and recolor the player.
    /// </summary>
    void arrangeAccordingToState()
    {
        if(lockState== LockState.LOCKED)
        {
            bgImage.color = lockBgColor;
        }else if(lockState== LockState.UNLOCKED)
        {
            bgImage.color = unLockedBgColor;
        }else if(lockState == LockState.ACTIVE)
        {
            bgImage.color = activeBgColor;

            GameController.instance.myPlayerController.activateSkin(id);
        }
    }

    /// <summary>
    /// Only UNLOCKED cells respond; clicks on locked or already-active cells do nothing.
    /// </summary>
    public void clicked()
    {
        if(lockState == LockState.UNLOCKED)
        {
            SkinManager.instance.select(this);
        }

    }

    /// <summary>
    /// Only LOCKED cells are tested. Example: a STANDART skin with unlockValue 10 unlocks once
    /// LEVEL reaches 10. A RETENTION_DAY skin with value 3 unlocks three days after first open.
    /// SkinManager passes (false, false), which skips retention-day skins.
    /// </summary>
    public void checkForUnlock(bool checkForRetentionDay=true, bool onlyCheckForRetentionDay = false)
    {
        if (lockState == LockState.LOCKED)
        {
            if (skinDefinition.unlockType == UnlockType.STANDART && !onlyCheckForRetentionDay)
            {
                if (LevelManager.instance.LEVEL >= skinDefinition.unlockValue)
                {
                    SkinManager.instance.unlock(this);
                }
            }else if (skinDefinition.unlockType == UnlockType.IMPUZZLEBLE && !onlyCheckForRetentionDay)
            {
                if (ImpuzzlebleManager.instance.LAST_COMPLETED_LEVEL_ID >= skinDefinition.unlockValue)
                {
                    SkinManager.instance.unlock(this);
                }
            }
            else if (skinDefinition.unlockType == UnlockType.RETENTION_DAY && checkForRetentionDay)
            {
                if (RetentionManager.instance.getPassedDayCount() >= skinDefinition.unlockValue)
                {
                    SkinManager.instance.unlock(this);
                }
            }
        }
    }

    /// <summary>
    /// Only ACTIVE becomes UNLOCKED; any other state is just repainted.
    /// </summary>
    public void deActivate()
    {
        if(lockState== LockState.ACTIVE)
        {
            lockState = LockState.UNLOCKED;
        }

        arrangeAccordingToState();
    }

    public void activate()
    {
        lockState = LockState.ACTIVE;
        arrangeAccordingToState();
    }

    public void unlock()
    {
        lockState = LockState.UNLOCKED;
        arrangeAccordingToState();
    }
}
