/*
 * Empty store gacha view model that carries no state or commands.
 */
namespace President.ViewModels
{
    public class StoreGachaViewModel : ViewModel
    {
        public StoreGachaViewModel()
        {
        }
    }
}
