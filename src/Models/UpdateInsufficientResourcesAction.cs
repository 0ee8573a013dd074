
/*
 * Carries a snapshot of insufficient resources, serialized to bytes at construction. Executing it
 * changes nothing in the user model and always succeeds.
 */
namespace President.Models
{
  /// <summary>
  /// 不足リソース情報を更新させるAction
  /// </summary>
  [MultiPlayAction(false)]
  [DontBuffer]
  [PresidentAction(ActionType.Area_updateInsufficientResources)]
  public class UpdateInsufficientResourcesAction : PresidentAction
  {
    [SerializableField("insufficientResources")]
    protected byte[] m_buffer = null;

    /// <summary>
    /// This form leaves the buffer null.
    /// </summary>
    public UpdateInsufficientResourcesAction()
    {}

    public UpdateInsufficientResourcesAction(InsufficientResources insufficients)
    {
      m_buffer = Serializer.Serialize(insufficients);
    }

    public override bool ExecuteImpl(UserModel context)
    {
      return true;
    }
  }
}
