/// <summary>
/// The pump's modes, as chosen on the menu or on the pump's own buttons. None is no mode.
/// </summary>
public enum EPumpButton
{
    Visualize,
    Instruct,
    Interact,
    None,
}
