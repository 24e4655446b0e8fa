/*
 * Moves the player piece in swipe-driven slides and keeps its color, trail and background in step
 * with the current level and the selected skin. Each frame, Update turns mouse drags past a
 * screen-fraction threshold into directions and queues them. One queued direction at a time is
 * turned into a target by LevelManager and tweened with DOTween, and the tween's completion
 * callback reopens the queue. updatePlayerColor and getBasicCharColor pick from the same ten-color
 * palette by level index. Outside the debug keys, the position is reported to LevelManager and
 * clamped to GameController's bounds every in-game frame.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// Set to true the first time a queued move starts; only Awake sets it back to false.
    /// </summary>
    [HideInInspector]
    public bool isPlayerEverMoved;

    public Color playerColor;

    /// <summary>
    /// Destination most recently returned by LevelManager for a dequeued direction; the move tween
    /// runs toward it.
    /// </summary>
    public Vector3 targetPos;
    //BasicMovementDatas
    public TrailRenderer trailRenderer;
    public GameObject bgPlane;
    public List<Material> bgMaterialList;

    //Skin system datas
    public List<GameObject> skinGameobjectList;
    public List<Color> skinMainColorList;
    public List<Color> skinTellerImageColorList;

    public Color tellerImageColor;

    /// <summary>
    /// Palette indexed by level modulo 10. updatePlayerColor and getBasicCharColor must list these
    /// in the same order, or the basic skin and its grid preview would show different colors.
    /// </summary>
    Color c1 = new Color(56f / 255f, 68f / 255f, 68f / 255f, 1f);
    Color c2 = new Color(253f / 255f, 40f / 255f, 122f / 255f, 1f);
    Color c3 = new Color(254f / 255f, 168f / 255f, 4f / 255f, 1f);
    Color c4 = new Color(48f / 255f, 210f / 255f, 1f, 1f);
    Color c5 = new Color(1, 31f / 255f, 0, 1f);
    Color c6 = new Color(132f / 255f, 165f / 255f, 74f / 255f, 1f);
    Color c7 = new Color(222f / 255f, 105f / 255f, 0, 1f);
    Color c8 = new Color(74f / 255f, 166f / 255f, 239 / 255f, 1f);
    Color c9 = new Color(181f / 255f, 28f / 255f, 164f / 255f, 1f);
    Color c10 = new Color(211f / 255f, 238f / 255f, 30f / 255f, 1f);

    /// <summary>
    /// Gate that allows only one move tween at a time. A starting move clears it, and the tween's
    /// OnComplete sets it again; it is set at once when the target equals the current position.
    /// </summary>
    bool canPlayNextDirectionMove = true;
    /// <summary>
    /// Last direction recognized from dragging. A repeat of it is ignored, and releasing the button
    /// does not clear it; only resetMovementDatas does.
    /// </summary>
    Direction previousDirection = Direction.NONE;

    /// <summary>
    /// First-in, first-out queue of swiped directions; element 0 is played next.
    /// </summary>
    public List<Direction> directionListToBePlay = new List<Direction>();
    int remainingVibCount;
    /// <summary>
    /// Screen point that drag distance is measured from. It moves forward each time a direction is
    /// recognized, so one long drag can produce several directions.
    /// </summary>
    Vector3 previousPos;
    bool isPressed;

    void Awake()
    {
        isPlayerEverMoved = false;
    }

    void Start()
    {
        updatePlayerColor();
    }

    /// <summary>
    /// Reports the starting cell to LevelManager, then drops any swipes queued before play began.
    /// </summary>
    public void startGameClicked()
    {
        LevelManager.instance.checkPlayerMovement(transform.position);
        resetMovementDatas();
    }

    /// <summary>
    /// Hides every skin object, then shows only the chosen one. skinId must be a valid index into
    /// skinGameobjectList. The player and map are then recolored for the new skin.
    /// </summary>
    public void activateSkin(int skinId)
    {
        foreach (var item in skinGameobjectList)
        {
            item.SetActive(false);
        }

        skinGameobjectList[skinId].SetActive(true);
        updatePlayerColor();
        LevelManager.instance.updateMapColors();

        if(skinId>0)
        {
            UIController.instance.levelTellerImageContainer.enabled = false;
        }else
        {
            UIController.instance.levelTellerImageContainer.enabled = false;
        }
    }

    /// <summary>
    /// Index example: normal mode at LEVEL 13 gives 13 % 10 = 3, which picks c4. In IMPUZZLEBLE
    /// mode a lastPlayedImpuzzleLevel of 1 gives index 0, and a value of 0 gives -1, which is
    /// clamped to 0. The background material uses the same index modulo bgMaterialList.Count.
    /// </summary>
    public void updatePlayerColor()
    {
        List<Color> colorList = new List<Color>();
        colorList.Add(c1);
        colorList.Add(c2);
        colorList.Add(c3);
        colorList.Add(c4);
        colorList.Add(c5);
        colorList.Add(c6);
        colorList.Add(c7);
        colorList.Add(c8);
        colorList.Add(c9);
        colorList.Add(c10);

        int index = LevelManager.instance.LEVEL;
        if (GameController.instance.gameMode == GameMode.IMPUZZLEBLE)
        {
            index = GameController.instance.lastPlayedImpuzzleLevel - 1;
            if(index<0)
            {
                index = 0;
            }
        }

        Color c = colorList[index % colorList.Count];

        // Skin 0 is tinted by the level palette. Any other skin takes fixed colors from
        // skinMainColorList and skinTellerImageColorList, indexed by skin id, and only the
        // background still follows the level.
        if (SkinManager.instance.LAST_SELECTED_SKIN_ID == 0)
        {
            skinGameobjectList[0].GetComponent<MeshRenderer>().material.color = c;
            playerColor = c;
            bgPlane.GetComponent<MeshRenderer>().material = bgMaterialList[index % bgMaterialList.Count];
            trailRenderer.startColor = playerColor;
            tellerImageColor = playerColor;
        }
        else
        {
            c = skinMainColorList[SkinManager.instance.LAST_SELECTED_SKIN_ID];
            playerColor = c;
            bgPlane.GetComponent<MeshRenderer>().material = bgMaterialList[index % bgMaterialList.Count];
            trailRenderer.startColor = playerColor;
            tellerImageColor = skinTellerImageColorList[SkinManager.instance.LAST_SELECTED_SKIN_ID];
        }
        // Recoloring also discards pending swipes, so none carry over into the new state.
        resetMovementDatas();
    }

    /// <summary>
    /// Hides the trail and bounces the piece. SetLoops(4) makes OnStepComplete fire four times, and
    /// the counter goes 3→2,1,0,-1. So it vibrates on the first three loops and not on the fourth.
    /// OnComplete puts y back at 0.5.
    /// </summary>
    public void animateLevelCompleted()
    {
        SoundManager.instance.playSuccessSound();
        trailRenderer.gameObject.SetActive(false);

        remainingVibCount = 3;

        transform.DOMoveY(0.8f, .33f).SetLoops(4).OnStepComplete(()=>
        {
            remainingVibCount--;

            if(remainingVibCount>=0)
            {
                VibrationManager.instance.doVibrate();
            }

        }
         ).OnComplete(() =>
         {
             transform.position = new Vector3(transform.position.x, 0.5f, transform.position.z);
         });
    }

    /// <summary>
    /// Uses the same index rule as updatePlayerColor but only returns the color; SkinManager uses
    /// it to tint the skin 0 preview.
    /// </summary>
    public Color getBasicCharColor()
    {
        List<Color> colorList = new List<Color>();
        colorList.Add(c1);
        colorList.Add(c2);
        colorList.Add(c3);
        colorList.Add(c4);
        colorList.Add(c5);
        colorList.Add(c6);
        colorList.Add(c7);
        colorList.Add(c8);
        colorList.Add(c9);
        colorList.Add(c10);

        int index = LevelManager.instance.LEVEL;
        if (GameController.instance.gameMode == GameMode.IMPUZZLEBLE)
        {
            index = GameController.instance.lastPlayedImpuzzleLevel - 1;
            if (index < 0)
            {
                index = 0;
            }
        }

        return colorList[index % colorList.Count];
    }

    /// <summary>
    /// The keyboard shortcuts run before the state checks, so they act in any game state. Q deletes
    /// all PlayerPrefs, and N completes the level. W adds five to LEVEL (normal mode) or to
    /// LAST_COMPLETED_LEVEL_ID, then completes. E sets LEVEL to 499 and completes, and S saves a
    /// screenshot named after Time.time.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Q))
        {
            PlayerPrefs.DeleteAll();
        }
        if (Input.GetKeyDown(KeyCode.N))
        {
            GameController.instance.levelCompleted();
        }
        if (Input.GetKeyDown(KeyCode.W))
        {
            if(GameController.instance.gameMode==GameMode.NORMAL)
                LevelManager.instance.LEVEL += 5;
            else
                ImpuzzlebleManager.instance.LAST_COMPLETED_LEVEL_ID+= 5;

            GameController.instance.levelCompleted();
        }
        if (Input.GetKeyDown(KeyCode.E))
        {
           
            LevelManager.instance.LEVEL = 499;
            GameController.instance.levelCompleted();
        }
        if (Input.GetKeyDown(KeyCode.S))
        {
            ScreenCapture.CaptureScreenshot("SS_"+Time.time);
        }

        // Outside IN_GAME these returns also skip position reporting and clamping below.
        if (GameController.instance.gameState != GameStates.IN_GAME)
        {
            return;
        }

        // While the skin panel is open, swipes are ignored.
        if(SkinManager.instance.skinPanel.activeInHierarchy)
        {
            return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            isPressed = true;
            previousPos = Input.mousePosition;
            UIController.instance.checkForTutorialCompleteness();

            // A press in the top tenth of the screen leaves the settings open; a press anywhere
            // lower closes them.
            if (SettingsManager.instance.settingsOn && previousPos.y <= Screen.height * 0.9f)
            {
                SettingsManager.instance.hideIfActive();
            }

            if (GameController.instance.gameState == GameStates.IN_INTRO_POINTER_ANIMATION)
            {
                return;
            }
        }

        if (Input.GetMouseButton(0) && isPressed)
        {
            Vector3 currentPos = Input.mousePosition;

            float dirX = (currentPos - previousPos).x;
            float dirY = (currentPos - previousPos).y;

            Direction currentDirection = Direction.NONE;

            // The thresholds use integer division: on a 1080×1920 screen a drag needs 72 px
            // horizontally or 96 px vertically. Horizontal is tested first, so a diagonal drag
            // past both thresholds becomes LEFT or RIGHT.
            if (dirX >= Screen.width / 15)
            {
                previousPos = currentPos;
                currentDirection = Direction.RIGHT;
            }
            else if (dirX <= -Screen.width / 15)
            {
                previousPos = currentPos;
                currentDirection = Direction.LEFT;
            }
            else if (dirY >= Screen.height / 20)
            {
                previousPos = currentPos;
                currentDirection = Direction.UP;
            }
            else if (dirY <= -Screen.height / 20)
            {
                previousPos = currentPos;
                currentDirection = Direction.DOWN;
            }
           
            // A direction is queued only if it differs from previousDirection and from the last
            // queued entry. Dragging right, then up, then right again queues all three.
            if (currentDirection != Direction.NONE && previousDirection != currentDirection)
            {
                previousDirection = currentDirection;
                if (directionListToBePlay.Count > 0)
                {
                    if (directionListToBePlay[directionListToBePlay.Count - 1] != currentDirection)
                    {
                        directionListToBePlay.Add(currentDirection);
                    }
                }
                else
                {
                    directionListToBePlay.Add(currentDirection);
                }
            }
        }
        if (Input.GetMouseButtonUp(0))
        {
            isPressed = false;
        }

        // Plays at most one queued direction per frame, and only when no move tween is running.
        if (canPlayNextDirectionMove && directionListToBePlay.Count > 0)
        {
            isPlayerEverMoved = true;
            canPlayNextDirectionMove = false;

            float durationAmount = 0.25f;

            Direction dir =directionListToBePlay[0];
            directionListToBePlay.RemoveAt(0);

            // LevelManager supplies the farthest reachable position in that direction.
            targetPos = LevelManager.instance.getPlayerMaxPositionToReach(transform.position, dir);

            float dist = Vector3.Distance(transform.position, targetPos);

            Debug.Log("Distance : " + dist);

            // A move of 1 unit takes 0.25 s, and a move of 4 units takes 0.3 s, so long slides
            // travel faster per unit.
            if(dist>=2.5f)
            {
                durationAmount = 0.3f;
            }

            if (transform.position != targetPos)
            {
                SoundManager.instance.playMovementSound();
                transform.DOMove(targetPos, durationAmount).OnComplete(() =>
                {
                    // The unpainted-cell check can end the level, which is why vibration is gated
                    // on the state still being IN_GAME. The gate is reopened last.
                    LevelManager.instance.controlForUnPaintedCells();

                    if (GameController.instance.gameState == GameStates.IN_GAME)
                    {
                        VibrationManager.instance.doVibrate();
                    }

                    canPlayNextDirectionMove = true;
                });
            }
            else
            {
                // When no movement is possible the gate reopens at once, so the next queued
                // direction plays on the next frame.
                canPlayNextDirectionMove = true;
            }


        }

        // Runs every in-game frame, including mid-tween, so LevelManager sees each intermediate
        // position.
        LevelManager.instance.checkPlayerMovement(transform.position);


        // Clamps x and z to GameController's bounds after any movement.
        if (transform.position.x < GameController.instance.minX)
        {
            transform.position = new Vector3(GameController.instance.minX, transform.position.y, transform.position.z);
        }

        if (transform.position.x > GameController.instance.maxX)
        {
            transform.position = new Vector3(GameController.instance.maxX, transform.position.y, transform.position.z);
        }

        if (transform.position.z < GameController.instance.minZ)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, GameController.instance.minZ);
        }

        if (transform.position.z > GameController.instance.maxZ)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, GameController.instance.maxZ);
        }
    }

    /// <summary>
    /// Kills tweens on this transform without completing them, so their OnComplete callbacks do not
    /// run.
    /// </summary>
    public void stopPlayer()
    {
        transform.DOKill();
    }

    /// <summary>
    /// Clears the recognized direction and the swipe queue together so no stale swipe survives.
    /// </summary>
    void resetMovementDatas()
    {
        previousDirection = Direction.NONE;
        directionListToBePlay.Clear();
    }
}
