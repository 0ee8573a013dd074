/// <summary>
/// A cloud in the login bonus screen's sky; it turns with the ground like the other objects.
/// </summary>
public class LoginBonusCloud : LoginBonusObject
{
}
