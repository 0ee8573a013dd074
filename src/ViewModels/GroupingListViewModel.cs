/*
 * Holds a list of child view models that starts empty; callers add to it through items.
 */
using System.Collections.Generic;

namespace President.ViewModels
{
    public class GroupingListViewModel : ViewModel
    {
        public GroupingListViewModel()
        {
            items = new List<ViewModel>();
        }

        public List<ViewModel> items { get; private set; }
    }
}
