using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using President.Models;
using President.Models.Defs;

namespace President.Grid
{
	/// <summary>
	/// The view of one building in the city and the host of its BuildingHandlers (sprite, bars,
	/// balloons, effects...), which are components on the same object. The view follows its
	/// model: model events are queued and handed to the handlers once a frame (a handler that
	/// does not DispatchMultiple hears only the first event of a frame). The player's commands on
	/// a building (complete, boost, store, sell...) go through here to the acting user's actions.
	/// Normal views come from the prefab cache and go back to it; their handlers are released
	/// then.
	/// </summary>
	public class Building : MonoBehaviour, IPrefabCacheHandlerRoot, ITapHandler
	{
		private static Logger logger = new Logger("ingame.grid.building");

		[SerializeField]
		private Transform m_balloonRoot;

		private GridFacade m_facade;
		private IBuildingModel m_model;
		private BuildingConfig m_config;
		private BuildingHandler[] m_handlers = new BuildingHandler[0];
		private List<BuildingModel.Event> m_events = new List<BuildingModel.Event>();
		private bool m_selected;
		private ColorContainer m_color = new ColorContainer();
		private ColorProvider m_colorProvider;

		/// <summary>
		/// The colour set on the building itself (color =) joins the colours of its handlers.
		/// </summary>
		private class ColorProvider : IColorProvider
		{
			private ColorContainer m_color;

			public ColorProvider(ColorContainer color)
			{
				m_color = color;
			}

			public ColorContainer color { get { return m_color; } }
		}

		public GridFacade facade { get { return m_facade; } }

		public IBuildingModel model { get { return m_model; } }

		/// <summary>
		/// The model as a building of the session; null for a temporary model.
		/// </summary>
		public BuildingModel buildingModel { get { return m_model as BuildingModel; } }

		public BuildingConfig config { get { return m_config; } }

		public bool initialBuilding { get; private set; }

		public bool isTemporary { get { return m_model is TemporaryBuildingModel; } }

		public Transform myTransform { get; private set; }

		/// <summary>
		/// The point over the building where balloons, bars and effects sit.
		/// </summary>
		public Transform balloonRoot
		{
			get
			{
				if (m_balloonRoot == null)
				{
					var go = new GameObject("BalloonRoot");
					go.transform.parent = transform;
					go.transform.localPosition = Vector3.zero;
					go.transform.localScale = Vector3.one;
					m_balloonRoot = go.transform;
				}
				return m_balloonRoot;
			}
		}

		public BalloonController balloon { get { return GetComponent<BalloonController>(); } }

		public SpriteController sprite { get { return GetComponent<SpriteController>(); } }

		public BuildingAnimationPlayer animationPlayer { get { return GetComponent<BuildingAnimationPlayer>(); } }

		public AreaEffectController areaEffect { get { return GetComponent<AreaEffectController>(); } }

		public RendererHook hook { get { return GetComponentInChildren<RendererHook>(); } }

		public BackBuildingViewController BackBuildingViewController { get { return GetComponent<BackBuildingViewController>(); } }

		/// <summary>
		/// Everything that colours the building: its handlers that provide a colour, and the
		/// colour set on the building itself.
		/// </summary>
		public IEnumerable<IColorProvider> colorProviders
		{
			get
			{
				if (m_colorProvider == null)
				{
					m_colorProvider = new ColorProvider(m_color);
				}
				return GetComponents<MonoBehaviour>().OfType<IColorProvider>().Concat(new IColorProvider[] { m_colorProvider });
			}
		}

		public Color color
		{
			get { return m_color.mulColor; }
			set { m_color.mulColor = value; }
		}

		public Vector2 pos { get { return m_model.pos; } }

		public Users.Ref user { get { return m_model.user; } }

		/// <summary>
		/// The screen rectangle of the building's sprite around its position, in grid-world units.
		/// </summary>
		public Rect spriteRect
		{
			get
			{
				var spriteController = sprite;
				return spriteController != null ? spriteController.spriteRect : new Rect(-50f, 0f, 100f, 100f);
			}
		}

		public bool selected
		{
			get { return m_selected; }
			set
			{
				if (m_selected == value)
				{
					return;
				}
				m_selected = value;
				// The info balloon shows while the building is selected.
				var info = m_handlers.OfType<BuildingInfoController>().FirstOrDefault();
				if (info != null)
				{
					info.SelectBuilding(m_selected);
				}
				if (m_selected)
				{
					// Selecting is what a tap on the building does.
					foreach (var handler in m_handlers)
					{
						handler.OnTap();
					}
					if (animationPlayer != null)
					{
						animationPlayer.PlaySelectAnimation();
					}
				}
				var spriteController = sprite;
				if (spriteController != null)
				{
					spriteController.UpdateSelection();
				}
			}
		}

		/// <summary>
		/// The building may be moved by the player.
		/// </summary>
		public bool isMoveable
		{
			get { return buildingModel != null && m_model.def.isMoveable; }
		}

		/// <summary>
		/// Offered as movable although its def refuses it for now (a head building in multi
		/// play), so the player is shown the move and told why it is refused.
		/// </summary>
		public bool pretendMoveable
		{
			get { return buildingModel != null && !m_model.def.isMoveable && m_model.def.type.isMoveable; }
		}

		public bool isStorable { get { return buildingModel != null && m_model.def.isStorable; } }

		public bool isSellable { get { return buildingModel != null && m_model.def.type.sellable; } }

		public bool isCompletable { get { return buildingModel != null && buildingModel.isCompletable; } }

		/// <summary>
		/// True while a flying copy of the building is played for storing it.
		/// </summary>
		public bool IsStorageAnimating { get; set; }

		public void Initialize(GridFacade facade, IBuildingModel model, BuildingConfig config, bool initialBuilding)
		{
			m_facade = facade;
			m_model = model;
			m_config = config;
			this.initialBuilding = initialBuilding;
			myTransform = transform;
			m_events.Clear();
			m_color.Reset();

			myTransform.parent = facade.transform;
			UpdatePosition();
			gameObject.SetActive(true);

			m_model.OnEvent += HandleModelEvent;
			m_handlers = GetComponents<BuildingHandler>()
				.Where(h => !h.invalidated && h.IsCapableFor(model))
				.ToArray();
			foreach (var handler in m_handlers)
			{
				try
				{
					handler.Initialize(model);
				}
				catch (Exception e)
				{
					ExceptionDebugger.DetectUnsupportedException(e);
					logger.Error("{0}: {1}", handler.GetType().Name, e);
				}
			}
			// The handlers take the model as it is with the next events, as after a change: a copy
			// shown outside the city (a staff's cut-in, a gacha prize) gets no other to load its sprite.
			m_events.Add(new BuildingModel.Event(model));
		}

		private void HandleModelEvent(BuildingModel.Event evt)
		{
			m_events.Add(evt);
		}

		private void LateUpdate()
		{
			ProcessEvents();
		}

		/// <summary>
		/// Hands the queued model events to the handlers.
		/// </summary>
		public void ProcessEvents()
		{
			if (m_events.Count == 0 || m_model == null)
			{
				return;
			}
			var events = m_events.ToArray();
			m_events.Clear();
			UpdatePosition();
			foreach (var handler in m_handlers)
			{
				if (handler == null || handler.invalidated)
				{
					continue;
				}
				var count = handler.DispatchMultiple() ? events.Length : 1;
				for (int i = 0; i < count; i++)
				{
					try
					{
						handler.OnUpdateBuilding(events[i]);
					}
					catch (Exception e)
					{
						ExceptionDebugger.DetectUnsupportedException(e);
						logger.Error("{0}: {1}", handler.GetType().Name, e);
					}
				}
			}
		}

		private void UpdatePosition()
		{
			var p = m_model.pos;
			myTransform.localPosition = GridFacade.GridToLocal(new Vector3(p.x, p.y, 0f)) + GridLayer.BUILDING.ToVector();
		}

		/// <summary>
		/// Emits an event on the model as if the model had changed.
		/// </summary>
		public void Emit(BuildingModel.EventType type, object param)
		{
			if (buildingModel != null)
			{
				buildingModel.Emit(type, param);
			}
		}

		public void OnAcquire()
		{
		}

		/// <summary>
		/// Back to the cache: the handlers are released and the model is let go.
		/// </summary>
		public void OnRelease()
		{
			ProcessEvents();
			if (m_model != null)
			{
				m_model.OnEvent -= HandleModelEvent;
			}
			foreach (var handler in m_handlers)
			{
				if (handler != null)
				{
					handler.Release();
				}
			}
			m_handlers = new BuildingHandler[0];
			m_events.Clear();
			m_selected = false;
			IsStorageAnimating = false;
		}

		private void OnDestroy()
		{
			if (m_model != null)
			{
				m_model.OnEvent -= HandleModelEvent;
			}
		}

		// -------------------------------------------------------------------------
		// Showing

		public void Show()
		{
			SetVisible(true);
		}

		public void Hide()
		{
			SetVisible(false);
		}

		private void SetVisible(bool visible)
		{
			foreach (var renderer in GetComponentsInChildren<Renderer>(true))
			{
				renderer.enabled = visible;
			}
			foreach (var collider in GetComponentsInChildren<Collider>(true))
			{
				collider.enabled = visible;
			}
			balloonRoot.gameObject.SetActive(visible);
		}

		public void StartTapEffect()
		{
			if (animationPlayer != null)
			{
				animationPlayer.PlaySelectAnimation();
			}
		}

		/// <summary>
		/// The balloon control shown over the building, or null.
		/// </summary>
		public Button GetBalloon()
		{
			return balloonRoot.GetComponentsInChildren<Button>().FirstOrDefault(b => b.gameObject.activeInHierarchy);
		}

		/// <summary>
		/// A balloon is shown over the building.
		/// </summary>
		public bool hasBalloon { get { return GetBalloon() != null; } }

		/// <summary>
		/// The balloon shown is the one for collecting finished products.
		/// </summary>
		public bool hasProductBalloon
		{
			get { return buildingModel != null && buildingModel.isCollectableProductItem && hasBalloon; }
		}

		/// <summary>
		/// The view shows no building of the session (a temporary or display-only model).
		/// </summary>
		public bool isNotActualBuilding { get { return buildingModel == null; } }

		/// <summary>
		/// Can be touched: it has a model, is shown and is not flying off to the storage.
		/// </summary>
		public bool isTouchable
		{
			get { return m_model != null && gameObject.activeInHierarchy && !IsStorageAnimating && balloonRoot.gameObject.activeSelf; }
		}

		/// <summary>
		/// Shows model instead of the current one (null lets the current one go): the handlers
		/// are released and, for a new model, initialized again with the same facade and config.
		/// </summary>
		public void SetModel(IBuildingModel model)
		{
			if (m_model != null)
			{
				OnRelease();
				m_model = null;
			}
			if (model != null && m_facade != null)
			{
				Initialize(m_facade, model, m_config ?? BuildingConfig.GetNormal(model), initialBuilding);
			}
		}

		/// <summary>
		/// Takes taps while shown; a temporary building only when its model takes input.
		/// </summary>
		public bool RespondTo()
		{
			if (!gameObject.activeInHierarchy)
			{
				return false;
			}
			var temporary = m_model as TemporaryBuildingModel;
			return temporary == null || temporary.canInput;
		}

		/// <summary>
		/// The user who owns the building in the current session, or null.
		/// </summary>
		public UserModel SearchOwnerUserModel()
		{
			var owner = m_model.user;
			if (owner == null || m_facade == null || m_facade.session == null)
			{
				return null;
			}
			return owner.GetValue(m_facade.session);
		}

		// -------------------------------------------------------------------------
		// Commands of the acting user

		private UserModel actingUser { get { return m_facade.currentUser; } }

		public void Complete()
		{
			actingUser.Complete(buildingModel);
		}

		/// <summary>
		/// Completes the construction at once for the gold its remaining time costs.
		/// </summary>
		public void CompleteNow()
		{
			actingUser.CompleteNow(buildingModel, PriceModel.TimeBoostGold(buildingModel.buildingTimeRemainings));
		}

		public void PromoteComplete()
		{
			actingUser.PromoteComplete(buildingModel);
		}

		public void PromoteCompleteNow()
		{
			var remaining = buildingModel.promotion.GetRemainingTime(buildingModel);
			actingUser.PromoteCompleteNow(buildingModel, PriceModel.TimeBoostGold(remaining));
		}

		public void CancelBuild()
		{
			actingUser.Cancel(buildingModel);
		}

		public void Sale()
		{
			actingUser.Sale(buildingModel);
		}

		public void Collect()
		{
			actingUser.Collect(buildingModel);
		}

		/// <summary>
		/// Boosts the coins of every building the action names, for the city's user.
		/// </summary>
		public static void BoostAllCoin(BoostAllCoinAction action)
		{
			var facade = SingletonBehaviour<GridFacade>.Instance;
			if (facade == null || facade.currentUser == null)
			{
				return;
			}
			facade.currentUser.BoostAllCoin(action);
		}

		/// <summary>
		/// Collects the finished products of the building.
		/// </summary>
		public void ProduceCollect()
		{
			actingUser.ProduceComplete(buildingModel);
		}

		public void Release()
		{
			actingUser.Release(buildingModel);
		}

		public void ReleaseWithGold()
		{
			actingUser.ReleaseWithGold(buildingModel);
		}

		public void ReleaseWithCoin()
		{
			actingUser.ReleaseWithCoin(buildingModel);
		}

		public void BoostCoin()
		{
			actingUser.BoostCoin(buildingModel);
		}

		public void BoostProduct()
		{
			actingUser.BoostProduct(buildingModel);
		}

		public void BoostCollectItem()
		{
			actingUser.BoostCollectItem(buildingModel);
		}

		public void BoostActiveSkill()
		{
			actingUser.BoostActiveSkill(buildingModel);
		}

		/// <summary>
		/// There is no action for finishing fishing at once; the request is logged and dropped.
		/// </summary>
		public void BoostFishing()
		{
			logger.Error("fishing boost is not available: {0}", m_model.name);
		}

		/// <summary>
		/// There is no action for shortening fishing with tickets; the request is logged and
		/// dropped.
		/// </summary>
		public void FasterFishing(List<ItemModel> items)
		{
			logger.Error("fishing tickets are not available: {0}", m_model.name);
		}

		public void FasterCompleteTime(List<ItemModel> items)
		{
			actingUser.FasterComplete(buildingModel, TicketPrice(items));
		}

		public void FasterPromoteTime(List<ItemModel> items)
		{
			actingUser.FasterPromotion(buildingModel, TicketPrice(items));
		}

		public void FasterProduct(List<ItemModel> items)
		{
			actingUser.FasterProduct(buildingModel, TicketPrice(items));
		}

		public void FasterCollectItem(List<ItemModel> items)
		{
			actingUser.FasterCollectItem(buildingModel, TicketPrice(items));
		}

		public void FasterCoin(List<ItemModel> items)
		{
			actingUser.FasterCoin(buildingModel, TicketPrice(items));
		}

		public void FasterActiveSkill(List<ItemModel> items)
		{
			actingUser.FasterActiveSkill(buildingModel, TicketPrice(items));
		}

		/// <summary>
		/// Stores the building when there is room in the storage; without room the player is told
		/// (and, when askExpand, offered to expand the storage) and nothing is stored.
		/// </summary>
		public void TryStorage(bool askExpand, Action onStorable)
		{
			if (actingUser.storageBuildings.Addable(1))
			{
				onStorable();
				return;
			}
			var message = GameString.GetString(Message.Common_msg.STORAGE_ALERT_LIMIT);
			if (askExpand && !m_facade.session.isMulti)
			{
				GameUI.Instance.ShowConfirmPanel(message, () => GameUI.Instance.ShowExpandBuildingStorage(), () => { });
			}
			else
			{
				GameUI.Instance.ShowAlertDialog(GameString.GetString(Message.Common_msg.STORAGE_ALERT_LIMIT_ERROR), () => { });
			}
		}

		public void Store()
		{
			actingUser.Store(buildingModel);
		}

		private static PriceModel TicketPrice(List<ItemModel> items)
		{
			return new PriceModel(0L, 0, 0L, items);
		}
	}
}
