/*
 * Packs the incoming view models into GroupingListViewModel groups of m_num items each, before
 * ListBinder lists them. For example, seven items with m_num 3 give groups of 3, 3 and 1.
 */
using System.Collections.Generic;
using UnityEngine;
using President.ViewModels;

namespace President.Binders
{
    public class GroupingListBinder : ListBinder
    {
        [SerializeField]
        private int m_num;

        protected override IEnumerable<ViewModel> PreProcess(IEnumerable<ViewModels.ViewModel> objects)
        {
            GroupingListViewModel now = null;
            foreach (var vm in objects)
            {
                if (now == null)
                {
                    now = new GroupingListViewModel();
                }
                now.items.Add(vm);
                // With m_num of 1 or less, each group holds a single item, because the count
                // reaches it after the first add.
                if (now.items.Count >= m_num)
                {
                    yield return now;
                    now = null;
                }
            }

            // Emits the final, partly filled group; empty input yields no groups at all.
            if (now != null)
            {
                yield return now;
            }
        }
    }
}
