namespace President.Models
{
    /// <summary>
    /// Base of model objects that can be looked at while debugging; it adds no state of its own.
    /// </summary>
    public abstract class Debuggable
    {
    }
}
