/*
 * Action subclass registered for ActionType.None, with no behaviour of its own.
 */
namespace President.Models
{
    [SubClass(ActionType.None)]
    public class NoneAction : PresidentAction
    {
        public NoneAction()
            : base()
        {

        }
    }
}
