/*
 * Overwrites the live user's state with a user model sent by the server and may post a message to
 * the alert log. Both fields are optional, and a missing user model makes the action a no-op.
 */
using UnityEngine;
using System.Reflection;

namespace President.Models
{
  [PresidentAction(ActionType.User_updateUser)]
  [MultiPlayAction(false)]
  public class UpdateUserModelAction : PresidentAction
  {
    [OptionalAttribute]
    [SerializableField("user")]
    protected UserModel m_updateUserData;

    [SerializableField("message")]
    [OptionalAttribute]
    protected string m_message;

    public UpdateUserModelAction()
      : base()
    {
    }

    public override bool PrepareImpl(UserModel user)
    {
      return true;
    }

    public override bool ExecuteImpl(UserModel user)
    {
      if (this.m_updateUserData == null) return true; 
      
      // By reflection, copies every instance field marked SerializableField, public or not, from
      // the received model onto the live user.
      FieldInfo[] fields = user.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.FlattenHierarchy);
      foreach (FieldInfo field in fields)
      {
        if (field.GetAttribute<SerializableFieldAttribute>() != null)
        {
          var value = field.GetValue(this.m_updateUserData);
          field.SetValue(user, value);
        }
      }

      // Applies the copied capacity values to the storage building and item collections.
      user.storageBuildings.SetCapacity(user.capacity.buildingCapacity);
      user.items.SetCapacity(user.capacity.itemCapacity);

      user.SetDirty(true);

      if (string.IsNullOrEmpty(m_message)) return true;

      global::Singleton<AlertLog>.I.AddMessage(m_message);
      return true;
    }
  }
}
