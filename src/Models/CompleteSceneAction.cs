/*
 * Action recorded when a scene is completed. Executing it grants the scene's rewards to the user,
 * but only when the action is manageable for that user. SceneFinish builds the action from a
 * SceneDef and runs it through UserModel.Execute. The executing context is cached here as well as
 * on the base.
 */
using UnityEngine;
using President.Models.Defs;

namespace President.Models
{
  [MultiPlayAction(false)]
  [NotSequencial]
  [PresidentAction(ActionType.Scene_complete)]
  public class CompleteSceneAction : PresidentAction
  {
    [SerializableField("sceneId")]
    Def<SceneDef>.Ref m_scene;

    UserModel m_executingContext;

    public CompleteSceneAction()
      : base()
    {
    }

    public CompleteSceneAction(SceneDef scene)
      : base()
    {
      m_scene = scene.Reference;
    }

    public SceneDef scene
    {
      get { return m_scene.Value; }
    }

    public override UserModel executingContext
    {
      get
      {
        // Falls back to the base value until a context has been set on this action.
        return m_executingContext != null ? m_executingContext : base.executingContext;
      }
      set
      {
        base.executingContext = value;
        m_executingContext = value;
      }
    }

    public override OwnerUserType ownerUserType
    {
      get { return OwnerUserType.SELF; }
    }

    public override bool ExecuteImpl(UserModel user)
    {
      // An unmanageable user is skipped, but the action still reports success.
      if(!this.IsManageable(user))
      {
        return true;
      }

      // シーンでは特に報酬が設定されていないものがある
      if(m_scene.Value.rewards != null)
      {
        user.GetRewards(m_scene.Value.rewards, true);  
      }

      return true;
    }
  }

  static class CompleteSceneActionExtensions
  {
    public static CompleteSceneAction SceneFinish(this UserModel user, SceneDef def)
    {
      var action = new CompleteSceneAction(def);
      return user.Execute(action);
    }
  }
}
