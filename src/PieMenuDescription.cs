/*
 * Shows a popup listing the items something needs, with each item's icon, how many the user owns,
 * how many are required, and whether that is enough. Open runs the full sequence each time: it
 * rebuilds the view models, fills them from the need list, places the panel at the anchor, resets
 * the scale to zero and fires the Animator's "Open" trigger. Close fires "Close" only while the
 * panel has a visible scale. Each serialized binding context is one item slot, and its index
 * matches the index into the need list.
 */
using System.Collections.Generic;

using President;
using President.UI;
using President.ViewModels;
using President.Binders;
using President.Models;
using President.Models.Defs;

using UnityEngine;

public class PieMenuDescription : MonoBehaviour
{
    private Animator m_animator;

    [SerializeField]
    protected BindingContext[] itemBindingContexts;

    [SerializeField]
    protected Transform anchorObject;

    protected void SetViewModel()
    {
        // The animator is first cached here, so Close relies on the zero scale set in Start to
        // skip the animator until the first Open.
        m_animator = GetComponent<Animator>();

        var descriptionViewModel = new DescriptionView();
        // There is one item view model per binding context, so slot i in SetItemModels always
        // reads the view model created here at index i.
        descriptionViewModel.items = new ItemView[itemBindingContexts.Length];

        for (int i = 0; i < itemBindingContexts.Length; ++i)
        {
            var bindingContext = itemBindingContexts[i];

            var itemViewModel = new ItemView();

            itemViewModel.SetParent(descriptionViewModel);

            descriptionViewModel.items[i] = itemViewModel;

            bindingContext.SetViewModel(itemViewModel);
        }

        // The description view model is bound to this object's own context only after every item
        // child has been created and linked.
        GetComponent<BindingContext>().SetViewModel(descriptionViewModel);
    }

    protected void Start()
    {
        // Keeps the panel invisible until Open runs.
        transform.localScale = Vector3.zero;
    }

    public void Open(Vector3 position, TextAnchor anchor, IList<NeedItemModel> needItems)
    {
        SetViewModel();

        SetItemModels(needItems);

        SetPosition(position, anchor);

        // Resetting the scale here means reopening while the panel is already shown still starts
        // the open animation from hidden.
        transform.localScale = Vector3.zero;

        m_animator.SetTrigger("Open");
    }

    public void Close()
    {
        // Only x and y are compared, so a panel collapsed in those axes counts as closed whatever
        // its z scale.
        if((Vector2)transform.localScale != Vector2.zero)
            m_animator.SetTrigger("Close");
    }

    private void SetItemModels(IList<NeedItemModel> needItems)
    {
        for(int i=0; i<itemBindingContexts.Length; ++i)
        {
            var itemViewModel = (ItemView)itemBindingContexts[i].viewModel;

            // Slots past the end of the list, or every slot when the list is null, are switched
            // off; with 3 slots and 2 needs, slot 2 is inactive.
            if(needItems != null && i < needItems.Count)
            {
                itemViewModel.actived = true;

                var needItem = needItems[i];

                var itemDef = Def<ItemDef>.Get(needItem.id);

                itemViewModel.iconSprite = itemDef.icon;
                itemViewModel.count = Session.current.user.items.GetCount(itemDef);
                itemViewModel.require = needItem.count;
                // Owning exactly the required amount counts as enough: a count of 5 against a
                // requirement of 5 gives true.
                itemViewModel.haveItem = itemViewModel.count >= needItem.count;
            }
            else
            {
                itemViewModel.actived = false;
            }

            // Both branches mark the item dirty, so inactive slots refresh their bindings too.
            itemViewModel.SetDirty();
        }
    }

    private void SetPosition(Vector3 position, TextAnchor anchor)
    {
        var bg = GetComponentInChildren<tk2dSlicedSprite>();

        // This is the background's size in world units, from the sprite's dimensions times its
        // scale.
        var size = Vector3.Scale(bg.dimensions, bg.scale);
        var offset = Vector3.zero;

        var halfWidth = size.x * 0.5f;
        var halfHeight = size.y * 0.5f;

        // The anchor names the panel corner or edge that sits at the point; UpperLeft gives an
        // offset of (halfWidth, -halfHeight), which moves the content right and down.
        switch (anchor)
        {
            case TextAnchor.UpperLeft:
                offset -= new Vector3(-halfWidth, halfHeight);
                break;
            case TextAnchor.UpperCenter:
                offset -= new Vector3(0, halfHeight);
                break;
            case TextAnchor.UpperRight:
                offset -= new Vector3(halfWidth, halfHeight);
                break;
            case TextAnchor.MiddleLeft:
                offset -= new Vector3(-halfWidth, 0.0f);
                break;
            case TextAnchor.MiddleCenter:
                offset -= new Vector3(0.0f, 0.0f);
                break;
            case TextAnchor.MiddleRight:
                offset -= new Vector3(halfWidth, 0.0f);
                break;
            case TextAnchor.LowerLeft:
                offset -= new Vector3(-halfWidth, -halfHeight);
                break;
            case TextAnchor.LowerCenter:
                offset -= new Vector3(0, -halfHeight);
                break;
            case TextAnchor.LowerRight:
                offset -= new Vector3(halfWidth, -halfHeight);
                break;
        }

        transform.position = position;

        // Only the child is offset, and only by 80%: a half-width of 100 moves it 80, so the panel
        // overlaps the point by 20.
        anchorObject.transform.localPosition = offset * 0.8f;
    }

    protected class DescriptionView : ViewModel
    {
        public ItemView[] items{ get; set; }
    }

    protected class ItemView : ViewModel
    {
        public SpriteRepresentation iconSprite{ get; set; }
        public bool actived{ get; set; }
        public bool haveItem{ get; set; }
        public int count{ get; set; }
        public int require{ get; set; }
    }
}
