/*
 * Shows a countdown bar for a building's first TimeLimitAbilitModel, with a robot object from the
 * ability's effect asset attached to the bar. TryStart runs from Initialize, OnEnable and every
 * model update event. When the ability exists and the building is available, TryStart restarts the
 * Process coroutine, which redraws the bar each frame until completedAt passes and then hides it.
 * Otherwise TryStart hides the bar. TryStart also calls EmitOther(null) on the model when
 * availability or the user changes, using m_lastState and m_lastUser as the last values seen.
 */
namespace President.Grid {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using President.App;
	using President.Models;
	using UnityEngine;

	/// <summary>
	/// 自動収穫リソースが定義された自動収穫建物に取り外し可能な機能を付帯させるために使います。
	/// </summary>
	public class AutoCollectController : BuildingHandler
	{
		[Serializable]
		public class Params
		{
			[SerializeField] public BuildingBar buildingBar;
		}

		/// <summary>
		/// バーのロボット初期値座標.
		/// </summary>
		private Vector3 robotPos = new Vector3(4f, 145f, 500f);

		// コンポーネント
		private PrefabHolder<BuildingBar> m_buildingBarInstance;

		/// <summary>
		/// 追加したロボットのオブジェクト.
		/// </summary>
		private GameObject m_robot;

		/// <summary>
		/// エフェクト.
		/// </summary>
		private AssetLocation m_effect;

		/// <summary>
		/// Last user and availability seen by TryStart; these are compared on each call so that
		/// EmitOther fires only when one of them changes.
		/// </summary>
		private Users.Ref m_lastUser;
		private bool m_lastState;

		protected void Awake()
		{
			m_buildingBarInstance = new PrefabHolder<BuildingBar>(parameters.autoCollectController.buildingBar, (instance) =>
			{
				instance.Initialize(building.balloonRoot, new Vector3(0f, 50f, -1000f), BuildingBar.ProgresType.AUTO_COLLECT, BuildingBar.CompleteType.NORMAL);
				instance.Progress.inverse = true;
				// The robot load is started from the bar's setup callback, so the robot is
				// parented to this bar instance.
				this.TryAssetLoad(instance);
			});
		}

		public override void Initialize(IBuildingModel model)
		{
			TryStart();
		}

		/// <summary>
		/// ロボットのアセットのロード
		/// </summary>
		/// <param name="instance">インスタンス.</param>
		private void TryAssetLoad(BuildingBar instance)
		{
			if (this.building.buildingModel != null)
			{
				var ability = building.buildingModel.abilities.OfType<TimeLimitAbilitModel>().FirstOrDefault();
				// The load is requested only while no robot exists yet; release destroys the
				// robot.
				if (ability != null && this.m_robot == null)
				{
					SingletonBehaviour<AssetLoader>.Instance.LoadAsset(ability.GetEffectAsset(building.buildingModel), (x) =>
					{
						this.m_robot = GameObject.Instantiate(x.asset) as GameObject;
						// 生成が完了していたら
						if (instance != null)
						{
							this.m_robot.transform.parent = instance.transform;
							this.m_robot.transform.localPosition = this.robotPos;
						}
					});
				}
			}
		}

		private void TryStart()
		{
			var buildingModel = building.model as BuildingModel;
			if (buildingModel != null)
			{
				var ability = buildingModel.abilities.OfType<TimeLimitAbilitModel>().FirstOrDefault();

				// バーの表示を制御
				if (ability != null && buildingModel.available)
				{
					var effectLoc = ability.GetEffectAsset(buildingModel);
					// On the first run, or when the effect file name differs from the stored one,
					// the bar is hidden before Process shows it again. Only fileName is compared.
					if (this.m_effect == null
						|| this.m_effect.fileName != effectLoc.fileName)
					{
						this.m_buildingBarInstance.SetActive(false);
						this.m_effect = effectLoc;
					}
					// Stopping all coroutines first keeps a single Process running. Every restart
					// recomputes progress from the model's timestamps, so restarting loses
					// nothing.
					this.StopAllCoroutines();
					this.StartCoroutine(this.Process(ability));
				}
				else
				{
					this.m_buildingBarInstance.SetActive(false);
					this.m_effect = null;
				}

				// 控えめだけど最低限住人の表示をしたいのでカスイベントをねじ込む
				if (ability != null)
				{
					var newState = this.building.buildingModel.available;
					var newUser = this.building.buildingModel.user;
					// This fires when availability flips, when either user is null, or when the
					// user ids differ. With a null user it fires on every call.
					if (this.m_lastState != newState 
						|| this.m_lastUser == null 
						|| newUser == null
						|| this.m_lastUser.id != newUser.id)
					{
						this.m_lastState = newState;
						this.m_lastUser = newUser;
						this.building.buildingModel.EmitOther(null);
					}
				}
			}
			else
			{
				m_buildingBarInstance.SetActive(false);
				this.m_effect = null;
			}
		}

		// オブジェクトが見えるようになったとき
		private void OnEnable()
		{
			this.TryStart();
		}

		// 新しいイベントが来る時までプログレスバーを更新
		private IEnumerator Process(TimeLimitAbilitModel model)
		{
			m_buildingBarInstance.SetActive(true);
			var bar = m_buildingBarInstance.instance;

			// The ability is looked up again here; the result is used only to switch the bar to
			// the SP type.
			var ablility = this.building.buildingModel.abilities.OfType<TimeLimitAbilitModel>().FirstOrDefault();
			if (ablility is SkillPriceIncreasingAbilityModel)
			{
				bar.type = BuildingBar.ProgresType.SP;
			}
			bar.ProgressBar.gameObject.SetActiveWeak(true);
			// Total is the whole duration and Current is the elapsed time, both in seconds. For
			// example, with startedAt at 0 s and completedAt at 100 s, the values at 25 s are
			// Total 100 and Current 25. The bar's Progress was set to inverse in Awake.
			while (model.completedAt >= TimeProvider.time) {
				bar.Progress.Total = (model.completedAt - model.startedAt).TotalSeconds;
				bar.Progress.Current = (TimeProvider.time - model.startedAt).TotalSeconds;
				bar.Progress.UpdateProgress();
				yield return 0;
			}

			// 非表示に
			bar.ProgressBar.gameObject.SetActiveWeak(false);
			m_buildingBarInstance.SetActive(false);
			this.m_effect = null;
		}

		/// <summary>
		/// イベントでModelが変化した時
		/// </summary>
		public override void OnUpdateBuilding(BuildingModel.Event evt)
		{
			TryStart();
		}

		protected override void OnReleaseImpl()
		{
			// Destroys the robot that TryAssetLoad created.
			GameObject.Destroy(this.m_robot);
			m_buildingBarInstance.SafeSetActive(false);
			this.m_effect = null;
		}
	}
}
