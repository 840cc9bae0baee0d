/// <summary>
/// Sound effect keys passed to MakeSound; None is the zero default.
/// </summary>
public enum SoundType
{
    None,
    AccessDenied,
    AccessGranted,
    WormLaunch,
    UIClick,
    GameLaunch,
    Loading,
    BounceClick,
    BadSound,
    BadBeap,
    EnergyCut,
    DoneLevel,
    Win,
    Lose
}
