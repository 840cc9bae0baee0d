/// <summary>
/// Scene identifiers Splash, Map, HUD and Preloader, numbered zero to three.
/// </summary>
public enum Scenes
{
    Splash,
    Map,
    HUD,
    Preloader
}
