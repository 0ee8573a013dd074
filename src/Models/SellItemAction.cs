/*
 * Sells a given count of one item. The work happens in PrepareImpl, where the items are removed
 * and their total sale price is passed to GetFee. ExecuteImpl does nothing. FinishImpl adds the
 * items back if the action failed. Both steps act only when the action is manageable for the user.
 */
using UnityEngine;
using President.Models.Defs;

namespace President.Models
{
  [PresidentAction(ActionType.User_sellItem)]
  [MultiPlayAction(false)]
  public class SellItemAction : PresidentAction
  {
    [SerializableField("sellCount")]
    protected int m_sellCount;
    [SerializableField("itemId")]
    protected Def<ItemDef>.Ref m_itemId;

    public SellItemAction()
      : base()
    {
    }

    public SellItemAction(ItemModel item, int count)
      : base()
    {
      m_sellCount = count;
      m_itemId = item.Item.Reference;
    }

    public override bool PrepareImpl(UserModel context)
    {
      if(this.IsManageable(context))
      {
        var itemModel = context.items.Get(m_itemId.Value);
        context.items.Sub(m_itemId.Value, (uint)m_sellCount);
        // Example: saleCoin 30 and a count of 4 give a PriceModel whose first amount is 120 and
        // whose other two amounts are zero.
        var totalPrice = new PriceModel(itemModel.Item.saleCoin * m_sellCount, 0, 0);
        context.GetFee(totalPrice, 1);
      }

      return true;
    }

    public override bool ExecuteImpl(UserModel context)
    {
      return true;
    }

    public override bool FinishImpl(UserModel context)
    {
      if(this.IsManageable(context))
      {
        if(failed)
        {
          context.items.Add(m_itemId.Value, (uint)m_sellCount);
        }
      }

      return true;
    }
  }

  public static class SellItemActionExtensions
  {
    public static SellItemAction SellItem(this UserModel user, ItemModel item, int count)
    {
      var action = new SellItemAction(item, count);
      return user.Execute(action);
    }
  }
}
