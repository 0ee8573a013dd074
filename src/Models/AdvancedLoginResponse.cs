namespace President.Models
{
    /// <summary>
    /// Reply to an account login (e-mail or Google): the key sent under "uh", stored with the
    /// token of the reply's header.
    /// </summary>
    public class AdvancedLoginResponse
    {
        [SerializableField("uh")] public string key;
    }
}
