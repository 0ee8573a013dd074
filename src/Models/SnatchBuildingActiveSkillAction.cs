 /*
  * Hands ownership of a set of buildings to the acting user. The constructor records a reference
  * and a version for each target. Execution resolves those references, drops any that no longer
  * exist, and builds an operation that bumps each target's version and reassigns its owner. When
  * manageable, that operation is wrapped in a SKILL_INVOKE context with input-locking callbacks;
  * otherwise it runs at once.
  */
 using UnityEngine;
 using System;
 using System.Collections.Generic;
 using System.Linq;

 using President.Grid;
 using President.Models;

namespace President.Models {
    /// <summary>
    /// 対象か/自分以外の建物の所有権を奪い、自分のものにする。
    /// </summary>
    [PresidentAction(ActionType.BuildingSkill_snatchBuildings, "自身以外の建物を自分の物にする")]
    [MultiPlayAction(true)]
    public class SnatchBuildingActiveSkillAction : ActiveSkillAction {
        [SerializableField("buildings")]
        protected List<SendData> m_targetBuildings;

        /// <summary>
        /// Serialized record for each target: the building reference plus its version at
        /// construction, held in an XorInt.
        /// </summary>
        public class SendData {
            [SerializableField("hash")]
            public CollectionManager<BuildingModel>.Ref targetBuilding;
            [SerializableField("version")]
            protected XorInt m_version;

            public SendData() {
            }
            public SendData(BuildingModel model) {
                targetBuilding = new CollectionManager<BuildingModel>.Ref(model);
                m_version = new XorInt(model.version);
            }
        }

        public SnatchBuildingActiveSkillAction() {
            // 継承先でのデシリアライズ用コンストラクタ
        }

        public SnatchBuildingActiveSkillAction(BuildingModel building, List<BuildingModel> targets) : base(building) {
            m_targetBuildings = targets.Select(x => new SendData(x)).ToList();

        }

        public override bool ExecuteImpl(UserModel user) {
            var bld = GetValue(user.buildings);

            var targets = new List<BuildingModel>();
            foreach (var item in m_targetBuildings) {
                var trgt = item.targetBuilding.GetValue(user.buildings);
                if (trgt != null)
                    targets.Add(trgt);
            }
            // 演出の切り替え
            System.Action buildingModelOperation = () => {
                foreach (var target in targets) {
                    target.UpdateVersion();
                    user.buildings.ChangeOwner(target, new Users.Ref(user)); // 所有者を変更
                }
            };
            // The second callback locks session actions, grid input and UI input. The first does
            // the ownership change and then releases those same three locks, so the two must stay
            // paired.
            var ret = new Grid.SkillInvokeContext(bld, targets, () => {
                buildingModelOperation.SafeInvoke();
                GridInput.Instance.locker.Unlock();
                GameUI.Instance.UnlockInput();
                Session.current.ActionUnlock();
            }, () => {
                Session.current.ActionLock();
                GridInput.Instance.locker.Lock();
                GameUI.Instance.LockInput();
            });
            if (IsManageable(user))
                user.Emit(UserModel.EventType.SKILL_INVOKE, ret);
            else {
                // Without the effect context, ownership changes at once and nothing is locked.
                buildingModelOperation();
            }
            currentSession.SetDirty();

            return true;
        }

    }

    static class SnatchBuildingActiveSkillActionExtensions {
        public static SnatchBuildingActiveSkillAction GetSnatchBuildings(this IHasUserExecutor user, BuildingModel skill, List<BuildingModel> targets) {
            return user.Execute(new SnatchBuildingActiveSkillAction(skill, targets));
        }
    }

}
