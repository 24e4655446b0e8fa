/// <summary>
/// Shared named values: roll directions, play mode, game phase, skin lock state and unlock rule,
/// and an impuzzle level's state.
/// </summary>
public enum Direction
{
    NONE,
    UP,
    DOWN,
    LEFT,
    RIGHT
}

public enum GameMode
{
    NORMAL,
    IMPUZZLEBLE
}

public enum GameStates
{
    MAIN_MENU,
    IN_GAME,
    IN_INTRO_POINTER_ANIMATION
}

public enum LockState
{
    LOCKED,
    UNLOCKED,
    ACTIVE
}

public enum UnlockType
{
    STANDART,
    IMPUZZLEBLE,
    RETENTION_DAY
}

public enum ImpuzzlebleState
{
    COMPLETED,
    CURRENT,
    NOTNOW
}
