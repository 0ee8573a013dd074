/// <summary>
/// The GameUI's menu button.
/// </summary>
public class MenuControl : Control
{
}
