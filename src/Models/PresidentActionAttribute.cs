/*
 * Registers an action class under an ActionType through the SubClassAttribute base, and keeps that
 * type plus an optional description for IHasDescriptionAttribute. The two-argument constructor
 * chains to the one-argument one.
 */
namespace President.Models
{
    public class PresidentActionAttribute : SubClassAttribute, IHasDescriptionAttribute
    {
        public PresidentActionAttribute(ActionType type) : base(type)
        {
            this.type = type;
        }

        public PresidentActionAttribute(ActionType type, string description) : this(type)
        {
            this.description = description;
        }

        #region Interface IHasDescriptionAttribute

        public ActionType type{ get; private set; }
        
        public string description { get; private set; }
        
        #endregion
    }
}
