/// <summary>
/// Gamepad navigation of the UI: CurrLinkList is the list of linked buttons the gamepad moves
/// through now, -1 when none. While list 8 is open its buttons take the gamepad artefact keys.
/// </summary>
public static class GamepadAddon
{
    public static int CurrLinkList = -1;
}
