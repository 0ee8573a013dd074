/*
 * Declares an empty model type with no fields or members.
 */
using LitJson;

namespace President.Models
{
    public class None
    {
    }
}
