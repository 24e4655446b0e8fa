/*
 * Holds the game state and mode and routes level flow between normal levels built by
 * LevelManager.buildLevel and Impuzzleble levels built by buildImpuzzlebleLevel. Each start path
 * builds the level, calls startGameClicked on the player, then sets IN_GAME. Completion sets
 * MAIN_MENU and notifies UIController. In Impuzzleble mode lastPlayedImpuzzleLevel tracks the
 * puzzle in play, and playNextLevel records progress through ImpuzzlebleManager before choosing
 * the next puzzle or returning to normal play.
 */
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GameController : MonoBehaviour
{

    public GameStates gameState;
    public PlayerController myPlayerController;
    public float minX;
    public float maxX;
    public float minZ;
    public float maxZ;

    public ParticleSystem confettiParticleSystem;

    [HideInInspector]
    public bool isFirstTime;

    public static GameController instance;

    [HideInInspector]
    public GameMode gameMode;

    [HideInInspector]
    public int lastPlayedImpuzzleLevel = 1;

    void Awake()
    {
        instance = this;
        isFirstTime = true;
    }

    // Use this for initialization
    void Start()
    {
        Application.targetFrameRate = 60;
        GameAnalytics.Initialize();
        gameMode = GameMode.NORMAL;
        gameState = GameStates.IN_GAME;
    }

    public void levelCompleted()
    {
        myPlayerController.animateLevelCompleted();
        // Confetti starts half a second after the completion animation.
        Invoke("playConfetti", 0.5f);
        gameState = GameStates.MAIN_MENU;
        UIController.instance.levelCompleted();
    }

    void playConfetti()
    {
        // Only x follows the camera; y and z keep the system's own placement.
        confettiParticleSystem.gameObject.transform.position = new Vector3(Camera.main.transform.position.x, confettiParticleSystem.gameObject.transform.position.y, confettiParticleSystem.gameObject.transform.position.z);
        confettiParticleSystem.Play();
    }

    public void restartLevel()
    {
        if(gameMode == GameMode.NORMAL)
        {
            LevelManager.instance.buildLevel(true, false);
            myPlayerController.startGameClicked();
            gameState = GameStates.IN_GAME;
        }
        else if(gameMode == GameMode.IMPUZZLEBLE)
        {
            // Replays the same puzzle with ads not allowed.
            playImpuzzlebleLevel(lastPlayedImpuzzleLevel, false);
        }

    }

    public void playNextLevel()
    {
        if(gameMode == GameMode.NORMAL)
        {
            LevelManager.instance.buildLevel(false, true);
            myPlayerController.startGameClicked();
            gameState = GameStates.IN_GAME;
        }
        else if(gameMode == GameMode.IMPUZZLEBLE)
        {
            //update last completed level
            ImpuzzlebleManager.instance.setLastCompletedLevelId(lastPlayedImpuzzleLevel);
            //check if completed all of them
            if (ImpuzzlebleManager.instance.areAllLevelsCompleted(lastPlayedImpuzzleLevel + 1))
            {
                // Past the last puzzle the game returns to NORMAL mode; e.g. with 12 puzzles,
                // finishing 12 checks 13 > 12 and rebuilds a normal level with the same flags as
                // restartLevel.
                gameMode = GameMode.NORMAL;
                LevelManager.instance.buildLevel(true, false);
                myPlayerController.startGameClicked();
                gameState = GameStates.IN_GAME;
            }
            else
            {
                // if not play next level
                playImpuzzlebleLevel(lastPlayedImpuzzleLevel + 1, true);
            }


        }
    }

    public void playImpuzzlebleLevel(int level, bool canShowAd)
    {
        // Stored before building so restartLevel and playNextLevel know which puzzle is in play.
        lastPlayedImpuzzleLevel = level;
        gameMode = GameMode.IMPUZZLEBLE;
        LevelManager.instance.buildImpuzzlebleLevel(lastPlayedImpuzzleLevel, canShowAd);
        myPlayerController.startGameClicked();
        gameState = GameStates.IN_GAME;
    }

    public void exitImpuzzlebleLevel()
    {
        // Mode is switched first so restartLevel takes the NORMAL branch instead of replaying the
        // puzzle.
        gameMode = GameMode.NORMAL;
        restartLevel();
    }
}
