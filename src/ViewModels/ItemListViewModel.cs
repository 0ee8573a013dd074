/*
 * Keeps a list of StorageItemViewModel children, either for a user's items or for a fixed set of
 * items. When built from a user who has items, it listens to their events, rebuilds the whole list
 * on each one and marks itself dirty; Dispose detaches that handler. Create builds a list from the
 * given items without listening to anything.
 */
using System.Collections.Generic;
using System.Linq;

using President.Models;

namespace President.ViewModels
{
    public class ItemListViewModel : BasicViewModel, IHasChildren
    {
        public List<ItemViewModel> m_items { get; private set; }
        UserModel m_user;

        public ItemListViewModel(){}

        public ItemListViewModel( UserModel user ) 
            : this ( null, user )
        {}

        public ItemListViewModel( ViewModel parent, UserModel user )
            : base( parent )
        {
            m_user = user;
            // If the user has no items, m_items stays null and GetChildren yields nothing.
            if( m_user.items != null )
            {
                m_user.items.OnEvent += HandleEvent;
                this.m_items = m_user.items.GetAll().Select( x => (ItemViewModel)new StorageItemViewModel( this, x ) ).ToList();
            }
        }

        ItemListViewModel(IEnumerable<ItemModel> items)
        {
            SetItems(items);
        }

        void SetItems(IEnumerable<ItemModel> items)
        {
            m_items = items.Select( x => (ItemViewModel)new StorageItemViewModel( this, x ) ).ToList();
        }

        public ItemListViewModel items { get { return this; } }

        public IEnumerable<ItemViewModel> GetItems()
        {
            return m_items;
        }

        public IEnumerable<ViewModel> GetChildren()
        {
            return m_items == null ? Enumerable.Empty<ViewModel>() : m_items.Cast<ViewModel>();
        }

        public override void Dispose()
        {
            if( m_user != null && m_user.items != null )
            {
                m_user.items.OnEvent -= HandleEvent;
            }
        }

        void HandleEvent( Items.Event evt )
        {
            // Rebuilds from all items whatever the event kind, so every child view model is
            // recreated on each change.
            m_items = m_user.items.GetAll().Select( x => (ItemViewModel)new StorageItemViewModel( this, x ) ).ToList();
            SetDirty();
        }

        public static ItemListViewModel Create(IEnumerable<ItemModel> items)
        {
            return new ItemListViewModel(items);
        }
    }
}
