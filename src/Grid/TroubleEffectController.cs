/*
 * Shows a trouble effect over a building during a happening. Initialize and OnUpdateBuilding tint
 * the building with the trouble color and start the Happening coroutine. That coroutine spawns the
 * effect under the balloon root and refreshes its HP gauge on damage. Once the happening is
 * completable, it reports completion and waits for the backend to clear it. m_effectInstance marks
 * whether an effect is shown, and Cleanup destroys it and clears the friend-called flag on update,
 * destroy and release.
 */
namespace President.Grid
{
	using System;
	using UnityEngine;
	using Object = UnityEngine.Object;
	using President.Models;
	using Defs = President.Models.Defs;
	using UI;

	public class TroubleEffectController : BuildingHandler, IColorProvider
	{
		[Serializable]
		public class Params
		{
			[SerializeField]
			public GameObject callFriendIcon;
		}

		private GameObject m_effectInstance;
		private bool isFriendCalled = false;

		ColorContainer IColorProvider.color { get { return m_color; } }
		ColorContainer m_color = new ColorContainer();

		public GameObject callFriendIcon
		{
			get
			{
				if (parameters != null)
				{
					return parameters.troubleEffectController.callFriendIcon;
				}
				return null;
			}
		}

		// override
		public override void Initialize(IBuildingModel model)
		{
			var buildingModel = model as BuildingModel;
			if (buildingModel == null)
			{
				return;
			}
			// The coroutine starts here only if a happening effect already exists at
			// initialization; later changes arrive through OnUpdateBuilding.
			if (buildingModel.happeningEffect != null)
			{
				this.UpdateColor(buildingModel.GetTroubleColor(), 0,0);
				StartCoroutine(Happening(buildingModel));
			}
		}

		public override void OnUpdateBuilding(BuildingModel.Event evt)
		{
			var buildingModel = building.buildingModel;
			if (buildingModel == null)
			{
				return;
			}

			this.UpdateColor(buildingModel.GetTroubleColor(), 0, 0);
			var shouldShow = buildingModel.hasHappeningEffect;
			var isAnnounced = buildingModel.hasHappening;

			// A new effect starts only when none is running, and only if the effect definition
			// transmits or the happening is announced.
			if (shouldShow && !m_effectInstance)
			{
				if (buildingModel.happeningEffect.def.transmitEffect || isAnnounced)
				{
					// Stopping all coroutines and cleaning up first keeps at most one Happening
					// coroutine and one effect instance alive.
					StopAllCoroutines();
					Cleanup();
					StartCoroutine(Happening(buildingModel));
				}
			}
			else if (!shouldShow && m_effectInstance)
			{
				StopAllCoroutines();
				Cleanup();
			}
		}

		private void Cleanup()
		{
			if (m_effectInstance)
			{
				Object.Destroy(m_effectInstance);
			}
			isFriendCalled = false;
		}

		private Vector3 GetOffset()
		{
			var r = building.spriteRect;
			// Centers the effect on the sprite rect horizontally and 40 units above its vertical
			// middle, at z -400; a 100x60 rect gives (50, 70, -400).
			return new Vector3(r.width / 2.0f, r.height / 2.0f + 40.0f, -400.0f);
		}

		private System.Collections.IEnumerator Happening(BuildingModel model)
		{
			while (model.IsLocked()) yield return 0;
			var happening = model.happeningEffect;
			// This is the HP percentage at the last shown update, used as the baseline for
			// measuring damage.
			float current = happening.currentHpPercentage;
			float count = 0;

			var offset = GetOffset();

			var go = (GameObject)UnityUtils.Instantiate(GetEffectPrefab(happening));
			m_effectInstance = go;
			go.transform.Setup(building.balloonRoot, offset);

			var ef = go.GetComponent<TroubleEffect>();
			ef.SetType(happening.type);
			ef.SetStatus(model.hasHappening);
			ef.SetMaxHP(happening.param.hp);
			ef.SetHP(happening.hp);

			// z軸だけはお知らせが前に来てほしいので
			RepositionZ();

			while (!happening.isCompletable)
			{
				if (model.hasHappening)
				{
					count += TimeProvider.Instance.m_delta;
					// After 2 s have accumulated, each 0.1 s tick compares against the baseline. A
					// drop from 0.8 to 0.65 refreshes HP, the baseline and the timer. A drop from
					// 0.8 to 0.75 changes nothing.
					if (count > 2.0f)
					{
						//ダメージ受けた時だけHPUpdate&エフェクト再生
						float deltaDamage = current - model.happening.currentHpPercentage;
						if (deltaDamage > 0.1f)//damageの下限:10%
						{
							count = 0;
							current = model.happening.currentHpPercentage;
							ef.SetHP(happening.hp);

							if (model.user.IsSameUserOrTeam(facade.currentUser))
							{
								ef.DamageEffect(deltaDamage);//ダメージiconと共にHPゲージを揺らす。
							}
						}
					}
				}
				else
				{
					break;
				}
				yield return new WaitForSeconds(0.1f);
			}

			Destroy(go);

			// If hasHappening is still true, the loop ended because the happening became
			// completable rather than disappearing.
			if (model.hasHappening)//完全に終了した時は何も表示しない
			{
				// Only the owner or a team member reports completion; then this coroutine polls
				// every 0.5 s until the model's happening is cleared.
				if (model.user.IsSameUserOrTeam(Session.current.user))
				{
					model.user.GetValue(facade.session).CompleteHappening(model);
				}

				//バックエンド側の状態が更新されるまで待つ
				while (model.happening != null)
				{
					yield return new WaitForSeconds(0.5f);
				}
			}

			Cleanup();
			yield return 0;
		}

		public void RepositionZ()
		{
			if (m_effectInstance == null) return;

			// Parenting to the building lets the offset be applied in building space using the
			// balloon root's x and y, before the effect moves back under the balloon root.
			m_effectInstance.transform.parent = building.transform;
			var temp = GetOffset();
			m_effectInstance.transform.localPosition = new Vector3(building.balloonRoot.localPosition.x + temp.x, building.balloonRoot.localPosition.y + temp.y, temp.z);

			m_effectInstance.transform.parent = building.balloonRoot;

			var tx = m_effectInstance.GetComponent<TroubleEffect>();

			tx.Panic.transform.localPosition = new Vector3(tx.Panic.transform.localPosition.x, tx.Panic.transform.localPosition.y, building.balloonRoot.localPosition.z - 100);
		}

		private void CompleteHappening()
		{
			facade.currentUser.CompleteHappening(building.buildingModel);
		}

		private void OnCallFriend()
		{
			Singleton<AlertLog>.I.AddMessage("助けを呼びました", building.balloonRoot.transform.position);
			isFriendCalled = true;
			Session.current.user.SendHappening(building.buildingModel.happening.userHappeningId);
		}

		private GameObject GetEffectPrefab(HappeningModel model)
		{
			var path = model.def.effectFilePath;
			var template = Resources.Load(path) as GameObject;
			return template;
		}

		private void OnDestroy()
		{
			Cleanup();
		}

		public override bool DispatchMultiple()
		{
			return false;
		}

		private void PlayEffect(Defs.HappeningType type)
		{
			GameObject effect = null;
			// Picks a resource effect by happening type; any unlisted type leaves effect null, and
			// the method returns early.
			switch (type)
			{
				case Defs.HappeningType.FIRE:
					{
						effect = (GameObject)GameObject.Instantiate(Resources.Load("Effects/CB_UI_FX_Skill012_A_001"));
						break;
					}
				case Defs.HappeningType.DISEASE:
					{
						effect = (GameObject)GameObject.Instantiate(Resources.Load("Effects/CB_UI_FX_Skill010_A_001"));
						break;
					}
				case Defs.HappeningType.CRIME:
					{
						effect = (GameObject)GameObject.Instantiate(Resources.Load("Effects/CB_UI_FX_Skill011_A_001"));
						break;
					}
				case Defs.HappeningType.MONSTER:
					{
						effect = (GameObject)GameObject.Instantiate(Resources.Load("Effects/CB_UI_FX_Skill010_A_001"));
						break;
					}
			}
			if (effect == null)
			{
				return;
			}

			// Local scale is saved and restored because changing the parent adjusts local scale to
			// preserve world scale.
			var tempScale = effect.transform.localScale;
			effect.transform.parent = transform;
			effect.transform.localPosition = new Vector3(0, 0, -100);
			effect.transform.localRotation = Quaternion.identity;
			effect.transform.localScale = tempScale;
		}

		protected override void OnReleaseImpl()
		{
			Cleanup();
		}
	}
}
