/*
 * Supplies the base classes that actions use to refer to models and to version them, plus an
 * action that batches other actions. BasicAction and DoubleTargetAction keep serialized references
 * to their targets and cache each resolved model after the first lookup that finds it.
 * DoubleVersionAction records each model's version before bumping it. On finishing, it restores
 * the versions if the action failed or repeats the store-and-bump if the action is remote;
 * DoubleTargetAction triggers this from Finish. CombinedAction holds up to 100 actions and
 * forwards the sync and success callbacks to each of them in list order.
 */
using System.Collections.Generic;
using UnityEngine;

using System.Linq;
using President.Models.Defs;
using System;

namespace President.Models
{
    public abstract class BasicAction <T> : PresidentAction
        where T : class, IHasHash, new ()
    {
        [Optional] // Optionalな理由：ActionLogのCombineAction列に入るとき入らないとき どちらも ハッシュを向いている
        [SerializableField("hash")]
        public CollectionManager<T>.Ref target;

        /// <summary>
        /// Cache for the resolved target, filled by the first GetValue call that finds it.
        /// </summary>
        T m_retrievedValue;

        protected BasicAction()
        {
        }
        public BasicAction(T target)
        {
            this.target = new CollectionManager<T>.Ref(target);
        }

        /// <summary>
        /// Points at the model produced by an earlier generating action, reusing that action's
        /// generatedModel reference.
        /// </summary>
        public BasicAction(ModelGeneratingAction<T> pastAction)
            : this()
        {
            target = pastAction.generatedModel;
        }

        protected T GetValue(CollectionManager<T> collection)
        {
            // Only a non-null result is cached. A miss is looked up again on the next call, while
            // a hit is returned for every later call, whatever collection is passed.
            if (m_retrievedValue == null)
            {
                m_retrievedValue = target.GetValue(collection);
            }
             
            return m_retrievedValue;
        }
    }

    /// <summary>
    /// バージョンが振られているオブジェクトを操作するアクションです。
    /// </summary>
    public abstract class BuildingAction : SingleTargetAction<BuildingModel>
    {
        protected BuildingAction()
        {
        }

        public BuildingAction(BuildingModel target)
            : base(target)
        {
        }

        /// <summary>
        /// Subclasses return true to skip version handling. The skip takes effect only in team
        /// multiplayer sessions.
        /// </summary>
        protected virtual bool DontManipulateVersionInTeam()
        {
            return false;
        }

        protected override bool DontManipulateVersion()
        {
            return DontManipulateVersionInTeam() && currentSession.isTeamMulti;
        }

        public override bool Prepare(UserModel context)
        {
            // Locks the target before base preparation runs, but only if the user's buildings
            // contain it.
            var target = this.GetValue(context.buildings);
            if (target != null)
            {
                Lock(target);
            }

            return base.Prepare(context);
        }

        // なんとなく、処理が重複しているので間引いたが、
        // たまたまバージョンのけつに振られているだけなのかもしれない。
        public void UpdateVersion(CollectionManager<BuildingModel> buildings)
        {
            // Resolves the building, then records and bumps its version through the inherited
            // StoreAndUpdateVersion.
            var building = target.GetValue(buildings);
            StoreAndUpdateVersion(building);
        }
    }

    /// <summary>
    /// Groups actions that run in the same transaction, up to s_combineMax of them.
    /// </summary>
    [PresidentAction(ActionType.Combined, "同一のトランザクションで実行されるアクションのブロック")]
    [MultiPlayAction(false)]
    public class CombinedAction : PresidentAction
    {
        static readonly int s_combineMax = 100;

        /// <summary>
        /// Copied from the first action and not serialized, so an instance built by the
        /// parameterless constructor keeps the default value.
        /// </summary>
        [NonSerialized]
        private OwnerUserType m_ownerUserType;

        [SerializableField("actions")]
        protected List<PresidentAction> m_actions = new List<PresidentAction>();

        [Optional]
        [SerializableField("sceneId", "チュートリアルの文脈でCombineされた場合にそのシーンのID")]
        private Def<SceneDef>.Ref m_scene;

        public CombinedAction() { }
        public CombinedAction(PresidentAction action)
        {
            m_ownerUserType = action.ownerUserType;
            m_actions.Add(action);
            TryAttachScene(action);
        }

        public List<PresidentAction> actions { get { return m_actions; } }

        public override OwnerUserType ownerUserType { get { return m_ownerUserType; } }

        /// <summary>
        /// Appends without checking IsCombinable and returns this same instance, so the batch keeps
        /// growing in place.
        /// </summary>
        public override PresidentAction Combine(PresidentAction other)
        {
            m_actions.Add(other);
            TryAttachScene(other);
            return this;
        }

        public override bool IsCombinable(PresidentAction action)
        {
            // Combinable while fewer than 100 actions are held and the newest action accepts the
            // next one. Last throws on an empty list, so at least one action must be present
            // before this is called.
            return
                m_actions.Count < s_combineMax &&
                m_actions.Last().IsCombinable(action);
        }

        public void TryAttachScene(PresidentAction action)
        {
            // Only CompleteSceneAction entries set the scene, and a later one replaces an earlier
            // one's.
            var completeSceneAction = action as CompleteSceneAction;
            if (completeSceneAction != null)
            {
                m_scene = completeSceneAction.scene.Reference;
            }
        }

        public override void FailSync()
        {
            m_actions.ForEach(x => x.FailSync());
        }

        public override void SuccessSync()
        {
            m_actions.ForEach(x => x.SuccessSync());
        }

        public override void Success()
        {
            m_actions.ForEach(x => x.Success());
        }

        // 入れ子に対応していない
        public override float GetDelayTolerance()
        {
            // The batch tolerates only as much delay as its least tolerant member: children at 5
            // and 2 give 2.
            return m_actions.Select(x => x.GetDelayTolerance()).MinOrDefault(x => x);
        }

        public void FinishAll()
        {
            // Makes the same calls as Success: each child's Success, in list order.
            m_actions.ForEach(x => x.Success());
        }
    }

    /// <summary>
    /// Non-generic base that hosts TargetAttribute, which names the two versioned targets used by
    /// GetVersionInfo.
    /// </summary>
    public class DoubleVersionAction : PresidentAction
    {
        public DoubleVersionAction()
        {
        }

        public class TargetAttribute : Attribute
        {
            public TargetAttribute(string primary, string secondary)
            {
                primaryTarget = primary;
                secondaryTarget = secondary;
            }
            public string primaryTarget { get; set; }
            public string secondaryTarget { get; set; }
        }
    }

    public class DoubleVersionAction <T1, T2> : DoubleVersionAction
        where T1 : IHasVersion
        where T2 : IHasVersion
    {
        [SerializableField("version")]
        protected XorInt m_version;

        [SerializableField("secondaryVersion")]
        protected XorInt m_secondaryVersion;

        protected DoubleVersionAction()
        {
        }

        /// <summary>
        /// Each non-null model's current version is saved before it is bumped, so RestoreVersion
        /// has something to return to. A null model is skipped, and its saved field keeps its
        /// previous value.
        /// </summary>
        protected void StoreAndUpdateVersion(T1 t1, T2 t2)
        {
            if (t1 != null)
            {
                m_version = t1.version;
                t1.UpdateVersion();
            }
            if (t2 != null)
            {
                m_secondaryVersion = t2.version;
                t2.UpdateVersion();
            }
        }

        /// <summary>
        /// A failed action rolls its bumps back, and a remote action applies the same store and
        /// bump. A successful local action leaves the versions as they are.
        /// </summary>
        protected void TryRestoreVersion(UserModel context, T1 t1, T2 t2)
        {
            if (failed)
            {
                RestoreVersion(t1, t2);
            }
            else if (isRemoteAction)
            {
                StoreAndUpdateVersion(t1, t2);
            }
        }

        public void RestoreVersion(T1 t1, T2 t2)
        {
            if (t1 != null)
            {
                t1.RestoreVersion();
            }
            if (t2 != null)
            {
                t2.RestoreVersion();
            }
        }

        private static string[] GetTarget(Type t)
        {
            // Names from the attribute take priority; otherwise the two generic type names are
            // used.
            var attribute = t.GetAttribute<TargetAttribute>();
            if (attribute != null)
            {
                return new[] { attribute.primaryTarget, attribute.secondaryTarget };
            }

            return new[] { typeof(T1).ToString(), typeof(T2).ToString() };
        }

        public static string[] GetVersionInfo(Type t)
        {
            var targets = GetTarget(t);
            // Returns one line per target, each stating that the target's version is raised.
            return new[]
            {
                string.Format("{0}のバージョンを上げます", targets[0]),
                string.Format("{0}のバージョンを上げます", targets[1]),
            };
        }
    }

    public abstract class DoubleTargetAction<T1, T2> : DoubleVersionAction<T1, T2>
        where T1 : class, IHasHash, IHasVersion, new()
        where T2 : class, IHasHash, IHasVersion, new()
    {
        [SerializableField("hash")]
        [Optional]
        public CollectionManager<T1>.Ref target;

        [Optional]
        [SerializableField("secondaryHash")]
        public CollectionManager<T2>.Ref secondaryTarget;

        T1 m_retrievedValue;
        T2 m_secondaryRetrievedValue;
        
        protected DoubleTargetAction()
        {
        }

        /// <summary>
        /// Caches both models so the getters need no lookup, bumps their versions, and then creates
        /// the references.
        /// </summary>
        public DoubleTargetAction(T1 model1, T2 model2)
        {
            m_retrievedValue = model1;
            m_secondaryRetrievedValue = model2;

            StoreAndUpdateVersion(model1, model2);

            target = new CollectionManager<T1>.Ref(model1);
            secondaryTarget = new CollectionManager<T2>.Ref(model2);
        }

        protected T1 GetPrimaryValue(CollectionManager<T1> collection)
        {
            // As in BasicAction, only a non-null lookup is cached, and after that the cached model
            // is returned for any collection passed.
            if (m_retrievedValue == null)
            {
                m_retrievedValue = target.GetValue(collection);
            }
            
            return m_retrievedValue;
        }

        protected T2 GetSecondaryValue(CollectionManager<T2> collection)
        {
            if (m_secondaryRetrievedValue == null)
            {
                m_secondaryRetrievedValue = secondaryTarget.GetValue(collection);
            }

            return m_secondaryRetrievedValue;
        }

        public override bool Finish(UserModel context)
        {
            // Uses the cached models. If a getter never ran or found nothing, the null checks in
            // the version methods skip that side.
            TryRestoreVersion(context, m_retrievedValue, m_secondaryRetrievedValue);
            return base.Finish(context);
        }
    }
}
