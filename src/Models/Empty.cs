/*
 * Declares a class with no members or behavior.
 */
namespace President.Models
{
    public class Empty
    {
    }
}
