/*
 * Fades or hides a building according to the camera view. When the building counts as hidden, its
 * renderers are switched off and a ground outline (FieldRange) is drawn in their place.
 * HandleChangeVisibility, subscribed in Initialize, registers this component with
 * BackBuildingViewManager while the building's hook is visible. Apply picks a target colour
 * through GetColor and pushes it through UpdateColor. It sets m_shouldIgnore when alpha is below 1
 * or forced, and Toggle then swaps renderers, ground, promotion effect and balloon lock. The
 * ICollisionIgnorer and IColorProvider members expose m_shouldIgnore and m_color.
 */
namespace President.Grid {
	using UnityEngine;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using President.Models;
	using President.Tweening;

	/// <summary>
	/// 高視点時には完全に非表示にして，通常視点では半透明にします。
	/// </summary>
	public class BackBuildingViewController : BuildingHandler, ICollisionIgnorer, IColorProvider
	{
		/// <summary>
		/// Renderers carrying this tag are never switched off by SaveAndEraseRenderers.
		/// </summary>
		public const string protectTag = "ProtectFromBackbuildingView";

		#region ICollisionIgnorer
		/// <summary>
		/// True while BackBuildingViewManager manages this component. HandleChangeVisibility sets
		/// and clears it, and release resets it.
		/// </summary>
		bool m_registered;
		bool m_shouldIgnore;

		bool ICollisionIgnorer.shouldIgnore
		{
			get
			{
				return this.m_shouldIgnore;
			}
		}
		#endregion

		#region IColorProvider
		private ColorContainer m_color = new ColorContainer();

		ColorContainer IColorProvider.color
		{
			get
			{
				return this.m_color;
			}
		}
		#endregion

		public bool isForcedAlpha;
		PrefabHolder<FieldRange> m_ground;
		PromotionController promotionController;
		AreaEffectController areaEffectController;
		Animation[] animations;

		private float alpha = 1.0f;
		private float alphaOld = 1.0f;
		Color m_groundColor = Color.white;

		/// <summary>
		/// The value is stored in every case but reaches the ground only while it is active. When
		/// the ground is next built, the holder callback overwrites it with GetGroundColor().
		/// </summary>
		public Color groundColor
		{
			get
			{
				return this.m_groundColor;
			}
			set
			{
				if (this.m_ground != null && this.m_ground.isActive)
				{
					m_ground.instance.color = value;
				}
				this.m_groundColor = value;
			}
		}

		Color m_forgroundColor = Color.white;

		/// <summary>
		/// Write-only; each assignment re-runs Apply immediately.
		/// </summary>
		public Color forgroundColor
		{	
			set
			{
				this.m_forgroundColor = value;
				this.Apply();
			}
		}

		/// <summary>
		/// 規定のレンダラ状態を保存するやつです。
		/// </summary>
		List<CTuple<bool, Renderer>> m_renderers = new List<CTuple<bool, Renderer>>();

		void Awake()
		{
			promotionController = GetComponent<PromotionController>();
			areaEffectController = GetComponent<AreaEffectController>();
			
			animations = GetComponentsInChildren<Animation>();
		}

		bool m_toBeDestroyed;

		/// <summary>
		/// The ground holder's callback initializes the FieldRange with this model and transform.
		/// It then colours the FieldRange from GetGroundColor and stores that colour as
		/// m_groundColor.
		/// </summary>
		public override void Initialize(IBuildingModel model)
		{
			m_toBeDestroyed = false;
			this.isForcedAlpha = false;
			this.m_forgroundColor = this.facade.buildingParameters.color.SemiTransparentColor;
			this.building.hook.OnChangeState += HandleChangeVisibility;

			m_ground = new PrefabHolder<FieldRange>(SingletonBehaviour<GridFacade>.Instance.buildingRegionPrefab, instance => {
				instance.Initialize(SingletonBehaviour<GridFacade>.Instance, model, transform);
				instance.color = this.m_groundColor = GetGroundColor();
			});
		}

		/// <summary>
		/// In a multiplayer session, a building with a user and a found owner uses the owner's
		/// building colour. Every other case uses ReservedColor. Either way, alpha is forced to 0
		/// when isForcedAlpha is set, so an owner colour with alpha 0.8 becomes 0.0.
		/// </summary>
		public Color GetGroundColor()
		{
			var color = Color.white;
			if (Session.current.isMulti)
			{
				if (building.buildingModel != null && building.buildingModel.user != null)
				{
					var ownerUserModel = building.SearchOwnerUserModel();
					if (ownerUserModel != null)
					{
						color = ownerUserModel.buildingColor.color;
						return new Color(color.r, color.g, color.b, this.isForcedAlpha == false ? color.a : 0.0f);
					}
				}
			}
			color = this.facade.buildingParameters.color.ReservedColor;
			return new Color(color.r, color.g, color.b, this.isForcedAlpha == false ? color.a : 0.0f);
		}

		/// <summary>
		/// Building の変更イベントじゃ。
		/// </summary>
		public override void OnUpdateBuilding(BuildingModel.Event evt)
		{
			// 道ユニットには建てることはできない仕様なので道ユニットは除外処理
			if(!this.building.isTemporary && this.building.model.def.isKindOfRoad)	
			{	
				// Only temporary road units get past this point.
				return;
			}
			
			if (evt.type == BuildingModel.EventType.VISIBILITY_CHANGED)
			{
				// A model that is not visible puts the building into back mode through
				// Toggle(true).
				this.Toggle(!this.building.buildingModel.visible);
			}
		}

		/// <summary>
		/// 表示モード切替
		/// </summary>
		bool m_curFlag;
		/// <summary>
		/// True while this component holds the balloon lock, so that each Lock is paired with
		/// exactly one Unlock.
		/// </summary>
		bool m_locked;

		/// <summary>
		/// Toggle(true) shows the ground with the rotated shape, hides renderers and the promotion
		/// effect, and locks the balloon; Toggle(false) undoes each step. Because m_curFlag starts
		/// false, a first call with false does nothing.
		/// </summary>
		void Toggle(bool flag)
		{
			// 前と同じモードなら何もしない
			if (m_curFlag == flag)
			{
				return;
			}
			m_curFlag = flag;

			this.m_ground.SetActive(flag);
			if (flag)
			{
				m_ground.instance.Show(building.model.GetRotatedShape(), false);
			}

			if (!flag)
			{
				this.RestoreRendererStates();
				this.SetPromotionEffect(true);
				if (this.building.balloon != null && this.m_locked)
				{
					this.building.balloon.Unlock();
					this.m_locked = false;
				}
			}
			else
			{
				// Restoring first empties m_renderers, so the list holds only the renderers
				// switched off in this pass.
				this.RestoreRendererStates();
				this.SaveAndEraseRenderers();
				this.SetPromotionEffect(false);
				if (this.building.balloon != null && this.m_locked == false)
				{
					this.m_locked = true;
					this.building.balloon.Lock();
				}
			}
		}

		/// <summary>
		/// The ground renderer, protected-tag renderers and renderers that are already disabled are
		/// skipped, so restoring re-enables only what this method turned off.
		/// </summary>
		void SaveAndEraseRenderers()
		{
			var groundRenderer = m_ground.instance == null ? null : m_ground.instance.Range.renderer;
			foreach (var r in GetComponentsInChildren<Renderer>())
			{
				if (r == groundRenderer)
				{
					continue;
				}
				if (r.tag == BackBuildingViewController.protectTag)
				{
					continue;
				}
				if (r.enabled == false)
				{
					continue;
				}
				m_renderers.Add(CTuple.Create(r.enabled, r));
				r.enabled = false;
			}
		}

		void RestoreRendererStates()
		{
			m_renderers.Clear(x =>
			{
				// A destroyed Renderer compares as false in Unity, so entries whose object has
				// gone are skipped.
				if (x.second)
				{
					x.second.enabled = x.first;
				}
			});
		}

		/// <summary>
		/// The running colour tween is kept here so a new fade can stop it and two fades never run
		/// together.
		/// </summary>
		TweeningContext<float> m_lastTweener;

		/// <summary>
		/// 彩度、コントラスト補正を整えます。
		/// </summary>
		/// <param name="color">色</param>
		private void AnimateColor(Color color)
		{
			var from = this.m_color.mulColor;
			var to = color;
			if (this.m_lastTweener != null)
			{
				this.m_lastTweener.Stop();
			}
			if (from != to)
			{
				// This is a 0.2 s easeOutExpo fade from the current mulColor, stepped every third
				// frame, with a random start delay of up to 0.2 s per building. Each step calls
				// Toggle.
				this.m_lastTweener = this.Tween01(0.2f, x => this.ApplyAnimatedColor(x, from, to), Methods.easeOutExpo)
							 			.FrameSkip(3)
							 			.Delay(UnityEngine.Random.Range(0.0f, 0.2f));
			}
			// The ignore flag follows the target colour at once, before the fade finishes.
			this.m_shouldIgnore = ((to.a < 1.0f) || this.isForcedAlpha);
		}

		void ApplyAnimatedColor(float f, Color from, Color to)
		{
			var newColor = Color.Lerp(from, to, f);
			this.UpdateColor(newColor);
			this.alpha = newColor.a;
			Toggle(this.m_shouldIgnore);
		}

		public void Apply()
		{
			// OnReleaseImpl sets this flag through OnDestroy, and Initialize clears it, so a
			// released component ignores Apply until it is set up again.
			if (this.m_toBeDestroyed)
			{
				return;
			}

			// Unity's bool operator on this returns false once the component is destroyed.
			if (this)
			{
				var color = this.GetColor();
				this.UpdateColor(color);
				this.alpha = color.a;
				this.m_shouldIgnore = ((color.a < 1.0f) || this.isForcedAlpha);
				Toggle(this.m_shouldIgnore);
			}
		}

		void SetPromotionEffect(bool enable)
		{
			if (promotionController == null)
			{
				return;
			}

			// The area effect is switched only while the promotion controller is in its
			// EffectState.
			if (!(promotionController.currentState is PromotionControllerStates.EffectState))
			{
				return;
			}

			if (areaEffectController == null)
			{
				return;
			}

			areaEffectController.enableEffect = enable;
		}

		/// <summary>
		/// 裏側で動かないアニメーションを復帰させるやつ
		/// </summary>
		void Update()
		{
			// alphaOld is updated after the check, so UpdateAnimations sees a change only in the
			// first frame after alpha moves. For example, alpha going from 0 to 0.5 plays the
			// animations once.
			UpdateAnimations();
			alphaOld = alpha;
		}

		/// <summary>
		/// アニメーションの定期再生じゃ
		/// </summary>
		void UpdateAnimations()
		{
			if (alphaOld == alpha)
			{
				return;
			}

			if (alpha <= 0)
			{
				return;
			}

			if (animations == null)
			{
				return;
			}

			if (animations.Length == 0)
			{
				return;
			}

			foreach (var animation in animations)
			{
				animation.Play();
			}
		}

		Color GetColor()
		{
			// Checks run in priority order. An invalidated building is opaque. In hideWithoutRoad
			// mode, roads are opaque and the rest get the foreground colour. While the manager is
			// active, the colour is opaque or fully transparent according to IsVisibleViewMode.
			// Otherwise the building is opaque.
			if (this.invalidated)
			{
				return Color.white;
			}

			if (SingletonBehaviour<BackBuildingViewManager>.Instance.hideWithoutRoad)
			{
				if (building.model.def.isKindOfRoad)
				{
					return Color.white;
				}
				return this.m_forgroundColor;
			}

			if (SingletonBehaviour<BackBuildingViewManager>.Instance.isActive)
			{
				if (IsVisibleViewMode())
				{
					return Color.white;
				}
				else
				{
					return new Color(1.0f, 1.0f, 1.0f, 0.0f);
				}
			}

			return Color.white;
		}

		public bool IsVisibleViewMode()
		{
			var centerPos = SingletonBehaviour<BackBuildingViewManager>.Instance.centerGridPos;
			// The front position is shifted by (-0.5, 0.5) before comparison. For example, center
			// (3, 5) and front (4, 4) give (3.5, 4.5); 3 <= 3.5 and 5 >= 4.5, so the building is
			// visible.
			var foreFrontpos = building.model.GetForeFrontPos() + new Vector2(-0.5f, 0.5f);
			 
			// true なら 表示 false なら非表示
			var res = centerPos.x <= foreFrontpos.x && centerPos.y >= foreFrontpos.y;

			return res || building.model.def.isKindOfRoad;
		}

		void HandleChangeVisibility()
		{
			try
			{
				// Unity's null check is used so a destroyed building or hook ends the handler
				// quietly.
				if (!this.building)
				{
					return;
				}

				if (!this.building.hook)
				{
					return;
				}

				if (this.m_registered == false && this.building.hook.visible)
				{
					SingletonBehaviour<BackBuildingViewManager>.Instance.Manage(this);
					this.m_registered = true;
				}
				else if (this.m_registered == true && this.building.hook.visible == false)
				{
					SingletonBehaviour<BackBuildingViewManager>.Instance.Unmanage(this);
					this.m_registered = false;
				}
			}
			catch (Exception e)
			{
				// Exceptions are logged here and do not leave the OnChangeState event.
				ExceptionDebugger.DetectUnsupportedException(e);
				logger.Error("error: {0}", e);
			}
		}

		protected void OnDestroy()
		{
			this.m_toBeDestroyed = true;

			// The handler is unsubscribed and unmanaged only when this component is registered and
			// the manager still exists.
			if (m_registered && SingletonBehaviour<BackBuildingViewManager>.Instance)
			{
				this.building.hook.OnChangeState -= HandleChangeVisibility;
				SingletonBehaviour<BackBuildingViewManager>.Instance.Unmanage(this);
			}

			if (this.m_ground != null)
			{
				this.m_ground.SetActive(false);
			}
		}

		protected override void OnReleaseImpl()
		{
			// アニメーション停止
			if (animations != null)
			{
				foreach (var animation in animations)
				{
					animation.Stop();
				}
			}

			m_groundColor = Color.white;
			m_forgroundColor = Color.white;
			m_color.Reset();
			this.isForcedAlpha = false;
			alpha = 1.0f;
			alphaOld = 1.0f;
			// Release reuses OnDestroy, which also sets m_toBeDestroyed and hides the ground, and
			// then clears the registration flag itself.
			this.OnDestroy();
			m_registered = false;
			m_shouldIgnore = false;
		}
	}
}
