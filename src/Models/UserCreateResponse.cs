/*
 * A SingleLoginModel that also carries the key string sent under "uh".
 */
namespace President.Models
{
    public class UserCreateResponse : SingleLoginModel
    {
        [SerializableField("uh")] public string key;
    }
}
