/*
 * One cell of the Impuzzleble level picker. init sets the id, label and state, and arrangeState
 * resets every visual before enabling the one matching the state. setComingSoon turns the cell
 * into a placeholder with id -1, which clicks ignore. A click on a COMPLETED or CURRENT cell sends
 * an analytics event and starts that level, while any other cell opens the not-now warning.
 */
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.UI;

public class ImpuzzlebleGridItem : MonoBehaviour
{
    [HideInInspector]
    public int id;
    public ImpuzzlebleState impuzzlebleState;
    public Text idText;
    public Image completedImage;
    public Image currentImage;
    public Image notNowBg;
    public GameObject comingSoonPanel;

    

    public void init(int id, ImpuzzlebleState impuzzlebleState)
    {
        this.id = id;
        // Concatenation turns the int into its text.
        idText.text = string.Empty + id;
        this.impuzzlebleState = impuzzlebleState;
        comingSoonPanel.gameObject.SetActive(false);
        arrangeState();
    }

    public void setComingSoon()
    {
        // -1 marks the placeholder; gridItemClicked returns early on it.
        id = -1;
        completedImage.gameObject.SetActive(false);
        currentImage.gameObject.SetActive(false);
        notNowBg.gameObject.SetActive(false);
        comingSoonPanel.gameObject.SetActive(true);
        GetComponent<Animation>().enabled = false;
        transform.localScale = Vector3.one;
    }

    public void arrangeState()
    {
        completedImage.gameObject.SetActive(false);
        currentImage.gameObject.SetActive(false);
        notNowBg.gameObject.SetActive(false);
        // Stopping the animation and restoring scale keeps a cell that was CURRENT from keeping
        // its animated look after its state changes.
        GetComponent<Animation>().enabled = false;
        transform.localScale = Vector3.one;

        if(impuzzlebleState == ImpuzzlebleState.COMPLETED)
        {
            completedImage.gameObject.SetActive(true);
        }
        else if(impuzzlebleState == ImpuzzlebleState.CURRENT)
        {
            GetComponent<Animation>().enabled = true;
            currentImage.gameObject.SetActive(true);
        }
        else if(impuzzlebleState == ImpuzzlebleState.NOTNOW)
        {
            notNowBg.gameObject.SetActive(true);
        }
    }

    public void gridItemClicked()
    {
        if(id == -1)
        {
            return;
        }

        // NOTNOW cells and any other state fall through to the warning.
        if(impuzzlebleState == ImpuzzlebleState.COMPLETED || impuzzlebleState == ImpuzzlebleState.CURRENT)
        {
            Debug.Log(" $$$ Play puzzle :" + id);
            GameAnalytics.NewDesignEvent("MyMetaData:ImpuzzleLevel" + id, 1);
            GameController.instance.playImpuzzlebleLevel(id, false);
        }
        else
        {
            ImpuzzlebleManager.instance.showNotNowWarningPanel();
        }
    }
}
