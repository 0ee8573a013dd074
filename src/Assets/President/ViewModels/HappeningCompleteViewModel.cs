/*
 * Wraps a HappeningModel passed to the constructor and exposes that same reference read-only
 * through Model, adding no state or behaviour of its own.
 */
using President.ViewModels;
using President.Models;

namespace Assets.President.ViewModels
{
    public class HappeningCompleteViewModel : ViewModel
    {
        HappeningModel happeningModel;

        public HappeningCompleteViewModel( HappeningModel model )
        {
            happeningModel = model;
        }

        public HappeningModel Model
        {
            get
            {
                return happeningModel;
            }
        }
    }
}
