/// <summary>
/// HUD visibility states None, Hide and Show; None is the zero default.
/// </summary>
public enum HUDState
{
    None,
    Hide,
    Show
}
