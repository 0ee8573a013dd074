/// <summary>
/// A toggle button whose change of state is animated (through its On/Off animations) rather
/// than switched at once.
/// </summary>
public class ButtonSmoothToggle : ButtonToggle
{
}
