/*
 * Buys a store building for gold. PrepareImpl charges the gold. ExecuteImpl then either adds the
 * def's quantity of buildings to storage or, when storage cannot take that quantity, adds it to
 * the user's notice counter. Both steps act only when IsManageable holds for the user, and both
 * return true. BuildingBuyWithGold builds the action from a def and a gold amount and runs it
 * through the user's Execute.
 */
namespace President.Models.Actions.Storage
{
  [PresidentAction(ActionType.StorageBuilding_buyWithGold)]
  [MultiPlayAction(false)]
  public class StorageBuildingBuyWithGoldAction : PresidentAction
  {
    [SerializableField("storeBuildingId")]
    private Def<Defs.StoreBuildingDef>.Ref m_storeBuilding;
    [SerializableField("gold")]
    private int m_gold;

    public StorageBuildingBuyWithGoldAction() : base()
    {
    }

    public StorageBuildingBuyWithGoldAction(Defs.StoreBuildingDef def, int gold) : base()
    {
      m_storeBuilding = def.Reference;
      m_gold = gold;
    }

    public override bool PrepareImpl(UserModel context)
  {
      if (this.IsManageable(context))
      {
        // Only the middle argument carries the stored gold amount; the other two are zero.
        PriceModel price = new PriceModel(0, m_gold, 0);
        context.Pay(price);
      }
      return true;
  }

    public override bool ExecuteImpl(UserModel context)
  {
      if (this.IsManageable(context))
      {
        Defs.StoreBuildingDef storeBuildingDef = m_storeBuilding.Value;
        if (context.storageBuildings.Addable(storeBuildingDef.quantity))
        {
          context.storageBuildings.Add(storeBuildingDef.building.defaultParam, storeBuildingDef.quantity, true, true);
        }
        else
        {
          // Without room in storage, the quantity goes to notice instead, and the user is marked
          // dirty because of that change.
          context.notice += storeBuildingDef.quantity;
          context.SetDirty(true, true);
        }
      }
      return true;
  }
  }

  static class StorageBuildingBuyWithGoldActionExtension
  {
    public static StorageBuildingBuyWithGoldAction BuildingBuyWithGold(this UserModel user, Defs.StoreBuildingDef def, int gold)
    {
      return user.Execute(new StorageBuildingBuyWithGoldAction(def, gold));
    }
  }
}
