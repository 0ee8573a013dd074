using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

using President;
using President.Models;
using President.Models.Defs;
using President.Tutorial;
using President.Grid;
using President.Binders;
using President.App;
using President.App.MainStates;
using President.Models.Apis;
using President.UI;
using President.ViewModels;
using President.Game;
using President.Views;
using President.Tweening;
using Game.Scripts.UI;
using Assets.President.ViewModels;
using Object = UnityEngine.Object;

/// <summary>
/// HUD panel that also owns its own lightweight state machine through IHasStateHolder; the nested
/// GameUIState subclasses at the bottom of the class are the states it enters.
/// </summary>
public class GameUI : Panel, IHasStateHolder
{
	/// <summary>
	/// View model of the buyout window currently open; created in ShowNpcPurchase and read by
	/// StartBuyout, CloseBuyout, the branch stepping handlers and CloseBuyoutWindow, so those only
	/// work after a window has been opened.
	/// </summary>
	private BuyoutWindowViewModel m_buyoutWindowViewModel;
	/// <summary>
	/// Pending requests for what the build panel should open on next. ShowBuild consumes at most
	/// one of them per call, in the order building, item, category, gacha, menu index, and leaves
	/// the rest for a later call.
	/// </summary>
	private BuildingDef m_scheduledBuilding;
	private IStoreDef m_scheduledItem;
	private StoreCategoryGroupDef m_scheduledCategory;
	private int? m_scheduledGacha;
	private int? m_scheduledMenuIndex;

	[SerializeField]
	protected ThankYou m_thankYou;

	/// <summary>
	/// Set in Awake; many callbacks in this class go through Instance rather than this, so only one
	/// GameUI is expected to be awake at a time.
	/// </summary>
	public static GameUI Instance;

	public GameObject BuyGrid;
	public ConstructButtons ConstructButton;
	public StorageButtons SingleStorageButton;
	public StorageButtons MultiStorageButton;
	public MenuControl MenuButton;
	public ButtonToggle ChatButton;
	public AttackerSelector AttackerSelector;
	public Button ViewButton;

	[SerializeField]
	private ButtonSmoothToggle BtnBuildingModity;
	[SerializeField]
	private AnimatedButtons InformationButtons;
	[SerializeField]
	private PvPEventInfoHeader m_pvpEventInfoHeader;

	public GameObject BuildingConstructPanel;
	public GameObject ProduceButton;
	public GameObject BtnStaff;
	public GameObject BtnReleaseStaff;
	public ProgressBar ExpBar;
	public ButtonToggle UITabButton;
	public AreaDirectionArrowTab AreaDirectionArrowButton;

	/// <summary>
	/// Every GameUIElement under this object, inactive ones included, gathered once in
	/// RetrieveAnimatedButtons.
	/// </summary>
	private GameUIElement[] m_elements;
	/// <summary>
	/// One controller per distinct element behaviour; states lock and unlock these, and LateUpdate
	/// pushes their result to the matching elements.
	/// </summary>
	private VisibilityController[] m_elementControllers;
	/// <summary>
	/// Global hide switch for the HUD; its callback ToggleVisibility hides or restores the
	/// construct button whenever the lock state changes.
	/// </summary>
	private Locker m_visibilityLocker;

	[SerializeField]
	protected GameObject populationRoot;
	[SerializeField]
	protected tk2dCameraAnchor populationAnchor;
	[SerializeField]
	protected tk2dTextMesh populationIcon;
	[SerializeField]
	protected tk2dBaseSprite populationProgressGauge;
	[SerializeField]
	protected tk2dTextMesh goldCurrentValue;
	[SerializeField]
	protected PeopleBar m_peopleBar;
	[SerializeField]
	private GameUIAnchors anchors;
	[SerializeField]
	private MultiUI multiUI;
	[SerializeField]
	private TrashBox trashBox;
	[SerializeField]
	private GameObject snowEffect;

	public bool isAlert;
	public bool newGachaUI;

	/// <summary>
	/// Signed population change of the running effect; its sign selects the stretch animation (zero
	/// or more) or the shake animation (negative).
	/// </summary>
	private long m_currentPopulationAnimeValue;
	/// <summary>
	/// Flips on every update of the negative effect so the shake offset alternates left and right.
	/// </summary>
	private bool m_isLeftPopulationShake;

	private StateHolder m_stateHolder = new StateHolder();
	/// <summary>
	/// Behaviours forced visible for a limited time, mapped to seconds left; filled by
	/// TemporaryShow and counted down by CheckTemporaryShowing.
	/// </summary>
	private Dictionary<GameUIElement.Behaviour, float> temporaryShowing = new Dictionary<GameUIElement.Behaviour, float>();
	/// <summary>
	/// Resting position of the population root, captured in Awake and restored before and after
	/// each population effect so shaking never leaves a drift.
	/// </summary>
	private Vector3 m_populationRootDefaultLocalPosition = Vector3.zero;
	private Color m_goldAnimColor = Color.white;

	/// <summary>
	/// Marker names indexed by the session's team number in CreatePopulationSphere, so the first
	/// entry serves team 0 and the second team 1.
	/// </summary>
	private static readonly string[] s_teamIds = new string[] { "TEAM_GREEN_POPULATION", "TEAM_BLUE_POPULATION" };

	public event System.Action<BuildingModel> OnShipping;
	public event System.Action<BuildingModel> OnMarket;
	public event System.Action<BuildingModel> OnRemodel;
	public event System.Action<BuildingModel> OnStation;
	public event System.Action OnExchange;
	public event System.Action<UserModel, Building> OnInfoWindow;
	public event System.Action OnBirthFinished;

	/// <summary>
	/// The locker is built here rather than in Awake so that visibilityLocker is usable even before
	/// the component wakes.
	/// </summary>
	public GameUI()
	{
		m_visibilityLocker = new Locker(ToggleVisibility).SetLabel("GameUIVisibility");
	}

	IStateHolder IHasStateHolder.GetStateHolder()
	{
		return m_stateHolder;
	}

	/// <summary>
	/// Opens the buyout window for the building selected on the grid. A promotion material is
	/// swapped for its base building first, and buildings the current user cannot buy out are
	/// ignored. The window element is found among m_elements by its BUYOUT_WINDOW behaviour and
	/// bound to a fresh view model whose yes, no and branch arrows route back to this class; the
	/// camera then moves to the target, the target is highlighted and the HUD enters
	/// BuyoutSelectViewing.
	/// </summary>
	public void ShowNpcPurchase()
	{
		var building = SingletonBehaviour<GridInput>.Instance.selectedBuilding;
		if (building.buildingModel.toBePromotedAsMaterial)
		{
			building = facade.Retrieve(building.buildingModel.basePromotionModel);
		}
		if (!building.buildingModel.IsPossibleToBuyout(facade.currentUser)) return;

		var window = m_elements.Where((x) => x.behaviour == GameUIElement.Behaviour.BUYOUT_WINDOW).FirstOrDefault();
		m_buyoutWindowViewModel = new BuyoutWindowViewModel(building.buildingModel, facade.currentUser);
		m_buyoutWindowViewModel.OnYes += StartBuyout;
		m_buyoutWindowViewModel.OnNo += CloseBuyout;
		m_buyoutWindowViewModel.OnLeft += BeforeBranch;
		m_buyoutWindowViewModel.OnRight += AfterBranch;
		window.GetComponent<BindingContext>().viewModel = m_buyoutWindowViewModel;
		FocusBranch(building.buildingModel);
		LightUpBranch(building.buildingModel);
		BuyoutSelect();
	}

	/// <summary>
	/// Handler for the window's yes. Payability is checked against the view model price; when it
	/// fails, only the insufficient-funds panel is shown and the window stays open. On success the
	/// area setting decides between a per-user buyout and a buyout of the selected branch, both
	/// passing the IsBuyout roll, the coin amount and the fixed buyout time.
	/// </summary>
	private void StartBuyout()
	{
		var price = m_buyoutWindowViewModel.price;
		var buyoutTime = m_buyoutWindowViewModel.targetBuilding.GetFixedBuyoutTime();
		var payable = facade.currentUser.IsPayable(price);
		if ((bool)payable)
		{
			if (Session.current.areaSetting.buyoutByUser)
			{
				var user = facade.currentUser;
				user.BuyoutByUser(m_buyoutWindowViewModel.targetBuilding, IsBuyout(), (long)price.coin, buyoutTime);
			}
			else
			{
				facade.currentUser.Buyout(m_buyoutWindowViewModel.targetBuilding, m_buyoutWindowViewModel.selectBranch, IsBuyout(), (long)price.coin, buyoutTime);
			}
			// OnNo is detached before View() so the closing window cannot also run CloseBuyout;
			// View() leaves BuyoutSelectViewing, whose LeaveImpl turns off the branch highlight,
			// and only after that is the view model disposed.
			m_buyoutWindowViewModel.OnNo -= CloseBuyout;
			View();
			m_buyoutWindowViewModel.Dispose();
		}
		else
		{
			ShowInsufficient(payable);
		}
	}

	/// <summary>
	/// Handler for the window's no: same teardown as a successful buyout, without any purchase.
	/// </summary>
	private void CloseBuyout()
	{
		m_buyoutWindowViewModel.OnNo -= CloseBuyout;
		View();
		m_buyoutWindowViewModel.Dispose();
	}

	/// <summary>
	/// Steps the selection to the previous branch: the old branch loses its highlight before the
	/// index changes, because selectBranch is read through the index, then the new branch is
	/// highlighted and focused and the window is marked dirty to redraw.
	/// </summary>
	private void BeforeBranch()
	{
		LightOffBranch(m_buyoutWindowViewModel.selectBranch);
		m_buyoutWindowViewModel.selectBranchNumber--;
		LightUpBranch(m_buyoutWindowViewModel.selectBranch);
		FocusBranch(m_buyoutWindowViewModel.selectBranch);
		m_buyoutWindowViewModel.SetDirty();
	}

	/// <summary>
	/// Mirror of BeforeBranch, stepping the selection index up by one.
	/// </summary>
	private void AfterBranch()
	{
		LightOffBranch(m_buyoutWindowViewModel.selectBranch);
		m_buyoutWindowViewModel.selectBranchNumber++;
		LightUpBranch(m_buyoutWindowViewModel.selectBranch);
		FocusBranch(m_buyoutWindowViewModel.selectBranch);
		m_buyoutWindowViewModel.SetDirty();
	}

	/// <summary>
	/// Finds the grid building object for a model by a linear scan of all buildings; a model with
	/// no building on the grid is ignored.
	/// </summary>
	private void FocusBranch(BuildingModel branch)
	{
		var building = facade.buildings.Where((x) => x.buildingModel == branch).FirstOrDefault();
		if (building == null) return;
		SingletonBehaviour<GridCamera>.Instance.MoveTo(building);
	}

	/// <summary>
	/// Highlights the grid building for a model; a model not on the grid is ignored.
	/// </summary>
	private void LightUpBranch(BuildingModel branch)
	{
		var building = facade.buildings.Where((x) => x.buildingModel == branch).FirstOrDefault();
		if (building == null) return;
		building.selected = true;
	}

	/// <summary>
	/// Removes the highlight from the grid building for a model; a model not on the grid is
	/// ignored.
	/// </summary>
	private void LightOffBranch(BuildingModel branch)
	{
		var building = facade.buildings.Where((x) => x.buildingModel == branch).FirstOrDefault();
		if (building == null) return;
		building.selected = false;
	}

	/// <summary>
	/// Called from BuyoutSelectViewing.LeaveImpl so that any exit from buyout selection clears the
	/// branch highlight.
	/// </summary>
	private void CloseBuyoutWindow()
	{
		LightOffBranch(m_buyoutWindowViewModel.selectBranch);
	}

	/// <summary>
	/// Decides the buyout outcome flag. When the FORCE_BUYOUT_SUCCESS feature is unavailable the
	/// result is always true. Otherwise a uniform roll in [0, 1] is compared with the window's rate
	/// in percent: with currentRate 30, a roll of 0.25 passes (0.25 ≤ 0.30) and a roll of 0.42
	/// fails.
	/// </summary>
	private bool IsBuyout()
	{
		if (!facade.features[FeatureType.FORCE_BUYOUT_SUCCESS].isAvailable) return true;
		if (UnityEngine.Random.Range(0f, 1f) <= m_buyoutWindowViewModel.currentRate / 100f) return true;
		return false;
	}

	protected PanelManager panelManager
	{
		get { return SingletonBehaviour<PanelManager>.Instance; }
	}

	private static GridFacade facade
	{
		get { return SingletonBehaviour<GridFacade>.Instance; }
	}

	/// <summary>
	/// Adds the level-up style button for a building to show. With a promotion context it adds
	/// "upgrade2" when the promotion is executable and payable, otherwise "upgrade", and adds
	/// nothing in pseudo sessions or when the promotion level is above the user's level. Without
	/// one it adds "levelup2" or "levelup" by payability of the next level's price, but only when a
	/// next level exists, the session is not pseudo and the building is not a head building in a
	/// non-team multiplayer session.
	/// </summary>
	private void TryShowLevelUpButtons(List<string> show, BuildingModel buildingModel)
	{
		var promotion = buildingModel.promotionContext;
		if (promotion != null)
		{
			if (!Session.current.isPseudo && !(buildingModel.promotionContext.promotion.level > facade.currentUser.level))
			{
				show.Add(promotion.executable && (bool)facade.currentUser.IsPayable(promotion.promotion) ? "upgrade2" : "upgrade");
			}
		}
		else
		{
			bool isHead = buildingModel.IsHead() && (Session.current.isMulti && !Session.current.isTeamMulti);
			var next = buildingModel.buildingParam.GetNext();
			if (next != null && !isHead && !Session.current.isPseudo)
			{
				show.Add((bool)facade.currentUser.IsPayable(next.levelUpPrice) ? "levelup2" : "levelup");
			}
		}
	}

	/// <summary>
	/// Builds the list of shown and disabled action buttons for the last selected building and
	/// passes them to the animated button bar. Not-actual buildings are ignored and promotion
	/// materials are swapped for their base. The shown set depends on session mode and ownership,
	/// and the disabled set is then grown from building state and feature flags; a button may
	/// appear in both lists.
	/// </summary>
	public void ShowInformationButtons()
	{
		var building = SingletonBehaviour<GridInput>.Instance.lastSelectedBuilding;
		if (building == null || building.isNotActualBuilding) return;
		if (building.buildingModel.toBePromotedAsMaterial)
		{
			building = facade.Retrieve(building.buildingModel.basePromotionModel);
		}
		// Selecting a building while choosing a buyout branch leaves that mode first, which also
		// clears the branch highlight.
		if (m_stateHolder.state is BuyoutSelectViewing)
		{
			View();
		}
		// A waterway that cannot be removed only logs the reason and plays the error sound; the
		// buttons are still built below.
		if (building.buildingModel.isWaterway)
		{
			var removable = building.buildingModel.parent.IsRemovable(building.buildingModel);
			if (!removable)
			{
				Singleton<AlertLog>.I.AddMessage(removable.GetMsg());
				Singleton<SoundManager>.Instance.PlaySE("003_tap_error", -1f, 0f, false);
			}
		}
		// Bet sessions show an empty bar.
		if (Session.current.isBet)
		{
			_ShowInformationButtons(Enumerable.Empty<string>(), Enumerable.Empty<string>());
			return;
		}

		var show = new List<string>();
		var disabled = new List<string>();
		bool stopping = false;
		var model = building.buildingModel;

		// Promotion materials and friend views get no shown buttons from this block; only the
		// disabled rules below apply to them.
		if (!model.toBePromotedAsMaterial && !facade.session.isFriendView)
		{
			// In layout mode an own building offers only move and storage.
			if (Session.current.isLayouting)
			{
				if (model.user.IsSameUser(facade.currentUser))
				{
					if (model.def.isMoveable || building.pretendMoveable) show.Add("move");
					if (model.def.isStorable) show.Add("storage");
				}
			}
			else if (model.user.IsSameUser(facade.currentUser) || Session.current.isNpcMulti && model.user.IsSameUserOrTeam(facade.currentUser))
			{
				if (model.toBePromoted)
				{
					if (!model.isPromotionCompletable) show.Add("complete");
					if (model.def.isMoveable || building.pretendMoveable) show.Add("move");
				}
				else if (model.completed)
				{
					if (model.isBoostItem) show.Add("full");
					if (model.def.isMoveable || building.pretendMoveable) show.Add("move");
					// Storage needs own ownership here even when the outer branch let a team
					// building in, plus the BTN_EDIT element being unlocked for the user.
					if (model.user.IsSameUser(facade.currentUser) && model.def.isStorable && facade.currentUser.IsUnlockGUIElement(GameUIElement.Behaviour.BTN_EDIT))
					{
						show.Add("storage");
					}
					TryShowLevelUpButtons(show, model);
				}
				else
				{
					show.AddRange(new string[] { "complete" });
					if (model.def.isMoveable || building.pretendMoveable) show.Add("move");
				}
			}
			else if (model.user.IsSameTeam(facade.currentUser))
			{
				if (model.completed)
				{
					if (model.isBoostItem) show.Add("full");
					if (model.def.shared && !model.toBePromoted)
					{
						TryShowLevelUpButtons(show, model);
					}
				}
			}
			else if (!building.model.def.isReleasable)
			{
				if (Session.current.isMulti)
				{
					// In team multiplayer a building with user id 0 that pretends to be moveable
					// can also be moved.
					if (Session.current.isTeamMulti && building.pretendMoveable && model.user.id == 0)
					{
						show.Add("move");
					}
					var buyoutModel = Session.current.buyouts.GetLatestBuyoutModel(model);
					if (buyoutModel == null)
					{
						show.Add("buyout");
					}
					else
					{
						bool owned;
						// Ownership is tested on every session buyout when buyouts are per user,
						// otherwise on this building's latest buyout against each supplier listed
						// for the current user.
						if (Session.current.areaSetting.buyoutByUser)
						{
							owned = Enumerable.Any(Session.current.buyouts, (x) => x.IsOwned(facade.currentUser));
						}
						else
						{
							owned = Enumerable.Any(facade.currentUser.buildings.buyoutSuppliers[facade.currentUser], (x) => buyoutModel.IsOwned(x));
						}
						if (!owned)
						{
							show.Add("buyout");
						}
						else
						{
							show.Add("stop");
							stopping = true;
						}
					}
				}
				if (model.IsUpgradeable(facade.currentUser)) show.Add("upgrade");
			}
			else
			{
				show.AddRange(new string[] { string.Empty });
			}
		}

		// Disabled rules are added unconditionally; duplicates such as "full" appearing twice are
		// harmless because both lists are only passed on.
		if (!building.isMoveable && !building.pretendMoveable) disabled.AddRange(new string[] { "move" });
		if (!model.IsPossibleToBuyout(facade.currentUser)) disabled.Add("buyout");
		if (!model.isBoostable) disabled.Add("full");
		if (!model.hasEnoughResource) disabled.Add("full");
		if (!model.IsStorable(facade.currentUser, false)) disabled.Add("storage");
		// A happening effect on the building clears every shown button, including those from the
		// branches above.
		if (model.hasHappeningEffect) show.Clear();
		// A building that needs restoring cannot be upgraded; the owner in multiplayer gets a
		// recovery button when the damage came from an attacker.
		if (model.IsBrokenRestore(false))
		{
			disabled.Add("upgrade");
			if (model.user.IsSameUser(facade.currentUser) && Session.current.isMulti && model.IsBrokenFromAttacker())
			{
				show.Add("recovery");
			}
		}
		if (model.IsBrokenRestore(true)) show.Clear();
		// While the building is a buyout target or is being bought out, every shown button is
		// disabled, unless a stop button is showing. From this point both names refer to the same
		// list, so the feature checks below add their entries to the shown list as well.
		if (Session.current.buyouts.IsTargeting(model) || Session.current.buyouts.IsBuyouting(model))
		{
			if (!stopping) disabled = show;
		}

		// Feature flags and pseudo sessions switch off whole button kinds regardless of the rules
		// above.
		var features = SingletonBehaviour<GridFacade>.Instance.features;
		if (!(bool)features[FeatureType.MOVE_BUILDING]) disabled.Add("move");
		if (!(bool)features[FeatureType.CANCEL_COMPLETE_BUILDING]) disabled.Add("stop");
		if (!(bool)features[FeatureType.STORAGE_BUILDING] || Session.current.isPseudo) disabled.Add("storage");
		if (!(bool)features[FeatureType.SHORTAGE_COLLECT] || Session.current.isPseudo) disabled.Add("full");
		if (!(bool)features[FeatureType.COMPLETE_BUILDING] || Session.current.isPseudo) disabled.Add("complete");
		if (!(bool)features[FeatureType.LEVELUP_BUILDING])
		{
			disabled.Add("levelup");
			disabled.Add("levelup2");
		}
		_ShowInformationButtons(show, disabled);
	}

	/// <summary>
	/// Waits for the bar's hide animation before setting and showing the new buttons. The
	/// enumerables are copied inside the callback, so whatever they hold when the hide finishes is
	/// what gets shown.
	/// </summary>
	private void _ShowInformationButtons(IEnumerable<string> show, IEnumerable<string> disabled)
	{
		InformationButtons.AfterHide(() =>
		{
			InformationButtons.Set(show.ToArray(), disabled.ToArray());
			InformationButtons.Show();
		});
	}

	public void HideInformationButtons()
	{
		InformationButtons.Hide();
	}

	/// <summary>
	/// The five Schedule methods only store a request; nothing opens until ShowBuild is called.
	/// </summary>
	public void ScheduleShowBuilding(BuildingDef building)
	{
		m_scheduledBuilding = building;
	}

	public void ScheduleShowItem(IStoreDef item)
	{
		m_scheduledItem = item;
	}

	public void ScheduleStoreCategory(StoreCategoryGroupDef category)
	{
		m_scheduledCategory = category;
	}

	public void ScheduleShowGacha(int gachaId)
	{
		m_scheduledGacha = gachaId;
	}

	public void ScheduleShowIndex(int index)
	{
		m_scheduledMenuIndex = index;
	}

	/// <summary>
	/// Opens the build panel and applies at most one scheduled request, checked in a fixed order.
	/// The pending value is copied into a local before the field is cleared, because the handler
	/// runs later on PanelShowing and must not see the field after it has been reset. Requests
	/// further down the order stay pending for the next call.
	/// </summary>
	public PanelBuild ShowBuild()
	{
		var panel = panelManager.Show<PanelBuild>("BuildPanel");
		if (m_scheduledBuilding != null)
		{
			var building = m_scheduledBuilding;
			panel.PanelShowing += () => panel.ShowBuilding(building);
			m_scheduledBuilding = null;
		}
		else if (m_scheduledItem != null)
		{
			var item = m_scheduledItem;
			panel.PanelShowing += () => panel.ShowBuilding(item);
			m_scheduledItem = null;
		}
		else if (m_scheduledCategory != null)
		{
			var category = m_scheduledCategory;
			panel.PanelShowing += () =>
			{
				// Event categories use the non-waiting show; every other category type goes
				// through ShowBuilding.
				if (category.type == CategoryType.EVENT) panel.DontWaitShowCategory(category);
				else panel.ShowBuilding(category);
			};
			m_scheduledCategory = null;
		}
		else if (m_scheduledGacha.HasValue)
		{
			int id = m_scheduledGacha.Value;
			panel.PanelShowing += () => panel.ShowGacha(id);
			m_scheduledGacha = null;
		}
		else if (m_scheduledMenuIndex.HasValue)
		{
			int index = m_scheduledMenuIndex.Value;
			panel.PanelShowing += () => panel.ShowIndex(index);
			m_scheduledMenuIndex = null;
		}
		return panel;
	}

	public Panel ShowEvent()
	{
		return panelManager.Show<Panel>("EventPanel");
	}

	public PanelPresent ShowPresent()
	{
		return panelManager.Show<PanelPresent>("PresentPanel");
	}

	public PanelPictureBook ShowPictureBook()
	{
		return panelManager.Show<PanelPictureBook>("PictureBookPanel");
	}

	public BasicPanel ShowStorage()
	{
		return panelManager.Show<BasicPanel>("StoragePanel");
	}

	public BasicPanel ShowExpansionConvertStorage()
	{
		return panelManager.Show<BasicPanel>("ExpansionConvertStoragePanel");
	}

	public BasicPanel ShowBuildingDevelopment()
	{
		return panelManager.Show<BasicPanel>("BuildingDevelopmentPanel");
	}

	public BasicPanel ShowDeck()
	{
		return panelManager.Show<BasicPanel>("DeckPanel");
	}

	public BasicPanel ShowSelectDeck()
	{
		return panelManager.Show<BasicPanel>("DeckSelectPanel");
	}

	public PanelLoginBonus ShowLoginBonus(LoginBonusModel lb)
	{
		var panel = panelManager.Show<PanelLoginBonus>("LoginBonusPanel");
		panel.Setup(new LoginBonusViewModel(lb));
		return panel;
	}

	public PanelExtendDirectionSelect ShowExtendDirectionSelect()
	{
		return panelManager.Show<PanelExtendDirectionSelect>("ExtendDirectionSelectPanel");
	}

	public PanelMission ShowQuest()
	{
		return ShowQuest(null);
	}

	/// <summary>
	/// The model argument is not read; both overloads open the same mission panel.
	/// </summary>
	public PanelMission ShowQuest(MissionModel model)
	{
		var panel = panelManager.Show<PanelMission>("MissionPanel");
		return panel;
	}

	/// <summary>
	/// The Show methods for shipping, market, remodel, station and info window only raise the
	/// matching event; whoever subscribed opens the actual screen, and nothing happens when no
	/// handler is attached.
	/// </summary>
	public void ShowShipping(BuildingModel model)
	{
		OnShipping.SafeInvoke(model);
	}

	public void ShowMarket(BuildingModel model)
	{
		OnMarket.SafeInvoke(model);
	}

	public void ShowRemodel(BuildingModel model)
	{
		OnRemodel.SafeInvoke(model);
	}

	public void ShowStation(BuildingModel model)
	{
		OnStation.SafeInvoke(model);
	}

	public void ShowInfoWindow(UserModel user, Building model)
	{
		OnInfoWindow.SafeInvoke(user, model);
	}

	/// <summary>
	/// Clears the pending exchange flag and marks the HUD view model dirty before raising
	/// OnExchange, so any indicator bound to that flag updates.
	/// </summary>
	public void ShowExchange()
	{
		Session.current.hasExchangeRequest = false;
		viewModel.SetDirty();
		OnExchange.SafeInvoke();
	}

	public PanelGeneralConfirm ShowUsedGoldForItemConfirm(ViewModel vm)
	{
		return panelManager.Show<PanelGeneralConfirm>("ConfirmUsedGoldForItemPanel", vm);
	}

	/// <summary>
	/// Opens the boost-all panel unless the HUD is locked, a tutorial is running or gold use is
	/// unavailable. OK with a coin cost of zero or less closes the panel and shows an error; a
	/// positive cost asks for gold confirmation and then boosts everything. Cancel also restores
	/// the construct button.
	/// </summary>
	public void ShowBoostCoin()
	{
		if (IsLocked()) return;
		if (SingletonBehaviour<TutorialController>.Instance.processing || !SingletonBehaviour<GridFacade>.Instance.features[FeatureType.USE_GOLD].isAvailable) return;

		// The variable is declared before Show so the init callback's closures can later hide the
		// panel that Show returns.
		PanelConfirmBoostAll panel = null;
		panel = SingletonBehaviour<PanelManager>.Instance.Show<PanelConfirmBoostAll>("ConfirmBoostAllBuildingPanel", (PanelConfirmBoostAll p) =>
		{
			p.OnOk += () =>
			{
				if (p.boostAllAction.coin <= 0)
				{
					panel.Hide();
					var message = GameString.GetString(Message.Common_msg.BUILDING_ERROR_FAILED_BY_COINSUPPLYER);
					ShowAlertDialog(message, () => { });
				}
				else
				{
					var confirm = Instance.ShowConfirmPanel(GameString.GetString(Message.Common_msg.CONFIRM_CONSUME_GOLD_COMMON), () =>
					{
						panel.Hide();
						Building.BoostAllCoin(p.boostAllAction);
					}, () => { });
					SingletonBehaviour<Main>.Instance.GetState().panels.Manage(confirm);
				}
			};
			p.OnCancel += () =>
			{
				panel.Hide();
				Instance.ConstructButton.restore();
			};
		});
		// Automatic hiding is turned off and the panel is handed to the current main state's panel
		// list, so it stays until one of its own buttons closes it.
		panel.dontHideAutomatically = true;
		SingletonBehaviour<Main>.Instance.GetState().panels.Manage(panel);
	}

	/// <summary>
	/// Opens the gold section of the build panel. An already open build panel is reused instead of
	/// opening a second one; null is returned during tutorials or when gold use is unavailable.
	/// </summary>
	public PanelBuild ShowExchangeCash()
	{
		if (SingletonBehaviour<TutorialController>.Instance.processing || !SingletonBehaviour<GridFacade>.Instance.features[FeatureType.USE_GOLD].isAvailable) return null;
		if (panelManager.HasPanel("BuildPanel"))
		{
			var panel = panelManager.GetPanel("BuildPanel") as PanelBuild;
			panel.ShowGold();
			return panel;
		}
		return panelManager.Show<PanelBuild>("BuildPanel", (PanelBuild p) => p.ShowGold());
	}

	public PanelBuyoutResult ShowBuyoutResult(BuyoutViewModel model, bool buyout)
	{
		return panelManager.Show<PanelBuyoutResult>("BuyoutResultPanel", (PanelBuyoutResult p) =>
		{
			p.isBuyout = buyout;
			p.GetComponent<BindingContext>().SetViewModel(model);
		});
	}

	/// <summary>
	/// The same view model is given to the panel manager and to Setup together with the talking
	/// character.
	/// </summary>
	public PlayerLevelupPanel ShowPlayerLevelup(LevelDef level, President.TalkChara.Character chara)
	{
		var vm = new PlayerLevelupViewModel(level);
		var panel = panelManager.Show<PlayerLevelupPanel>("PlayerLevelupPanel", vm);
		panel.Setup(vm, chara);
		return panel;
	}

	public HappeningCompletePanel ShowHappeningComplete(HappeningModel happening, AssetHolder titleLogoAsset, Texture2D imageTex)
	{
		var vm = new HappeningCompleteViewModel(happening);
		var panel = panelManager.Show<HappeningCompletePanel>("HappeningCompletePanel", vm);
		panel.Setup(happening.rewards, null, titleLogoAsset, imageTex);
		return panel;
	}

	/// <summary>
	/// Reuses the happening-complete panel with no view model and an explicit bonus list.
	/// </summary>
	public HappeningCompletePanel ShowHuntComplete(List<Reward> rewards, List<int> bonus, AssetHolder titleLogoAsset, Texture2D imageTex)
	{
		var panel = panelManager.Show<HappeningCompletePanel>("HappeningCompletePanel");
		panel.Setup(rewards, bonus, titleLogoAsset, imageTex);
		return panel;
	}

	/// <summary>
	/// Gold recovery for the selected building, only in multiplayer and when the HUD is not locked.
	/// The ticket button is always off here. Cancel hides the gold confirmation too if it is still
	/// open, so no orphaned confirmation remains.
	/// </summary>
	public PanelConfirmBoostBuilding ConfirmRecoveryBuilding()
	{
		if (IsLocked() || !Session.current.isMulti) return null;
		var building = SingletonBehaviour<GridInput>.Instance.lastSelectedBuilding;
		if (building == null) return null;
		if (building.buildingModel.toBePromotedAsMaterial)
		{
			building = SingletonBehaviour<GridFacade>.Instance.Retrieve(building.buildingModel.basePromotionModel);
		}
		PanelConfirmBoostBuilding panel = null;
		Panel confirmPanel = null;
		panel = panelManager.Show<PanelConfirmBoostBuilding>("ConfirmBoostBuildingPanel", (PanelConfirmBoostBuilding p) =>
		{
			p.SetBuildingData(building);
			p.OnOk += () =>
			{
				confirmPanel = Instance.ShowConfirmPanel(GameString.GetString(Message.Common_msg.CONFIRM_CONSUME_GOLD_COMMON), () =>
				{
					panel.Hide();
					building.buildingModel.RecoveryWithGold();
				}, () => { });
				SingletonBehaviour<Main>.Instance.GetState().panels.Manage(confirmPanel);
			};
			p.OnCancel += () =>
			{
				panel.Hide();
				if (null != confirmPanel && confirmPanel.isAvailable) confirmPanel.Hide();
			};
			p.SetActibeTicketButton(false);
		});
		panel.dontHideAutomatically = true;
		SingletonBehaviour<Main>.Instance.GetState().panels.Manage(panel);
		return panel;
	}

	/// <summary>
	/// Gold or ticket completion for the selected building. Confirming gold completes a promotion
	/// when one is running and otherwise completes construction. The ticket button is enabled only
	/// when the user holds at least one ticket and no tutorial is running; choosing it closes this
	/// panel and opens the ticket picker for the same building.
	/// </summary>
	public PanelConfirmBoostBuilding ConfirmBoostBuilding()
	{
		if (IsLocked()) return null;
		var building = SingletonBehaviour<GridInput>.Instance.lastSelectedBuilding;
		if (building == null) return null;
		if (building.buildingModel.toBePromotedAsMaterial)
		{
			building = SingletonBehaviour<GridFacade>.Instance.Retrieve(building.buildingModel.basePromotionModel);
		}
		PanelConfirmBoostBuilding panel = null;
		Panel confirmPanel = null;
		panel = panelManager.Show<PanelConfirmBoostBuilding>("ConfirmBoostBuildingPanel", (PanelConfirmBoostBuilding p) =>
		{
			p.SetBuildingData(building);
			p.OnOk += () =>
			{
				confirmPanel = Instance.ShowConfirmPanel(GameString.GetString(Message.Common_msg.CONFIRM_CONSUME_GOLD_COMMON), () =>
				{
					panel.Hide();
					if (building.buildingModel.toBePromoted) building.PromoteCompleteNow();
					else building.CompleteNow();
				}, () => { });
				SingletonBehaviour<Main>.Instance.GetState().panels.Manage(confirmPanel);
			};
			p.OnCancel += () =>
			{
				panel.Hide();
				if (null != confirmPanel && confirmPanel.isAvailable) confirmPanel.Hide();
			};
			bool hasTicket = IEnumerableExtensions.Any(facade.currentUser.items.tickets[ItemDef.TYPE.TICKET]);
			p.SetActibeTicketButton(hasTicket && !SingletonBehaviour<TutorialController>.Instance.processing);
			p.OnUseTicket += () =>
			{
				panel.Hide();
				Instance.ShowUseTicket(building, false);
			};
		});
		panel.dontHideAutomatically = true;
		SingletonBehaviour<Main>.Instance.GetState().panels.Manage(panel);
		return panel;
	}

	/// <summary>
	/// Ticket picker for a timer identified by its end time. OK with no ticket selected does
	/// nothing and keeps the panel open. Otherwise one unit of the selected ticket is wrapped in a
	/// one-element list and passed to onOk before the panel hides; cancel runs onCancel and hides.
	/// </summary>
	public BasicPanel ShowUseTicket(DateTime finishedAt, System.Action<List<ItemModel>> onOk, System.Action onCancel)
	{
		var viewModel = new UseTicketViewModel(facade.loginUser, finishedAt);
		var panel = panelManager.Show<BasicPanel>("UseTicketPanel", viewModel);
		panel.GetComponent<BindingContext>().SetViewModel(viewModel);
		viewModel.OnOk += () =>
		{
			var ticket = viewModel.selectedItem.ticket;
			if (ticket == null) return;
			var items = new List<ItemModel>();
			var item = new ItemModel(ticket.Item, 1);
			items.Add(item);
			onOk.SafeInvoke(items);
			panel.Hide();
		};
		viewModel.OnSelect += () => { };
		viewModel.OnCancel += () =>
		{
			onCancel.SafeInvoke();
			panel.Hide();
		};
		viewModel.OnRequestClose += () => panel.Hide();
		return panel;
	}

	/// <summary>
	/// Ticket picker bound to a building. One unit of the selected ticket is applied to the first
	/// matching timer: active skill when isSkillBoost, else promotion, construction, item
	/// production, item generation, and finally coin production. A building matching none of these
	/// only closes the panel.
	/// </summary>
	public BasicPanel ShowUseTicket(Building building, bool isSkillBoost = false)
	{
		var viewModel = new UseTicketViewModel(facade.loginUser, building);
		viewModel.isSkillBoost = isSkillBoost;
		var panel = panelManager.Show<BasicPanel>("UseTicketPanel", viewModel);
		panel.GetComponent<BindingContext>().SetViewModel(viewModel);
		viewModel.OnOk += () =>
		{
			var ticket = viewModel.selectedItem.ticket;
			if (ticket == null) return;
			var items = new List<ItemModel>();
			var item = new ItemModel(ticket.Item, 1);
			items.Add(item);
			if (isSkillBoost) building.FasterActiveSkill(items);
			else if (building.buildingModel.toBePromoted) building.FasterPromoteTime(items);
			else if (!building.buildingModel.completed) building.FasterCompleteTime(items);
			else if (building.buildingModel.HasProductItem()) building.FasterProduct(items);
			else if (building.buildingModel.HasGenerateItem()) building.FasterCollectItem(items);
			else if (building.buildingModel.CanProduceCoin()) building.FasterCoin(items);
			panel.Hide();
		};
		viewModel.OnSelect += () => { };
		viewModel.OnCancel += () => panel.Hide();
		viewModel.OnRequestClose += () => panel.Hide();
		return panel;
	}

	/// <summary>
	/// Sell confirmation for a stored building; models that are not sellable open nothing.
	/// </summary>
	public void ConfirmSellStorageBuilding(BuildingModel model, System.Action yesAction, System.Action noAction)
	{
		if (model.isSellable)
		{
			var panel = panelManager.Show<ConfirmSellBuildingPanel>("BuildingSellConfirmPanel");
			panel.SetModel(model);
			panel.SetStorage(true);
			panel.SetAction(yesAction, noAction);
			HideInformationButtons();
		}
	}

	/// <summary>
	/// Sells the last selected building, with Sale as the yes action and no action for no.
	/// </summary>
	public void ConfirmSellBuilding()
	{
		if (IsLocked()) return;
		var building = SingletonBehaviour<GridInput>.Instance.lastSelectedBuilding;
		if (!building) return;
		ConfirmSellBuilding(building, building.Sale, null);
	}

	/// <summary>
	/// Shows the sell confirmation only when the facade allows removal and the building is
	/// sellable. Blocked removal logs the reason instead; the building tint is reset to white when
	/// the panel opens.
	/// </summary>
	public void ConfirmSellBuilding(Building building, System.Action yesAction, System.Action noAction)
	{
		var removable = facade.IsRemovable(building);
		if (removable)
		{
			if (building.isSellable)
			{
				var panel = panelManager.Show<ConfirmSellBuildingPanel>("BuildingSellConfirmPanel");
				panel.SetModel(building.buildingModel);
				panel.SetStorage(false);
				panel.SetAction(yesAction, noAction);
				HideInformationButtons();
				building.color = Color.white;
			}
		}
		else
		{
			Singleton<AlertLog>.I.AddMessage(removable.GetMsg());
		}
	}

	/// <summary>
	/// Alert overloads all end in the general alert panel, with onOk attached to its OK event.
	/// </summary>
	public PanelGeneralAlert ShowAlertDialog(Error error, System.Action onOk)
	{
		return ShowAlertDialog(error.message, onOk);
	}

	public PanelGeneralAlert ShowAlertDialog(string message, System.Action onOk)
	{
		return panelManager.Show<PanelGeneralAlert>("GeneralAlertPanel", (PanelGeneralAlert p) =>
		{
			p.message = message;
			p.OnOk += onOk;
		});
	}

	public PanelPresentConfirm ShowPresentDialog(string message, System.Action onOk, System.Action onBuildImmediately, bool buildable)
	{
		return panelManager.Show<PanelPresentConfirm>("PresentConfirmPanel", (PanelPresentConfirm p) =>
		{
			p.message = message;
			p.OnOk += onOk;
			p.OnBuildImmediately += onBuildImmediately;
			p.SetButton(buildable);
		});
	}

	public ConfirmCancelBuildingPanel ConfirmCancelBuilding()
	{
		return panelManager.Show<ConfirmCancelBuildingPanel>("BuildingCancelConfirmPanel", (ConfirmCancelBuildingPanel p) =>
		{
			p.isCancelMode = true;
		});
	}

	/// <summary>
	/// Area release is paid in battle points: the cost is the area's point value and the panel
	/// compares it with the user's battle points.
	/// </summary>
	public ConfirmGoldPanel ConfirmAreaRelease(AreaDef def, System.Action onOk, System.Action onCancel)
	{
		var panel = panelManager.Show<ConfirmGoldPanel>("ConfirmAreaReleasePanel", (ConfirmGoldPanel p) =>
		{
			var format = GameString.GetString(Message.Common_msg.CONFIRM_AREA_RELEASE);
			p.message = string.Format(format, def.name);
			p.goldCost = def.point;
			p.currentGold = Session.current.user.battlePoint;
			p.SetImage(def.logoImage);
			p.OnOk += onOk;
			p.OnCancel += onCancel;
		});
		return panel;
	}

	/// <summary>
	/// Each review choice invokes its callback directly, so all three must be non-null. The message
	/// argument is not passed to the panel.
	/// </summary>
	public Panel ShowReviewPanel(string message, System.Action ok, System.Action later, System.Action never)
	{
		var vm = new ReviewViewModel();
		vm.OnOk += () => ok.Invoke();
		vm.OnLater += () => later.Invoke();
		vm.OnNever += () => never.Invoke();
		return panelManager.Show<Panel>("ReviewPanel", vm);
	}

	/// <summary>
	/// ShowConfirmPanel and ShowYesNoPanel differ only in the panel prefab; OK and cancel map to
	/// onOk/onYes and onNo.
	/// </summary>
	public Panel ShowConfirmPanel(string message, System.Action onOk, System.Action onNo)
	{
		var panel = panelManager.Show<PanelGeneralConfirm>("GeneralConfirmPanel", (PanelGeneralConfirm p) =>
		{
			p.message = message;
			p.OnOk += onOk;
			p.OnCancel += onNo;
		});
		return panel;
	}

	public Panel ShowYesNoPanel(string message, System.Action onYes, System.Action onNo)
	{
		var panel = panelManager.Show<PanelGeneralConfirm>("GeneralYesNoPanel", (PanelGeneralConfirm p) =>
		{
			p.message = message;
			p.OnOk += onYes;
			p.OnCancel += onNo;
		});
		return panel;
	}

	/// <summary>
	/// Payability is checked once, when the confirmation is built; OK then either releases the
	/// building with gold or shows which currency is short.
	/// </summary>
	public void ShowReleaseBuildingWithGold(Building building, PriceModel price)
	{
		var message = GameString.GetString(Message.Common_msg.CONFIRM_REMOVE_OBJECT);
		message = string.Format(message, building.buildingModel.name);
		panelManager.Show<PanelGeneralConfirm>("GeneralConfirmPanel", (PanelGeneralConfirm p) =>
		{
			p.message = message;
			var payCheck = facade.currentUser.IsPayable(price);
			if ((bool)payCheck)
			{
				p.OnOk += building.ReleaseWithGold;
			}
			else
			{
				p.OnOk += () => ShowInsufficient(payCheck);
			}
		});
	}

	public void ShowBuyGrid(GameObject go)
	{
	}

	/// <summary>
	/// Plays the tutorial instructions stored under "MISSION_" plus the number, so event 3 loads
	/// "MISSION_3", and runs the callback when they finish, whatever the result flag.
	/// </summary>
	public void ShowTalk(int eventNumber, System.Action callback)
	{
		var instructions = SerializableAsset<Instructions>.Get(string.Format("MISSION_{0}", eventNumber));
		SingletonBehaviour<TutorialController>.Instance.ExecuteInstruction(instructions, null, (bool x) => callback.Invoke());
	}

	public PanelItem ShowProduce(BuildingDef rank, GameObject building)
	{
		return panelManager.Show<PanelItem>("ProducePanel", (PanelItem p) =>
		{
			p.m_BuildingRank = rank;
			p.m_Building = building;
		});
	}

	public void ShowProducePanel()
	{
		var building = SingletonBehaviour<GridInput>.Instance.lastSelectedBuilding;
		if (building == null) return;
		ShowProduce(building.buildingModel.def, building.gameObject);
	}

	public void CollectBuilding()
	{
		var building = SingletonBehaviour<GridInput>.Instance.lastSelectedBuilding;
		if (building == null) return;
		building.Collect();
	}

	/// <summary>
	/// Gold or ticket boost for the selected building's active skill. The gold path only boosts
	/// when the building still has an active skill at confirm time; the ticket path opens the
	/// picker in skill mode. Cancel also restores the construct button.
	/// </summary>
	public void SkillBoostBuilding()
	{
		if (IsLocked()) return;
		PanelConfirmBoostBuilding panel = null;
		Panel confirmPanel = null;
		panel = SingletonBehaviour<PanelManager>.Instance.Show<PanelConfirmBoostBuilding>("ConfirmBoostBuildingPanel", (PanelConfirmBoostBuilding p) =>
		{
			var building = SingletonBehaviour<GridInput>.Instance.lastSelectedBuilding;
			p.SetSkillBuildingData(building);
			p.OnOk += () =>
			{
				confirmPanel = Instance.ShowConfirmPanel(GameString.GetString(Message.Common_msg.CONFIRM_CONSUME_GOLD_COMMON), () =>
				{
					panel.Hide();
					if (building.buildingModel.HasActiveSkill()) building.BoostActiveSkill();
				}, () => { });
				SingletonBehaviour<Main>.Instance.GetState().panels.Manage(confirmPanel);
			};
			p.OnCancel += () =>
			{
				panel.Hide();
				if (null != confirmPanel && confirmPanel.isAvailable) confirmPanel.Hide();
				Instance.ConstructButton.restore();
			};
			bool hasTicket = IEnumerableExtensions.Any(facade.currentUser.items.tickets[ItemDef.TYPE.TICKET]);
			p.SetActibeTicketButton(hasTicket && !SingletonBehaviour<TutorialController>.Instance.processing);
			p.OnUseTicket += () =>
			{
				panel.Hide();
				Instance.ShowUseTicket(building, true);
			};
		});
		panel.dontHideAutomatically = true;
		SingletonBehaviour<Main>.Instance.GetState().panels.Manage(panel);
	}

	/// <summary>
	/// Gold or ticket boost for a remodel in development. The ticket picker is keyed to the
	/// remodel's end, its start time plus the remodel's development time.
	/// </summary>
	public void RemodelDevelopBoostBuilding(BuildingModel building, BuildingRemodelModel remodel)
	{
		PanelConfirmBoostBuilding panel = null;
		Panel confirmPanel = null;
		panel = SingletonBehaviour<PanelManager>.Instance.Show<PanelConfirmBoostBuilding>("ConfirmBoostBuildingPanel", (PanelConfirmBoostBuilding p) =>
		{
			p.SetRemodelData(remodel);
			p.OnOk += () =>
			{
				confirmPanel = Instance.ShowConfirmPanel(GameString.GetString(Message.Common_msg.CONFIRM_CONSUME_GOLD_COMMON), () =>
				{
					panel.Hide();
					facade.currentUser.RemodelBoostWithGold(remodel, building);
				}, () => { });
				SingletonBehaviour<Main>.Instance.GetState().panels.Manage(confirmPanel);
			};
			p.OnCancel += () =>
			{
				panel.Hide();
				if (null != confirmPanel && confirmPanel.isAvailable) confirmPanel.Hide();
			};
			bool hasTicket = IEnumerableExtensions.Any(facade.currentUser.items.tickets[ItemDef.TYPE.TICKET]);
			p.SetActibeTicketButton(hasTicket && !SingletonBehaviour<TutorialController>.Instance.processing);
			p.OnUseTicket += () =>
			{
				panel.Hide();
				Instance.ShowUseTicket(remodel.developmentAt + remodel.remodel.developmentTime, (List<ItemModel> items) =>
				{
					facade.currentUser.RemodelBoostWithTicket(remodel, building, items);
				}, () => { });
			};
		});
		panel.dontHideAutomatically = true;
		SingletonBehaviour<Main>.Instance.GetState().panels.Manage(panel);
	}

	/// <summary>
	/// Gold or ticket boost for a lab development. The gold price is recomputed from the remaining
	/// time when the user confirms, so it matches the moment of payment, and a short balance shows
	/// the insufficient panel instead.
	/// </summary>
	public void LaboDevelopBoostBuilding(BuildingModel building, BuildingLaboModel labo)
	{
		PanelConfirmBoostBuilding panel = null;
		Panel confirmPanel = null;
		panel = SingletonBehaviour<PanelManager>.Instance.Show<PanelConfirmBoostBuilding>("ConfirmBoostBuildingPanel", (PanelConfirmBoostBuilding p) =>
		{
			p.SetLaboData(labo);
			p.OnOk += () =>
			{
				confirmPanel = Instance.ShowConfirmPanel(GameString.GetString(Message.Common_msg.CONFIRM_CONSUME_GOLD_COMMON), () =>
				{
					panel.Hide();
					var price = new PriceModel(0L, (int)PriceModel.TimeBoostGold(labo.remainingTime).gold, 0L);
					var payable = facade.currentUser.IsPayable(price);
					if (!(bool)payable)
					{
						Instance.ShowInsufficient(payable);
						return;
					}
					facade.currentUser.LaboBoostWithGold(labo, building);
				}, () => { });
				SingletonBehaviour<Main>.Instance.GetState().panels.Manage(confirmPanel);
			};
			p.OnCancel += () =>
			{
				panel.Hide();
				if (null != confirmPanel && confirmPanel.isAvailable) confirmPanel.Hide();
			};
			bool hasTicket = IEnumerableExtensions.Any(facade.currentUser.items.tickets[ItemDef.TYPE.TICKET]);
			p.SetActibeTicketButton(hasTicket && !SingletonBehaviour<TutorialController>.Instance.processing);
			p.OnUseTicket += () =>
			{
				panel.Hide();
				Instance.ShowUseTicket(labo.developmentAt + labo.developmentTime, (List<ItemModel> items) =>
				{
					facade.currentUser.LaboBoostWithTicket(labo, building, items);
				}, () => { });
			};
		});
		panel.dontHideAutomatically = true;
		SingletonBehaviour<Main>.Instance.GetState().panels.Manage(panel);
	}

	/// <summary>
	/// Same flow as LaboDevelopBoostBuilding for a develop-building model: price from the remaining
	/// time at confirm, payability check, then gold boost, or the ticket picker keyed to start plus
	/// development time.
	/// </summary>
	public void DevelopBuildingDevelopBoostBuilding(BuildingModel building, DevelopBuildingModel dev)
	{
		PanelConfirmBoostBuilding panel = null;
		Panel confirmPanel = null;
		panel = SingletonBehaviour<PanelManager>.Instance.Show<PanelConfirmBoostBuilding>("ConfirmBoostBuildingPanel", (PanelConfirmBoostBuilding p) =>
		{
			p.SetDevelopBuildingData(dev);
			p.OnOk += () =>
			{
				confirmPanel = Instance.ShowConfirmPanel(GameString.GetString(Message.Common_msg.CONFIRM_CONSUME_GOLD_COMMON), () =>
				{
					panel.Hide();
					var price = new PriceModel(0L, (int)PriceModel.TimeBoostGold(dev.remainingTime).gold, 0L);
					var payable = facade.currentUser.IsPayable(price);
					if (!(bool)payable)
					{
						Instance.ShowInsufficient(payable);
						return;
					}
					facade.currentUser.DevelopBuildingBoostWithGold(dev, building);
				}, () => { });
				SingletonBehaviour<Main>.Instance.GetState().panels.Manage(confirmPanel);
			};
			p.OnCancel += () =>
			{
				panel.Hide();
				if (null != confirmPanel && confirmPanel.isAvailable) confirmPanel.Hide();
			};
			bool hasTicket = IEnumerableExtensions.Any(facade.currentUser.items.tickets[ItemDef.TYPE.TICKET]);
			p.SetActibeTicketButton(hasTicket && !SingletonBehaviour<TutorialController>.Instance.processing);
			p.OnUseTicket += () =>
			{
				panel.Hide();
				Instance.ShowUseTicket(dev.developmentAt + dev.developmentTime, (List<ItemModel> items) =>
				{
					facade.currentUser.DevelopBuildingBoostWithTicket(dev, building, items);
				}, () => { });
			};
		});
		panel.dontHideAutomatically = true;
		SingletonBehaviour<Main>.Instance.GetState().panels.Manage(panel);
	}

	/// <summary>
	/// Gold or ticket boost for the selected building. Confirmed gold finishes the first pending
	/// timer in this order: construction, item production, item generation, coin. A completed
	/// building with none of these is left unchanged.
	/// </summary>
	public void CoinBoostBuilding()
	{
		if (IsLocked()) return;
		var building = SingletonBehaviour<GridInput>.Instance.lastSelectedBuilding;
		PanelConfirmBoostBuilding panel = null;
		Panel confirmPanel = null;
		panel = SingletonBehaviour<PanelManager>.Instance.Show<PanelConfirmBoostBuilding>("ConfirmBoostBuildingPanel", (PanelConfirmBoostBuilding p) =>
		{
			p.SetBuildingData(building);
			p.OnOk += () =>
			{
				confirmPanel = Instance.ShowConfirmPanel(GameString.GetString(Message.Common_msg.CONFIRM_CONSUME_GOLD_COMMON), () =>
				{
					panel.Hide();
					if (!building.buildingModel.completed) building.CompleteNow();
					else if (building.buildingModel.HasProductItem()) building.BoostProduct();
					else if (building.buildingModel.HasGenerateItem()) building.BoostCollectItem();
					else if (building.buildingModel.CanProduceCoin()) building.BoostCoin();
				}, () => { });
				SingletonBehaviour<Main>.Instance.GetState().panels.Manage(confirmPanel);
			};
			p.OnCancel += () =>
			{
				panel.Hide();
				if (null != confirmPanel && confirmPanel.isAvailable) confirmPanel.Hide();
				Instance.ConstructButton.restore();
			};
			bool hasTicket = IEnumerableExtensions.Any(facade.currentUser.items.tickets[ItemDef.TYPE.TICKET]);
			p.SetActibeTicketButton(hasTicket && !SingletonBehaviour<TutorialController>.Instance.processing);
			p.OnUseTicket += () =>
			{
				panel.Hide();
				Instance.ShowUseTicket(building, false);
			};
		});
		panel.dontHideAutomatically = true;
		SingletonBehaviour<Main>.Instance.GetState().panels.Manage(panel);
	}

	/// <summary>
	/// Gold or ticket boost for the selected building's fishing timer. The gold price is derived
	/// from the remaining fishing time at confirm; a price of zero or less does nothing, and a
	/// short balance shows the insufficient panel.
	/// </summary>
	public void FishingBoost()
	{
		var building = SingletonBehaviour<GridInput>.Instance.lastSelectedBuilding;
		var fish = building.buildingModel.fish;
		PanelConfirmBoostBuilding panel = null;
		Panel confirmPanel = null;
		panel = SingletonBehaviour<PanelManager>.Instance.Show<PanelConfirmBoostBuilding>("ConfirmBoostBuildingPanel", (PanelConfirmBoostBuilding p) =>
		{
			var question = GameString.GetString(Message.Common_msg.CONFIRM_BOOST_QUESTION_FISHING);
			p.SetDateTime(fish.endFishingAt, question);
			p.OnOk += () =>
			{
				confirmPanel = Instance.ShowConfirmPanel(GameString.GetString(Message.Common_msg.CONFIRM_CONSUME_GOLD_COMMON), () =>
				{
					panel.Hide();
					var remaining = fish.remainingFishing;
					var price = PriceModel.TimeBoostGold(remaining);
					if ((int)price.gold <= 0) return;
					var payable = facade.currentUser.IsPayable(price);
					if ((bool)payable) building.BoostFishing();
					else ShowInsufficient(payable);
				}, () => { });
				SingletonBehaviour<Main>.Instance.GetState().panels.Manage(confirmPanel);
			};
			p.OnCancel += () =>
			{
				panel.Hide();
				if (null != confirmPanel && confirmPanel.isAvailable) confirmPanel.Hide();
			};
			bool hasTicket = IEnumerableExtensions.Any(facade.currentUser.items.tickets[ItemDef.TYPE.TICKET]);
			p.SetActibeTicketButton(hasTicket && !SingletonBehaviour<TutorialController>.Instance.processing);
			p.OnUseTicket += () =>
			{
				panel.Hide();
				System.Action<List<ItemModel>> onOk = (List<ItemModel> items) => building.FasterFishing(items);
				ShowUseTicket(fish.endFishingAt, onOk, () => { });
			};
		});
		panel.dontHideAutomatically = true;
		SingletonBehaviour<Main>.Instance.GetState().panels.Manage(panel);
	}

	/// <summary>
	/// Storage view models are created per opening and closed through their own close request.
	/// </summary>
	public PanelStorageItem ShowStorageItem()
	{
		return panelManager.Show<PanelStorageItem>("ProductDepotPanel", (PanelStorageItem p) =>
		{
			var vm = new StorageViewModel(facade.currentUser);
			vm.OnRequestClose += p.Hide;
			p.GetComponent<BindingContext>().SetViewModel(vm);
		});
	}

	public PanelProductUse ShowProductUse(ItemModel item)
	{
		return panelManager.Show<PanelProductUse>("ProductUsePanel", (PanelProductUse p) =>
		{
			p.UseItem = item;
		});
	}

	public PanelStaffList ShowStaffList()
	{
		return panelManager.Show<PanelStaffList>("StaffSelectPanel");
	}

	/// <summary>
	/// Toggles move mode: when the facade is moving it returns to normal and releases the toggle;
	/// otherwise it presses the toggle, closes the UI tab, resets the storage buttons and starts
	/// move selection.
	/// </summary>
	public void BuildingModify(GameObject btn = null)
	{
		if (facade.isMoving)
		{
			BtnBuildingModity.Toggle = false;
			facade.StartNormal();
		}
		else
		{
			BtnBuildingModity.Toggle = true;
			UITabButton.Toggle = false;
			StorageButton.Reset();
			facade.StartSelectMove();
		}
	}

	public void IndicateNotMoveable()
	{
		Singleton<AlertLog>.I.AddMessage(GameString.GetString(Message.Common_msg.PRETEND_MOVEABLE));
		Singleton<SoundManager>.Instance.PlaySE("003_tap_error", -1f, 0f, false);
	}

	/// <summary>
	/// Moves the selected building, or logs and plays the error sound when it cannot move.
	/// </summary>
	public void BuildingMove(Button btn = null)
	{
		var building = SingletonBehaviour<GridInput>.Instance.lastSelectedBuilding;
		if (building == null) return;
		if (building.isMoveable) facade.StartSimpleMove(building, false);
		else IndicateNotMoveable();
	}

	/// <summary>
	/// Stores the selected building. In layout mode the model is deleted, taken out of the user's
	/// buildings and put back into the temporary buildings pool, with the fly-to-storage animation
	/// played on a copy. Outside layout mode TryStorage asks first and runs the animation and Store
	/// only when confirmed.
	/// </summary>
	public void BuildingStorage(Button btn = null)
	{
		if (IsLocked()) return;
		var building = SingletonBehaviour<GridInput>.Instance.lastSelectedBuilding;
		if (building == null) return;
		if (Session.current.isLayouting)
		{
			var model = building.buildingModel;
			model.Delete();
			facade.currentUser.buildings.Remove(model);
			facade.currentUser.temporaryBuildings.Restore(model);
			Instance.SingleStorageButton.Reset();
			StartStorageAction(building);
		}
		else if (building.isStorable)
		{
			building.TryStorage(true, () =>
			{
				StartStorageAction(building);
				building.Store();
			});
		}
	}

	/// <summary>
	/// Stores several buildings at once when storage capacity allows all of them. Multiplayer only
	/// shows the limit error; otherwise the user is offered a storage expansion. In both failure
	/// paths callback runs at once; on success it runs after the staggered animation and the rect
	/// store finish.
	/// </summary>
	public void Storage(IEnumerable<Building> building, RectArea rect, System.Action callback)
	{
		// An IList is used as is; any other sequence is copied once so the count and the later
		// loop see the same items.
		var buildings = building as IList<Building> ?? building.ToList();
		if (!SingletonBehaviour<GridFacade>.Instance.currentUser.storageBuildings.Addable(buildings.Count))
		{
			if (SingletonBehaviour<GridFacade>.Instance.session.isMulti)
			{
				var error = GameString.GetString(Message.Common_msg.STORAGE_ALERT_LIMIT_ERROR);
				Instance.ShowAlertDialog(error, () => { });
				callback.SafeInvoke();
				return;
			}
			var message = GameString.GetString(Message.Common_msg.STORAGE_ALERT_LIMIT);
			Instance.ShowConfirmPanel(message, () => Instance.ShowExpandBuildingStorage(), () => { });
			callback.SafeInvoke();
			return;
		}
		StartCoroutine(StorageActions(buildings, rect, callback));
	}

	/// <summary>
	/// Starts one fly-away animation per building 0.2 s apart and hides the original by setting a
	/// fully transparent color, so three buildings take 0.6 s before the whole set is stored in one
	/// RectStore call.
	/// </summary>
	private IEnumerator StorageActions(IList<Building> bs, RectArea rect, System.Action callback)
	{
		foreach (var b in bs)
		{
			StartStorageAction(b);
			b.color = new Color(0f, 0f, 0f, 0f);
			yield return new WaitForSeconds(0.2f);
		}
		facade.currentUser.RectStore(bs.Select((x) => x.buildingModel), rect);
		callback.SafeInvoke();
	}

	/// <summary>
	/// The animation runs on an external copy of the building with its floating power supply
	/// presenter removed, leaving the grid building itself to the storage logic.
	/// </summary>
	public void StartStorageAction(Building building)
	{
		var temp = facade.CreateBuilding(building.buildingModel, BuildingConfig.External, false);
		Object.Destroy(temp.GetComponent<FloatingPowerSupplyPresenter>());
		StartCoroutine(StorageAction(temp));
	}

	/// <summary>
	/// Flies a building copy into the storage icon. It rises 10 units over 0.5 s, then its raised
	/// point is mapped from grid screen space to the UI camera and it travels to the STORAGE_GOAL
	/// marker over 0.3 s. After that the copy is destroyed, a sound plays and the goal pulses from
	/// scale 1 to 1.5 in 0.1 s and back in 0.25 s.
	/// </summary>
	private IEnumerator StorageAction(Building temp)
	{
		temp.IsStorageAnimating = true;
		var orgWorld = temp.gameObject.transform.position;
		var world = temp.gameObject.transform.position + new Vector3(0f, 10f, 0f);
		this.Tween01(0.5f, (float v) =>
		{
			temp.transform.position = Vector3.Lerp(orgWorld, world, v);
		}, Methods.easeOutQuart);
		yield return new WaitForSeconds(0.5f);

		Vector2 screen = SingletonBehaviour<GridCamera>.Instance.WorldToScreen(world);
		Vector3 start = SingletonBehaviour<President.Views.UICamera>.Instance.mainCamera.camera.ScreenToWorldPoint(screen);
		start.z = 0f;
		var goal = TransformMarker.Retrieve("STORAGE_GOAL");
		// The tween reports progress through this variable; the loop below waits on it because the
		// second flight is not a fixed wait.
		float tween = 0f;
		this.Tween01(0.3f, (float v) =>
		{
			tween = v;
			// On the first tween step the copy moves to the UI layer so the UI camera draws it
			// during the flight.
			if (v <= 0f)
			{
				temp.gameObject.SetLayerRecursively(LayerManager.GameUI);
			}
			// The goal position is read on every step, so the copy follows the marker if it moves.
			var goalPosition = goal.transform.position;
			temp.transform.position = Vector3.Lerp(start, goalPosition, v);
		}, Methods.easeInCubic);
		while (tween < 1f)
		{
			yield return 0;
		}
		Object.Destroy(temp.gameObject);
		Singleton<SoundManager>.Instance.PlaySE("026_e_depot_building", -1f, 0f, false);
		this.Tween01(0.1f, (float v) =>
		{
			goal.transform.localScale = Vector3.one * (1f + v * 0.5f);
		}, Methods.easeOutCubic);
		yield return new WaitForSeconds(0.1f);
		this.Tween01(0.25f, (float v) =>
		{
			goal.transform.localScale = Vector3.one * (1.5f - v * 0.5f);
		}, Methods.easeInCubic);
	}

	/// <summary>
	/// Toggles buyout view by whether a BuyoutViewer component is present on the facade.
	/// </summary>
	public void BuildingBuyout(Button btn = null)
	{
		if (facade.GetComponent<BuyoutViewer>()) facade.StartNormal();
		else facade.StartBuyoutView();
	}

	/// <summary>
	/// The SetUp, news, help, log and picture book entries all close the UI tab and invoke a named
	/// handler on the parent binding context.
	/// </summary>
	public void SetUp(Button btn = null)
	{
		UITabButton.Toggle = false;
		gameObject.GetComponentInParents<BindingContext>().Invoke("OnSetUp");
	}

	public void SetUpNews(Button btn = null)
	{
		UITabButton.Toggle = false;
		gameObject.GetComponentInParents<BindingContext>().Invoke("OnSetUpNews");
	}

	public void SetUpHelp(Button btn = null)
	{
		UITabButton.Toggle = false;
		gameObject.GetComponentInParents<BindingContext>().Invoke("OnSetUpHelp");
	}

	public void LogMessage()
	{
		UITabButton.Toggle = false;
		gameObject.GetComponentInParents<BindingContext>().Invoke("OnSetUpLog");
	}

	public void OpenPictureBook(Button btn = null)
	{
		UITabButton.Toggle = false;
		gameObject.GetComponentInParents<BindingContext>().Invoke("OnOpenPictureBook");
	}

	/// <summary>
	/// Insufficient-funds panel for a payability result. The title follows the result kind. Forward
	/// only hides the panel for coin, battle point and cannot-fill-by-gold results; any other
	/// result, such as insufficient gold, also opens the gold exchange in the build panel.
	/// </summary>
	public PanelInsufficient ShowInsufficient(PayableResult result)
	{
		var vm = new InsufficientViewModel(result);
		var panel = panelManager.Show<PanelInsufficient>("InsufficientPanel", vm);
		panel.SetButton(result);
		if (result == PayableResult.InsufficientCoin)
		{
			TextMeshHelperExtensions.SetText(panel.title, GameString.GetString(Message.Common_msg.INSUFFICIENT_COIN));
		}
		else if (result == PayableResult.InsufficientGold)
		{
			TextMeshHelperExtensions.SetText(panel.title, GameString.GetString(Message.Common_msg.INSUFFICIENT_GOLD));
		}
		else if (result == PayableResult.InsufficientBattlePoint)
		{
			TextMeshHelperExtensions.SetText(panel.title, GameString.GetString(Message.Common_msg.INSUFFICIENT_BATTLE_POINT));
		}
		else if (result == PayableResult.CannotFillItemByGold || result == PayableResult.InsufficientItem)
		{
			TextMeshHelperExtensions.SetText(panel.title, GameString.GetString(Message.Common_msg.INSUFFICIENT_NOT_BOOSTABLE_ITEM));
		}
		vm.OnForward += () =>
		{
			if (result == PayableResult.InsufficientCoin || result == PayableResult.InsufficientBattlePoint || result == PayableResult.CannotFillItemByGold)
			{
				panel.Hide();
			}
			else
			{
				panel.Hide();
				ShowExchangeCash();
			}
		};
		vm.OnBack += panel.Hide;
		return panel;
	}

	/// <summary>
	/// The same overlook view model is bound both to the panel and to the overlook controller, so
	/// both show one state.
	/// </summary>
	public PanelOverlook ShowOverlook()
	{
		var vm = new OverlookViewModel(SingletonBehaviour<GridFacade>.Instance.session);
		var panel = panelManager.Show<PanelOverlook>("OverlookPanel", vm);
		SingletonBehaviour<OverlookController>.Instance.GetComponent<BindingContext>().SetViewModel(vm);
		return panel;
	}

	/// <summary>
	/// With a model the info window shows that live building for the current user; without one it
	/// shows a temporary model from the definition.
	/// </summary>
	public BasicPanel ShowBuildingInfo(BuildingDef def, BuildingModel model = null)
	{
		var vm = model != null ? new InfoWindowViewModel(facade.currentUser, model) : new InfoWindowViewModel(def.GetTemporary());
		return SingletonBehaviour<PanelManager>.Instance.Show<BasicPanel>("InfoWindowPanel", vm);
	}

	/// <summary>
	/// Repair flow. When the repair price is payable the building is repaired at once. When only
	/// items are missing, the user can cover them with gold: after a second confirmation the gold
	/// price of the items is checked and the repair runs. Any other shortfall shows the
	/// insufficient panel.
	/// </summary>
	public Panel ShowRepair(BuildingModel building)
	{
		var vm = new RepairViewModel(building, facade.currentUser);
		var panel = panelManager.Show<BasicPanel>("RepairPanel", vm);
		vm.OnClickRepair += () =>
		{
			var payable = facade.currentUser.IsPayable(building.RepairPrice());
			if ((bool)payable)
			{
				facade.currentUser.RepairBuilding(building);
				panel.Hide();
			}
			else if (payable == PayableResult.InsufficientItem)
			{
				var items = building.RepairPrice().items.ToList();
				var itemViewModel = new UseGoldForItemViewModel(items);
				var itemPanel = ShowUsedGoldForItemConfirm(itemViewModel);
				itemPanel.OnOk += () =>
				{
					Instance.ShowConfirmPanel(GameString.GetString(Message.Common_msg.CONFIRM_CONSUME_GOLD_COMMON), () =>
					{
						itemPanel.Hide();
						var goldPayable = facade.currentUser.IsPayable(items.GetGoldPrice());
						if ((bool)goldPayable)
						{
							facade.currentUser.RepairBuilding(building);
							panel.Hide();
						}
						else
						{
							ShowInsufficient(goldPayable);
						}
					}, () => { });
				};
				itemPanel.OnCancel += () => itemPanel.Hide();
				itemPanel.dontHideAutomatically = true;
			}
			else
			{
				ShowInsufficient(payable);
			}
		};
		vm.OnClose += panel.Hide;
		vm.OnClickBuildingInfo += (BuildingDef x, BuildingModel y) => ShowBuildingInfo(x, y);
		return panel;
	}

	/// <summary>
	/// Asks for the parental password and reports the outcome through confirm. Input arrives
	/// through OnInputPassword and is held in a local until OK. An empty value shows an alert;
	/// otherwise the server check runs and true is reported only on success. A mismatch reason
	/// shows its own alert, and closing the panel reports false.
	/// </summary>
	public BasicPanel ShowCheckParentPassword(System.Action<bool> confirm)
	{
		var vm = new SecurityViewModel();
		var panel = panelManager.Show<BasicPanel>("ParentSecurityCheckPanel", vm);
		string pass = null;
		vm.OnInputPassword += (object obj) =>
		{
			pass = obj.ToString();
		};
		vm.OnOk += () =>
		{
			if (string.IsNullOrEmpty(pass))
			{
				ShowAlertDialog(GameString.GetString(Message.Common_msg.REGISTER_ERROR_EMPTY_PASSWORD), () => { });
			}
			else
			{
				var check = new President.Models.Apis.SetUp.CheckParentalPassword(pass);
				check.Request((Error error, SuccessModel success) =>
				{
					if (error.hasError)
					{
						ShowAlertDialog(error.message, () => { });
					}
					else if (success.success)
					{
						panel.Hide();
						confirm.Invoke(true);
					}
					else if (success.reason == "ERR_PASSWORD_NOT_SAME")
					{
						ShowAlertDialog(GameString.GetString(Message.Common_msg.ERR_GOLD_SAFETY_LOCK_PASSWORD_IS_NOT_VALID), () => { });
					}
				});
			}
		};
		vm.OnRequestClose += () =>
		{
			panel.Hide();
			confirm.Invoke(false);
		};
		return panel;
	}

	/// <summary>
	/// Age buttons store a birth date 10, 15 or 20 years before the current time; closing reports
	/// the stored date, which is the current time when no button was pressed.
	/// </summary>
	public BasicPanel ShowAgeInput(System.Action<DateTime> act)
	{
		var vm = new AgeInputViewModel();
		var panel = panelManager.Show<BasicPanel>("AgeinputPanel", vm);
		DateTime age = TimeProvider.time;
		vm.On10 += () => { age = TimeProvider.time.AddYears(-10); };
		vm.On15 += () => { age = TimeProvider.time.AddYears(-15); };
		vm.On20 += () => { age = TimeProvider.time.AddYears(-20); };
		vm.OnRequestClose += () =>
		{
			panel.Hide();
			act.Invoke(age);
		};
		vm.OnRequestBack += panel.Hide;
		return panel;
	}

	/// <summary>
	/// The date is formatted into the confirmation text and no cancel action is given.
	/// </summary>
	public Panel ShowAgeConfirm(DateTime time, System.Action act)
	{
		return ShowConfirmPanel(string.Format("{0}で設定します", time), act, null);
	}

	/// <summary>
	/// Item storage expansion for gold. At or above the maximum capacity only an alert shows.
	/// Otherwise the price is the user's item cost, confirmed twice, checked against the login
	/// user, and the server call runs with the panel locked. On response the panel unlocks, the new
	/// capacity is announced, and the gold is paid and capacity updated locally.
	/// </summary>
	public void ShowExpandItemStorage()
	{
		if (facade.currentUser.capacity.itemCapacity >= facade.currentUser.capacity.itemMax)
		{
			var limit = GameString.GetString(Message.Common_msg.CONFIRM_EXPAND_LIMIT);
			ShowAlertDialog(limit, () => { });
			return;
		}
		ConfirmExpandStoragePanel panel = null;
		Panel confirmPanel = null;
		panel = SingletonBehaviour<PanelManager>.Instance.Show<ConfirmExpandStoragePanel>("ConfirmExpandStoragePanel", (ConfirmExpandStoragePanel p) =>
		{
			var price = new PriceModel(0L, facade.currentUser.capacity.itemCost, 0L);
			var format = GameString.GetString(Message.Common_msg.CONFIRM_EXPAND_ITEM_STORAGE);
			p.message = string.Format(format, price.gold, facade.currentUser.capacity.itemExtend);
			p.goldCost = (int)price.gold;
			p.currentGold = facade.currentUser.gold;
			p.type = ConfirmExpandStoragePanel.ExpandStorageType.ITEM;
			p.OnOk += () =>
			{
				confirmPanel = Instance.ShowConfirmPanel(GameString.GetString(Message.Common_msg.CONFIRM_CONSUME_GOLD_COMMON), () =>
				{
					panel.Hide();
					var payable = facade.loginUser.IsPayable(price);
					if (!(bool)payable)
					{
						ShowInsufficient(payable);
						return;
					}
					ILockableExtensions.Lock(p);
					Singleton<HttpManager>.I.AddItemStorageCapacity((int)price.gold, (StorageCapacityResponseModel response) =>
					{
						ILockableExtensions.Unlock(p);
						SingletonBehaviour<PanelManager>.Instance.Show<PanelGeneralAlert>("GeneralAlertPanel", (PanelGeneralAlert alert) =>
						{
							var expanded = GameString.GetString(Message.Common_msg.CONFIRM_EXPANDED_ITEM_STORAGE);
							alert.message = string.Format(expanded, response.capacity.itemCapacity);
						});
						facade.loginUser.Pay(price);
						facade.loginUser.items.SetCapacity(response.capacity.itemCapacity);
						facade.loginUser.capacity.UpdateStorage(response.capacity);
					});
				}, () => { });
				SingletonBehaviour<Main>.Instance.GetState().panels.Manage(confirmPanel);
			};
			p.OnCancel += () => panel.Hide();
		});
		panel.dontHideAutomatically = true;
		SingletonBehaviour<Main>.Instance.GetState().panels.Manage(panel);
	}

	/// <summary>
	/// Building storage expansion, the same flow as ShowExpandItemStorage with the building cost,
	/// extend amount and capacity fields.
	/// </summary>
	public void ShowExpandBuildingStorage()
	{
		if (facade.currentUser.capacity.buildingCapacity >= facade.currentUser.capacity.buildingMax)
		{
			var limit = GameString.GetString(Message.Common_msg.CONFIRM_EXPAND_LIMIT);
			ShowAlertDialog(limit, () => { });
			return;
		}
		ConfirmExpandStoragePanel panel = null;
		Panel confirmPanel = null;
		panel = SingletonBehaviour<PanelManager>.Instance.Show<ConfirmExpandStoragePanel>("ConfirmExpandStoragePanel", (ConfirmExpandStoragePanel p) =>
		{
			var price = new PriceModel(0L, facade.currentUser.capacity.buildingCost, 0L);
			var format = GameString.GetString(Message.Common_msg.CONFIRM_EXPAND_BUILDING_STORAGE);
			p.message = string.Format(format, price.gold, facade.currentUser.capacity.buildingExtend);
			p.goldCost = (int)price.gold;
			p.currentGold = facade.currentUser.gold;
			p.type = ConfirmExpandStoragePanel.ExpandStorageType.BUILDING;
			p.OnOk += () =>
			{
				confirmPanel = Instance.ShowConfirmPanel(GameString.GetString(Message.Common_msg.CONFIRM_CONSUME_GOLD_COMMON), () =>
				{
					panel.Hide();
					var payable = facade.loginUser.IsPayable(price);
					if (!(bool)payable)
					{
						ShowInsufficient(payable);
						return;
					}
					ILockableExtensions.Lock(p);
					Singleton<HttpManager>.I.AddBuildingStorageCapacity((int)price.gold, (StorageCapacityResponseModel response) =>
					{
						ILockableExtensions.Unlock(p);
						SingletonBehaviour<PanelManager>.Instance.Show<PanelGeneralAlert>("GeneralAlertPanel", (PanelGeneralAlert alert) =>
						{
							var expanded = GameString.GetString(Message.Common_msg.CONFIRM_EXPANDED_BUILDING_STORAGE);
							alert.message = string.Format(expanded, response.capacity.buildingCapacity);
						});
						facade.loginUser.Pay(price);
						facade.loginUser.storageBuildings.SetCapacity(response.capacity.buildingCapacity);
						facade.loginUser.capacity.UpdateStorage(response.capacity);
					});
				}, () => { });
				SingletonBehaviour<Main>.Instance.GetState().panels.Manage(confirmPanel);
			};
			p.OnCancel += () => panel.Hide();
		});
		panel.dontHideAutomatically = true;
		SingletonBehaviour<Main>.Instance.GetState().panels.Manage(panel);
	}

	/// <summary>
	/// A null visitor hides the thank-you panel; without the panel reference nothing happens.
	/// </summary>
	public void ShowThankYou(Visitor visitor)
	{
		if (m_thankYou == null) return;
		if (visitor == null) m_thankYou.Hide();
		else m_thankYou.Set(visitor);
	}

	public void UpdateThankYouFollowStatus()
	{
		m_thankYou.OnUpdateFollowStatus();
	}

	/// <summary>
	/// Picks the storage button set for the session type, or null when there is no session.
	/// </summary>
	public StorageButtons StorageButton
	{
		get
		{
			if (Session.current != null)
			{
				return Session.current.isMulti ? MultiStorageButton : SingleStorageButton;
			}
			return null;
		}
	}

	public PvPEventInfoHeader pvpEventInfoHeader { get { return m_pvpEventInfoHeader; } }

	public Locker visibilityLocker { get { return m_visibilityLocker; } }

	public PeopleBar peopleBar { get { return m_peopleBar; } }

	public GameUIAnchors Anchors { get { return anchors; } }

	public MultiUI MultiUI { get { return multiUI; } }

	/// <summary>
	/// HUD view model from this object's binding context; null when there is no context or its view
	/// model is of another type.
	/// </summary>
	public GameViewModel viewModel
	{
		get
		{
			var context = GetComponent<BindingContext>();
			if (context == null) return null;
			return context.viewModel as GameViewModel;
		}
	}

	/// <summary>
	/// Lock and Unlock drive the visibility locker, which hides the HUD elements in LateUpdate;
	/// LockInput and UnlockInput use the base panel's locker instead.
	/// </summary>
	public void Lock()
	{
		visibilityLocker.Lock();
	}

	public void Unlock()
	{
		visibilityLocker.Unlock();
	}

	public bool IsLocked()
	{
		return visibilityLocker.isLocked;
	}

	public void LockInput()
	{
		locker.Lock();
	}

	public void UnlockInput()
	{
		locker.Unlock();
	}

	/// <summary>
	/// Binds the HUD view model, then initialises the optional PvP header, the multiplayer UI only
	/// in multiplayer, and the people bar from level and population.
	/// </summary>
	public void Setup(GameViewModel vm)
	{
		GetComponent<BindingContext>().SetViewModel(vm);
		if (m_pvpEventInfoHeader)
		{
			m_pvpEventInfoHeader.Initialize(vm.pvpEventInfo);
		}
		if (vm.isMultiPlay)
		{
			multiUI.Initialize();
		}
		m_peopleBar.Initialize(vm.level, vm.currentPeople);
	}

	/// <summary>
	/// Returns the controller for a behaviour, or logs and returns null when no child element has
	/// that behaviour, because First throws on no match.
	/// </summary>
	public VisibilityController GetVisibilityController(GameUIElement.Behaviour behaviour)
	{
		try
		{
			return m_elementControllers.First((x) => x.behaviour == behaviour);
		}
		catch (Exception e)
		{
			ExceptionDebugger.DetectUnsupportedException(e);
			Panel.logger.Error("{0} not found", new object[] { behaviour });
			return null;
		}
	}

	public void LockElement(GameUIElement.Behaviour behaviour)
	{
		GetVisibilityController(behaviour).Lock();
	}

	public void UnlockElement(GameUIElement.Behaviour behaviour)
	{
		GetVisibilityController(behaviour).Unlock();
	}

	/// <summary>
	/// Forces a behaviour visible for 5 s even when locked. Calling it again while it is showing
	/// only restarts the timer at 5 s.
	/// </summary>
	public void TemporaryShow(GameUIElement.Behaviour behaviour)
	{
		if (temporaryShowing.ContainsKey(behaviour))
		{
			temporaryShowing[behaviour] = 5f;
		}
		else
		{
			var controller = GetVisibilityController(behaviour);
			controller.forceUnlocked = true;
			temporaryShowing.Add(behaviour, 5f);
		}
	}

	/// <summary>
	/// Counts down every temporarily shown behaviour by the frame time; at zero or below its force
	/// flag is cleared and the entry removed. Keys are copied first because the dictionary changes
	/// inside the loop.
	/// </summary>
	private void CheckTemporaryShowing()
	{
		var keys = temporaryShowing.Keys.ToArray();
		for (int i = 0; i < keys.Length; i++)
		{
			var behaviour = keys[i];
			float remaining = temporaryShowing[behaviour];
			remaining -= UnityEngine.Time.deltaTime;
			if (remaining <= 0f)
			{
				var controller = GetVisibilityController(behaviour);
				controller.forceUnlocked = false;
				temporaryShowing.Remove(behaviour);
			}
			else
			{
				temporaryShowing[behaviour] = remaining;
			}
		}
	}

	public void Acquire()
	{
		gameObject.SetActive(true);
	}

	/// <summary>
	/// Locker callback: hides the construct button while the HUD visibility is locked and restores
	/// it when unlocked.
	/// </summary>
	private void ToggleVisibility()
	{
		if (m_visibilityLocker.isLocked) ConstructButton.tempHide();
		else ConstructButton.restore();
	}

	/// <summary>
	/// The HUD starts inactive and only appears through Acquire. The controllers must exist before
	/// Instance is published so state changes can find them; the snow particle is slowed to half
	/// speed and the effect is switched off at start.
	/// </summary>
	public void Awake()
	{
		gameObject.SetActive(false);
		RetrieveAnimatedButtons();
		Instance = this;
		m_populationRootDefaultLocalPosition = populationRoot.transform.localPosition;
		if (SingletonBehaviour<DisplayManager>.Instance != null)
		{
			anchors.SetupCamera(SingletonBehaviour<DisplayManager>.Instance.UICamera);
		}
		trashBox.gameObject.SetActive(false);
		if (snowEffect != null)
		{
			var particleObject = snowEffect.transform.Find("Panel/Confetti/particleA").gameObject;
			var particle = particleObject.GetComponent<ParticleSystem>();
			if (particle)
			{
				particle.playbackSpeed = 0.5f;
			}
		}
		newGachaUI = false;
		ShowSnowEffect(false);
	}

	/// <summary>
	/// Includes inactive children and builds one controller per distinct behaviour, so several
	/// elements sharing a behaviour are driven together.
	/// </summary>
	private void RetrieveAnimatedButtons()
	{
		m_elements = GetComponentsInChildren<GameUIElement>(true);
		m_elementControllers = m_elements
			.Select((x) => x.behaviour)
			.Distinct()
			.Select((x) => new VisibilityController(x))
			.ToArray();
	}

	/// <summary>
	/// Runs every second frame once a user exists. Temporary shows are counted down, then each
	/// controller decides from the global lock and its own locks whether to show, and the decision
	/// is passed to every element with that behaviour.
	/// </summary>
	public void LateUpdate()
	{
		if (Session.current.user == null) return;
		if (UnityEngine.Time.frameCount % 2 != 0) return;
		CheckTemporaryShowing();
		bool visible = !visibilityLocker.isLocked;
		foreach (var controller in m_elementControllers)
		{
			// A copy for the callback, so each closure keeps its own controller.
			var current = controller;
			controller.Process(visible, (bool show) =>
			{
				foreach (var element in m_elements)
				{
					if (element.behaviour == current.behaviour) element.Process(show);
				}
			});
		}
	}

	/// <summary>
	/// Closes every UI object below the HUD: GameUIElements go through their visibility path, other
	/// objects close directly, immediately when asked.
	/// </summary>
	public void CloseGameUI(bool immediate = false)
	{
		foreach (var obj in GetComponentsInChildren<UIObject>())
		{
			if (!obj) continue;
			var element = obj.GetComponent<GameUIElement>();
			if (element) element.Process(false);
			else obj.Close(immediate);
		}
	}

	/// <summary>
	/// Reactivates and opens every UI object below the HUD, using the same split between
	/// GameUIElements and plain objects as CloseGameUI.
	/// </summary>
	public void OpenGameUI(bool immediate = false)
	{
		foreach (var obj in GetComponentsInChildren<UIObject>().Where((o) => (bool)o))
		{
			obj.gameObject.SetActive(true);
			var element = obj.GetComponent<GameUIElement>();
			if (element) element.Process(true);
			else obj.Open(immediate);
		}
	}

	/// <summary>
	/// True in normal viewing, during multiplayer preparation, or in a friend view.
	/// </summary>
	public bool IsNormal()
	{
		return this.GetCurrentLState() is Viewing
			|| Session.current.isMulti && Session.current.isPreparing
			|| Session.current.isFriendView;
	}

	/// <summary>
	/// Recomputes the current state's hidden set; the current state must be a GameUIState.
	/// </summary>
	public void Refresh()
	{
		(this.GetCurrentLState() as GameUIState).Refresh();
	}

	/// <summary>
	/// Returns to the default mode for the session: preparation viewing in multiplayer preparation,
	/// friend viewing for friend views, plain viewing otherwise.
	/// </summary>
	public void View()
	{
		if (Session.current.isMulti && Session.current.isPreparing)
		{
			this.LState().Enter<PvpPreparingViewing>();
		}
		else if (Session.current.isFriendView)
		{
			this.LState().Enter<FriendViewing>();
		}
		else
		{
			this.LState().Enter<Viewing>();
		}
	}

	public void ResultView()
	{
		this.LState().Enter<ResultViewing>();
	}

	public void BetView()
	{
		this.LState().Enter<BetViewing>();
	}

	public void Modify()
	{
		this.LState().Enter<Modifying>();
	}

	public void Edit()
	{
		this.LState().Enter<EditMode>();
	}

	public void Plot()
	{
		this.LState().Enter<Plotting>();
	}

	public void BuyoutView()
	{
		this.LState().Enter<BuyoutViewing>();
	}

	public void BuyoutSelect()
	{
		this.LState().Enter<BuyoutSelectViewing>();
	}

	public void ChatView()
	{
		this.LState().Enter<ChatViewing>();
	}

	public void ChatViewInPvP()
	{
		this.LState().Enter<ChatViewingInPvP>();
	}

	public void ChatViewInResult()
	{
		this.LState().Enter<ChatViewingInResult>();
	}

	/// <summary>
	/// Enters active skill viewing and then binds its window to the selected building and the two
	/// callbacks.
	/// </summary>
	public void ActiveSkillView(BuildingModel selected, System.Action use, System.Action cancel)
	{
		this.LState().Enter<ActiveSkillViewing>().SetUp(selected, m_elements, use, cancel);
	}

	/// <summary>
	/// Spawns the population trail that flies to the population display. Single player targets the
	/// population icon; team multiplayer targets its team's marker; other PvP targets the user's
	/// tab in the ranking list. A missing marker or tab keeps the icon as target, while NPC
	/// multiplayer always uses the icon.
	/// </summary>
	public void CreatePopulationSphere(long value, Vector3 startPos, System.Action onComplete)
	{
		var sphere = ((GameObject)Object.Instantiate(Resources.Load("UI/PopulationNumberTrail"))).GetComponent<PopulationSphere>();
		sphere.transform.parent = transform;
		sphere.transform.localScale = Vector3.one;
		Transform target = populationIcon.transform;
		if (Session.current.isMulti && !Session.current.isNpcMulti)
		{
			if (Session.current.isTeamMulti)
			{
				var teamId = s_teamIds[Session.current.GetTeamNumber(Session.current.user)];
				var marker = TransformMarker.Retrieve(teamId);
				if (marker != null) target = marker.transform;
			}
			else
			{
				var tab = multiUI.PvPRankList.SearchTab(Session.current.user);
				if (tab != null) target = tab.PeopleNumber.transform;
			}
		}
		sphere.Setup(value, startPos, target, populationAnchor.AnchorCamera, onComplete);
	}

	/// <summary>
	/// Plays the population change effect outside multiplayer. Any running effect is stopped and
	/// the position reset first, then a 0.5 s tween from 0 to 1 drives OnUpdatePopulationEffect; a
	/// negative change also spawns a floating number.
	/// </summary>
	public void PlayPopulationEffect(long value)
	{
		if (Session.current.isMulti) return;
		iTween.StopByName(gameObject, "PopulationColorAnim");
		populationRoot.transform.localPosition = m_populationRootDefaultLocalPosition;
		m_currentPopulationAnimeValue = value;
		iTween.ValueTo(gameObject, iTween.Hash("name", "PopulationColorAnim", "from", 0f, "to", 1f, "time", 0.5f, "onupdate", "OnUpdatePopulationEffect", "oncomplete", "OnCompletePopulationEffect"));
		if (m_currentPopulationAnimeValue < 0L)
		{
			DrawPopulationInfo(m_currentPopulationAnimeValue);
		}
	}

	/// <summary>
	/// Spawns a floating number on the population icon at a random offset within ±5 on both axes,
	/// green for gains and red for losses.
	/// </summary>
	public void DrawPopulationInfo(long value)
	{
		var effect = ((GameObject)Object.Instantiate(Resources.Load("UI/UI_NumberEffect"))).GetComponent<UI_NumberEffect>();
		effect.transform.parent = populationIcon.transform;
		effect.transform.localPosition = Vector3.zero + new Vector3(UnityEngine.Random.Range(-5f, 5f), UnityEngine.Random.Range(-5f, 5f), 0f);
		effect.transform.localScale = Vector3.one;
		var moveType = UI_NumberEffect.MoveType.Jump;
		var color = Color.green;
		if (value < 0L)
		{
			moveType = UI_NumberEffect.MoveType.Jump;
			color = Color.red;
		}
		effect.Setup(value, moveType, color);
	}

	/// <summary>
	/// Tween step for the population effect. For gains the y scale follows 1 - (1 -
	/// sin(value·180°))^4 mapped onto 1 to 1.2: value 0 gives 1, 0.25 gives about 1.199 and 0.5
	/// gives 1.2, peaking halfway. Losses instead shake sideways by (1 - value)·3, alternating
	/// direction each step. Both refresh the people bar.
	/// </summary>
	protected void OnUpdatePopulationEffect(float value)
	{
		if (m_currentPopulationAnimeValue >= 0L)
		{
			float rate = Mathf.Sin(value * 180f * Mathf.Deg2Rad);
			rate = 1f - rate;
			rate = rate * rate * rate * rate;
			rate = 1f - rate;
			populationRoot.transform.localScale = new Vector3(1f, Mathf.Lerp(1f, 1.2f, rate), 1f);
		}
		if (m_currentPopulationAnimeValue < 0L)
		{
			populationRoot.transform.localPosition = m_populationRootDefaultLocalPosition + new Vector3((1f - value) * 3f, 0f, 0f) * (m_isLeftPopulationShake ? 1f : -1f);
			m_isLeftPopulationShake = !m_isLeftPopulationShake;
		}
		m_peopleBar.UpdatePopulation(viewModel.currentPeople);
	}

	/// <summary>
	/// Recalculates the user's population from their buildings and reinitialises the people bar
	/// from the view model.
	/// </summary>
	public void ResetPopulation()
	{
		facade.currentUser.population.Calculate(facade.currentUser, facade.currentUser.buildings);
		m_peopleBar.Initialize(viewModel.level, viewModel.currentPeople);
	}

	/// <summary>
	/// Tween end: restores the resting position and white tints so the next effect starts clean.
	/// </summary>
	protected void OnCompletePopulationEffect()
	{
		populationRoot.transform.localPosition = m_populationRootDefaultLocalPosition;
		if (populationIcon != null) populationIcon.color = Color.white;
		if (populationProgressGauge != null) populationProgressGauge.color = Color.white;
	}

	/// <summary>
	/// Throws a garbage sprite with the given texture into the trash box from a world position. The
	/// trash box is activated each time, but its renderers are shown only when isDispTrashBox is
	/// true.
	/// </summary>
	public void ShotGarbage(Texture2D tex, Vector3 pos, bool isDispTrashBox = true, float scale = 1f)
	{
		var garbage = ((GameObject)Object.Instantiate(Resources.Load("Common/ThrowGarbage"))).GetComponent<ThrowGarbage>();
		garbage.transform.position = pos;
		garbage.transform.parent = Instance.transform;
		garbage.transform.localRotation = Quaternion.identity;
		garbage.transform.localScale = Vector3.one * scale;
		var meshRenderer = garbage.GetComponentInChildren<MeshRenderer>();
		if (meshRenderer != null)
		{
			meshRenderer.material.mainTexture = tex;
		}
		trashBox.gameObject.SetActive(true);
		trashBox.RequestThrowGarbage(garbage);
		var renderers = trashBox.gameObject.GetComponentsInChildren<Renderer>();
		if (renderers != null)
		{
			foreach (var r in renderers)
			{
				r.enabled = isDispTrashBox;
			}
		}
	}

	/// <summary>
	/// Spawns the capture effect 1000 units back along z from the given position; Setup receives
	/// the original position.
	/// </summary>
	public void CaptureMob(Texture2D tex, Vector3 pos, System.Action onComplete)
	{
		var capture = ((GameObject)Object.Instantiate(Resources.Load("Common/AnimalCapture"))).GetComponent<AnimalCapture>();
		capture.transform.position = pos + Vector3.back * 1000f;
		capture.transform.parent = Instance.transform;
		capture.transform.localRotation = Quaternion.identity;
		capture.transform.localScale = Vector3.one;
		capture.Setup(pos, onComplete, tex);
	}

	/// <summary>
	/// Flashes the gold counter: any running flash is stopped, then the color fades from col to
	/// white over 0.5 s.
	/// </summary>
	public void FlashGoldInfo(Color col)
	{
		iTween.StopByName(gameObject, "GoldColorAnim");
		m_goldAnimColor = col;
		iTween.ValueTo(gameObject, iTween.Hash("name", "GoldColorAnim", "from", 0f, "to", 1f, "time", 0.5f, "onupdate", "OnUpdateGoldColor"));
	}

	protected void OnUpdateGoldColor(float value)
	{
		if (goldCurrentValue != null)
		{
			goldCurrentValue.color = Color.Lerp(m_goldAnimColor, Color.white, value);
		}
	}

	/// <summary>
	/// Birthday entry starts here: description, then birth date input, then confirmation. Every
	/// path out of it, closing or saving, raises OnBirthFinished once.
	/// </summary>
	public void ShowBirthDescriptionPanel(Panels panels)
	{
		var vm = new BirthDescViewModel();
		var panel = panels.Show<BirthSettingDescriptionPanel>("BirthDescriptionPanel", vm);
		vm.OnNext = () =>
		{
			ShowBirthPanel(panels);
			panel.Hide();
		};
		vm.OnClose = () =>
		{
			panel.Hide();
			OnBirthFinished.SafeInvoke();
		};
	}

	/// <summary>
	/// Date input starting from the default birthday; a year or month of 0 counts as not entered
	/// and shows an alert instead of moving on.
	/// </summary>
	private void ShowBirthPanel(Panels panels)
	{
		var vm = new BirthViewModel(false);
		var panel = panels.Show<BirthPanel>("BirthPanel", vm);
		panel.Set(BirthModel.defaultBirthday);
		vm.OnClose = () =>
		{
			panel.Hide();
			OnBirthFinished.SafeInvoke();
		};
		vm.OnNext = () =>
		{
			if (panel.year == 0 || panel.month == 0)
			{
				ShowAlertDialog(GameString.GetString(Message.Common_msg.PASSPORT_FAILD_INVALID_BIRTHDAY), () => { });
				return;
			}
			ShowBirthConfirmPanel(panels, panel);
		};
	}

	/// <summary>
	/// The chosen month is written into the session user's birthday (day 1) before the server call;
	/// on success the server's birth model replaces it and the login user is updated before all
	/// panels close.
	/// </summary>
	private void ShowBirthConfirmPanel(Panels panels, BirthPanel parent)
	{
		int year = parent.year;
		int month = parent.month;
		Session.current.user.birth.birthday = new DateTime(year, month, 1);
		var vm = new VisitorConfirmViewModel();
		var panel = panels.Show<VisitorConfirmPanel>("BirthConfirmPanel", vm);
		vm.OnNext = () =>
		{
			parent.Hide();
			var request = new SetBirthDay(year, month);
			request.Request((Error e, BirthModel obj) =>
			{
				if (e.hasError)
				{
					ShowAlertDialog(e.message, () => parent.Hide());
					return;
				}
				Session.current.user.birth = obj;
				SingletonBehaviour<Main>.Instance.UpdateLoginUserModel(Session.current.user);
				panel.Hide();
				parent.Hide();
				OnBirthFinished.SafeInvoke();
			});
		};
		vm.OnClose = () =>
		{
			panel.Hide();
			OnBirthFinished.SafeInvoke();
		};
	}

	/// <summary>
	/// Always turns the snow effect off first, then turns it on only when value is true and every
	/// condition passes: a user and session exist, the area id is below 20000, no gacha manager is
	/// present, the shop state is not current, no alert is up, and screen effects are enabled or
	/// the area id is 4.
	/// </summary>
	public void ShowSnowEffect(bool value)
	{
		if (snowEffect != null)
		{
			snowEffect.SetActive(false);
			if (Session.current.user == null) return;
			var gridFacade = SingletonBehaviour<GridFacade>.Instance;
			if (gridFacade.session == null || gridFacade.session.self.areaId >= 20000) return;
			if (SingletonBehaviour<GachaManager>.Instance != null) return;
			if (StateExtensions.GetCurrentState(SingletonBehaviour<Main>.Instance) is ShopState) return;
			if (isAlert) return;
			if (Session.current.screenEffect == 0 && gridFacade.session.self.areaId != 4) return;
			snowEffect.SetActive(value);
		}
	}

	public bool IsShowSnowEffect()
	{
		return snowEffect != null && snowEffect.activeSelf;
	}

	/// <summary>
	/// Base of the HUD modes. Entering locks the controllers for the behaviours a mode hides;
	/// leaving unlocks the same ones.
	/// </summary>
	private abstract class GameUIState : LightWeightState<GameUI>
	{
		/// <summary>
		/// Cached controllers for the hidden list, built on first use so session conditions are
		/// read when the state is entered.
		/// </summary>
		private VisibilityController[] m_controllers;

		protected GameUIState() {}

		protected override void EnterImpl()
		{
			var controllers = GetInvisibles();
			foreach (var controller in controllers) { controller.Lock(); }
		}

		protected override void LeaveImpl()
		{
			var controllers = GetInvisibles();
			foreach (var controller in controllers) { controller.Unlock(); }
		}

		/// <summary>
		/// Unlocks, drops the cache and locks again, so the hidden list is re-evaluated against the
		/// current session without changing state.
		/// </summary>
		public virtual void Refresh()
		{
			LeaveImpl();
			m_controllers = null;
			EnterImpl();
		}

		protected abstract IEnumerable<GameUIElement.Behaviour> GetInvisiblesImpl();

		/// <summary>
		/// Behaviours without a controller are dropped, so a mode may list elements that this HUD
		/// does not contain.
		/// </summary>
		private IEnumerable<VisibilityController> GetInvisibles()
		{
			return m_controllers ?? (m_controllers = GetInvisiblesImpl()
				.Select((elm) => manager.GetVisibilityController(elm)).NotNull().ToArray());
		}
	}

	/// <summary>
	/// Normal mode. Buyout, storage and result controls are always hidden; multiplayer play, pseudo
	/// sessions and commercial or spa areas each hide further groups.
	/// </summary>
	private class Viewing : GameUIState
	{
		public Viewing()
		{
		}

		protected override IEnumerable<GameUIElement.Behaviour> GetInvisiblesImpl()
		{
			yield return GameUIElement.Behaviour.BTN_RESULT_BACK;
			yield return GameUIElement.Behaviour.STORAGE;
			yield return GameUIElement.Behaviour.BUYOUT_WINDOW;
			yield return GameUIElement.Behaviour.BTN_BUYOUT_VIEW;

			if (Session.current.isMulti && !Session.current.isPreparing)
			{
				yield return GameUIElement.Behaviour.PEOPLE;
				yield return GameUIElement.Behaviour.BTN_MAP;
				yield return GameUIElement.Behaviour.BTN_AREA_SELECT;

				if (Session.current.isNpcMulti) yield return GameUIElement.Behaviour.BTN_VIEW;
				else yield return GameUIElement.Behaviour.BTN_VIEW_PVP;
			}
			if (Session.current.isPseudo)
			{
				yield return GameUIElement.Behaviour.GOLD;
				yield return GameUIElement.Behaviour.BTN_HOME;
				yield return GameUIElement.Behaviour.BTN_SLIDE;
			}
			if (Session.current.isMulti) yield return GameUIElement.Behaviour.BTN_CONFIG;

			yield return GameUIElement.Behaviour.ACTIVESKILL_WINDOW;
			yield return GameUIElement.Behaviour.MODE_MOVE;
			yield return GameUIElement.Behaviour.MODE_EDIT;
			yield return GameUIElement.Behaviour.BTN_EDIT;

			if (!Session.current.user.area.isCommercialInnerArea && !Session.current.user.area.isSpaArea)
			{
				yield return GameUIElement.Behaviour.AREA_INFO;
				if (!Session.current.isMulti) yield return GameUIElement.Behaviour.BTN_HOME;
				if (Session.current.isNpcMulti) yield return GameUIElement.Behaviour.PVP_LOG;
			}
			else
			{
				yield return GameUIElement.Behaviour.BTN_MISSION;
				yield return GameUIElement.Behaviour.BTN_PVP;
				yield return GameUIElement.Behaviour.PEOPLE;
				yield return GameUIElement.Behaviour.BTN_RANKING;
				yield return GameUIElement.Behaviour.PVP_LOG;
			}
		}
	}

	/// <summary>
	/// Visiting a friend: editing, currencies and the camera are hidden along with the multiplayer
	/// and pseudo groups.
	/// </summary>
	private class FriendViewing : GameUIState
	{
		public FriendViewing()
		{
		}

		protected override IEnumerable<GameUIElement.Behaviour> GetInvisiblesImpl()
		{
			yield return GameUIElement.Behaviour.BTN_RESULT_BACK;
			yield return GameUIElement.Behaviour.STORAGE;
			yield return GameUIElement.Behaviour.BUYOUT_WINDOW;
			yield return GameUIElement.Behaviour.BTN_BUYOUT_VIEW;
			yield return GameUIElement.Behaviour.ACTIVESKILL_WINDOW;
			yield return GameUIElement.Behaviour.COIN;
			yield return GameUIElement.Behaviour.BCOIN;
			yield return GameUIElement.Behaviour.MODE_MOVE;
			yield return GameUIElement.Behaviour.MODE_EDIT;
			yield return GameUIElement.Behaviour.BTN_EDIT;

			if (Session.current.isMulti && !Session.current.isPreparing)
			{
				yield return GameUIElement.Behaviour.PEOPLE;
				yield return GameUIElement.Behaviour.BTN_MAP;
				yield return GameUIElement.Behaviour.BTN_AREA_SELECT;
			}
			if (Session.current.isPseudo)
			{
				yield return GameUIElement.Behaviour.BTN_HOME;
				yield return GameUIElement.Behaviour.BTN_SLIDE;
			}

			yield return GameUIElement.Behaviour.BTN_CAMERA;
			yield return GameUIElement.Behaviour.AREA_INFO;
		}
	}

	/// <summary>
	/// Multiplayer preparation hides nearly all controls.
	/// </summary>
	private class PvpPreparingViewing : GameUIState
	{
		public PvpPreparingViewing() {}

		/// <summary>
		/// Refresh re-enters the mode that View() selects instead of recomputing, so the end of
		/// preparation switches back to normal viewing.
		/// </summary>
		public override void Refresh()
		{
			manager.View();
		}

		protected override IEnumerable<GameUIElement.Behaviour> GetInvisiblesImpl()
		{
			yield return GameUIElement.Behaviour.BTN_EDIT;
			yield return GameUIElement.Behaviour.BTN_RESULT_BACK;
			yield return GameUIElement.Behaviour.BTN_BUILD;
			yield return GameUIElement.Behaviour.EXTEND;
			yield return GameUIElement.Behaviour.BTN_HELP_PVP;
			yield return GameUIElement.Behaviour.BTN_MISSION;
			yield return GameUIElement.Behaviour.BTN_ITEM;
			yield return GameUIElement.Behaviour.BTN_CONFIG;
			yield return GameUIElement.Behaviour.BTN_MAP;
			yield return GameUIElement.Behaviour.BTN_AREA_SELECT;
			yield return GameUIElement.Behaviour.BTN_PRESENT;
			yield return GameUIElement.Behaviour.PVP_INFO;
			yield return GameUIElement.Behaviour.BTN_BUYOUT_VIEW;
			yield return GameUIElement.Behaviour.BUYOUT_WINDOW;
			yield return GameUIElement.Behaviour.COIN;
			yield return GameUIElement.Behaviour.BCOIN;
			yield return GameUIElement.Behaviour.GOLD;
			yield return GameUIElement.Behaviour.BTN_VIEW;
			yield return GameUIElement.Behaviour.BTN_VIEW_PVP;
			yield return GameUIElement.Behaviour.PEOPLE;
			yield return GameUIElement.Behaviour.ACTIVESKILL_WINDOW;
			yield return GameUIElement.Behaviour.MODE_MOVE;
			yield return GameUIElement.Behaviour.MODE_EDIT;
			yield return GameUIElement.Behaviour.BTN_PICTURE;
			yield return GameUIElement.Behaviour.THANK_YOU;
			yield return GameUIElement.Behaviour.BTN_CAMERA;
			yield return GameUIElement.Behaviour.BTN_RANKING;
			yield return GameUIElement.Behaviour.AREA_INFO;
		}
	}

	/// <summary>
	/// Result screen: almost everything is hidden, and the chat window too unless the main state is
	/// a multiplayer result state.
	/// </summary>
	private class ResultViewing : GameUIState
	{
		public ResultViewing()
		{
		}

		protected override IEnumerable<GameUIElement.Behaviour> GetInvisiblesImpl()
		{
			yield return GameUIElement.Behaviour.BTN_BUILD;
			yield return GameUIElement.Behaviour.EXTEND;
			yield return GameUIElement.Behaviour.BTN_HELP_PVP;
			yield return GameUIElement.Behaviour.BTN_MISSION;
			yield return GameUIElement.Behaviour.BTN_ITEM;
			yield return GameUIElement.Behaviour.BTN_EDIT;
			yield return GameUIElement.Behaviour.BTN_CONFIG;
			yield return GameUIElement.Behaviour.STORAGE;
			yield return GameUIElement.Behaviour.BTN_PRESENT;
			yield return GameUIElement.Behaviour.BTN_MAP;
			yield return GameUIElement.Behaviour.BTN_AREA_SELECT;
			yield return GameUIElement.Behaviour.PEOPLE;
			yield return GameUIElement.Behaviour.BTN_BUYOUT_VIEW;
			yield return GameUIElement.Behaviour.BUYOUT_WINDOW;
			yield return GameUIElement.Behaviour.ACTIVESKILL_WINDOW;
			yield return GameUIElement.Behaviour.STORAGE;
			yield return GameUIElement.Behaviour.BTN_PVP;
			yield return GameUIElement.Behaviour.BTN_SLIDE;
			yield return GameUIElement.Behaviour.PVP_TIME;
			yield return GameUIElement.Behaviour.PVP_LOG;
			yield return GameUIElement.Behaviour.PVP_INFO;
			yield return GameUIElement.Behaviour.BTN_VIEW;
			yield return GameUIElement.Behaviour.GOLD;
			yield return GameUIElement.Behaviour.BTN_HOME;
			yield return GameUIElement.Behaviour.COIN;
			yield return GameUIElement.Behaviour.BCOIN;
			yield return GameUIElement.Behaviour.MODE_MOVE;
			yield return GameUIElement.Behaviour.MODE_EDIT;
			yield return GameUIElement.Behaviour.BTN_PICTURE;
			yield return GameUIElement.Behaviour.THANK_YOU;
			yield return GameUIElement.Behaviour.BTN_CAMERA;
			yield return GameUIElement.Behaviour.BTN_RANKING;
			yield return GameUIElement.Behaviour.AREA_INFO;
			if (!(StateExtensions.GetCurrentState(SingletonBehaviour<Main>.Instance) is IResultMultiState))
			{
				yield return GameUIElement.Behaviour.CHAT_WINDOW;
			}
		}
	}

	/// <summary>
	/// Betting mode: the result-screen list plus the PvP view and result back buttons.
	/// </summary>
	private class BetViewing : GameUIState
	{
		public BetViewing()
		{
		}

		protected override IEnumerable<GameUIElement.Behaviour> GetInvisiblesImpl()
		{
			yield return GameUIElement.Behaviour.BTN_BUILD;
			yield return GameUIElement.Behaviour.EXTEND;
			yield return GameUIElement.Behaviour.BTN_HELP_PVP;
			yield return GameUIElement.Behaviour.BTN_MISSION;
			yield return GameUIElement.Behaviour.BTN_ITEM;
			yield return GameUIElement.Behaviour.BTN_EDIT;
			yield return GameUIElement.Behaviour.BTN_CONFIG;
			yield return GameUIElement.Behaviour.STORAGE;
			yield return GameUIElement.Behaviour.BTN_PRESENT;
			yield return GameUIElement.Behaviour.BTN_MAP;
			yield return GameUIElement.Behaviour.BTN_AREA_SELECT;
			yield return GameUIElement.Behaviour.PEOPLE;
			yield return GameUIElement.Behaviour.BTN_BUYOUT_VIEW;
			yield return GameUIElement.Behaviour.BUYOUT_WINDOW;
			yield return GameUIElement.Behaviour.ACTIVESKILL_WINDOW;
			yield return GameUIElement.Behaviour.STORAGE;
			yield return GameUIElement.Behaviour.BTN_PVP;
			yield return GameUIElement.Behaviour.BTN_SLIDE;
			yield return GameUIElement.Behaviour.PVP_LOG;
			yield return GameUIElement.Behaviour.BTN_VIEW;
			yield return GameUIElement.Behaviour.BTN_VIEW_PVP;
			yield return GameUIElement.Behaviour.GOLD;
			yield return GameUIElement.Behaviour.BTN_HOME;
			yield return GameUIElement.Behaviour.COIN;
			yield return GameUIElement.Behaviour.BCOIN;
			yield return GameUIElement.Behaviour.MODE_MOVE;
			yield return GameUIElement.Behaviour.MODE_EDIT;
			yield return GameUIElement.Behaviour.BTN_PICTURE;
			yield return GameUIElement.Behaviour.THANK_YOU;
			yield return GameUIElement.Behaviour.BTN_CAMERA;
			yield return GameUIElement.Behaviour.BTN_RESULT_BACK;
			yield return GameUIElement.Behaviour.BTN_RANKING;
			yield return GameUIElement.Behaviour.AREA_INFO;
			if (!(StateExtensions.GetCurrentState(SingletonBehaviour<Main>.Instance) is IResultMultiState))
			{
				yield return GameUIElement.Behaviour.CHAT_WINDOW;
			}
		}
	}

	/// <summary>
	/// Move mode: building, navigation and currency controls are hidden; people and storage are
	/// hidden only during active multiplayer play.
	/// </summary>
	private class Modifying : GameUIState
	{
		public Modifying()
		{
		}

		protected override IEnumerable<GameUIElement.Behaviour> GetInvisiblesImpl()
		{
			yield return GameUIElement.Behaviour.BTN_RESULT_BACK;
			yield return GameUIElement.Behaviour.BTN_BUILD;
			yield return GameUIElement.Behaviour.EXTEND;
			yield return GameUIElement.Behaviour.BTN_HELP_PVP;
			yield return GameUIElement.Behaviour.BTN_MISSION;
			yield return GameUIElement.Behaviour.BTN_ITEM;
			yield return GameUIElement.Behaviour.BTN_EDIT;
			yield return GameUIElement.Behaviour.BTN_CONFIG;
			yield return GameUIElement.Behaviour.BTN_PRESENT;
			yield return GameUIElement.Behaviour.BTN_MAP;
			yield return GameUIElement.Behaviour.BTN_AREA_SELECT;
			yield return GameUIElement.Behaviour.BTN_BUYOUT_VIEW;
			yield return GameUIElement.Behaviour.BTN_VIEW;
			yield return GameUIElement.Behaviour.BTN_VIEW_PVP;
			yield return GameUIElement.Behaviour.BTN_SLIDE;
			yield return GameUIElement.Behaviour.BUYOUT_WINDOW;

			if (Session.current.isMulti && !Session.current.isPreparing)
			{
				yield return GameUIElement.Behaviour.PEOPLE;
				yield return GameUIElement.Behaviour.STORAGE;
			}
			yield return GameUIElement.Behaviour.ACTIVESKILL_WINDOW;
			yield return GameUIElement.Behaviour.BTN_PVP;
			yield return GameUIElement.Behaviour.GOLD;
			yield return GameUIElement.Behaviour.COIN;
			yield return GameUIElement.Behaviour.BCOIN;
			yield return GameUIElement.Behaviour.BTN_PICTURE;
			yield return GameUIElement.Behaviour.THANK_YOU;
			yield return GameUIElement.Behaviour.MODE_EDIT;
			yield return GameUIElement.Behaviour.BTN_CAMERA;
			yield return GameUIElement.Behaviour.BTN_RANKING;
			yield return GameUIElement.Behaviour.BTN_HOME;
			if (!Session.current.user.area.isCommercialInnerArea && !Session.current.user.area.isSpaArea)
			{
				yield return GameUIElement.Behaviour.AREA_INFO;
			}
			else
			{
				yield return GameUIElement.Behaviour.PEOPLE;
			}
		}
	}

	/// <summary>
	/// Placement mode, hiding the move-mode set plus storage and mode controls.
	/// </summary>
	private class Plotting : GameUIState
	{
		public Plotting()
		{
		}

		protected override IEnumerable<GameUIElement.Behaviour> GetInvisiblesImpl()
		{
			yield return GameUIElement.Behaviour.BTN_RESULT_BACK;
			yield return GameUIElement.Behaviour.BTN_BUILD;
			yield return GameUIElement.Behaviour.EXTEND;
			yield return GameUIElement.Behaviour.BTN_HELP_PVP;
			yield return GameUIElement.Behaviour.BTN_MISSION;
			yield return GameUIElement.Behaviour.BTN_ITEM;
			yield return GameUIElement.Behaviour.BTN_EDIT;
			yield return GameUIElement.Behaviour.BTN_CONFIG;
			yield return GameUIElement.Behaviour.STORAGE;
			yield return GameUIElement.Behaviour.BTN_PRESENT;
			yield return GameUIElement.Behaviour.BTN_MAP;
			yield return GameUIElement.Behaviour.BTN_AREA_SELECT;
			yield return GameUIElement.Behaviour.BTN_BUYOUT_VIEW;
			yield return GameUIElement.Behaviour.BTN_VIEW;
			yield return GameUIElement.Behaviour.BTN_VIEW_PVP;
			yield return GameUIElement.Behaviour.BUYOUT_WINDOW;
			yield return GameUIElement.Behaviour.BTN_SLIDE;
			yield return GameUIElement.Behaviour.BTN_PVP;
			yield return GameUIElement.Behaviour.BTN_HOME;
			yield return GameUIElement.Behaviour.ACTIVESKILL_WINDOW;
			yield return GameUIElement.Behaviour.MODE_MOVE;
			yield return GameUIElement.Behaviour.MODE_EDIT;
			yield return GameUIElement.Behaviour.BTN_PICTURE;
			yield return GameUIElement.Behaviour.THANK_YOU;
			if (Session.current.isMulti && !Session.current.isPreparing) yield return GameUIElement.Behaviour.PEOPLE;
			yield return GameUIElement.Behaviour.BTN_CAMERA;
			yield return GameUIElement.Behaviour.BTN_RANKING;
			yield return GameUIElement.Behaviour.AREA_INFO;
			if (!Session.current.user.area.isCommercialInnerArea && !Session.current.user.area.isSpaArea)
			{
				yield return GameUIElement.Behaviour.AREA_INFO;
			}
			else
			{
				yield return GameUIElement.Behaviour.PEOPLE;
			}
		}
	}

	/// <summary>
	/// Edit mode; the edit button itself stays visible only while layouting, and chat is hidden.
	/// </summary>
	private class EditMode : GameUIState
	{
		public EditMode()
		{
		}

		protected override IEnumerable<GameUIElement.Behaviour> GetInvisiblesImpl()
		{
			yield return GameUIElement.Behaviour.BTN_RESULT_BACK;
			yield return GameUIElement.Behaviour.BTN_BUILD;
			yield return GameUIElement.Behaviour.EXTEND;
			yield return GameUIElement.Behaviour.BTN_HELP_PVP;
			yield return GameUIElement.Behaviour.BTN_MISSION;
			yield return GameUIElement.Behaviour.BTN_ITEM;
			yield return GameUIElement.Behaviour.BTN_CONFIG;
			yield return GameUIElement.Behaviour.STORAGE;
			yield return GameUIElement.Behaviour.BTN_PRESENT;
			yield return GameUIElement.Behaviour.BTN_MAP;
			yield return GameUIElement.Behaviour.BTN_AREA_SELECT;
			yield return GameUIElement.Behaviour.BTN_BUYOUT_VIEW;
			yield return GameUIElement.Behaviour.BUYOUT_WINDOW;
			yield return GameUIElement.Behaviour.BTN_SLIDE;
			yield return GameUIElement.Behaviour.BTN_PVP;
			yield return GameUIElement.Behaviour.BTN_VIEW_PVP;
			yield return GameUIElement.Behaviour.BTN_HOME;
			yield return GameUIElement.Behaviour.ACTIVESKILL_WINDOW;
			yield return GameUIElement.Behaviour.GOLD;
			yield return GameUIElement.Behaviour.COIN;
			yield return GameUIElement.Behaviour.BCOIN;
			yield return GameUIElement.Behaviour.MODE_MOVE;
			yield return GameUIElement.Behaviour.BTN_PICTURE;
			yield return GameUIElement.Behaviour.THANK_YOU;
			if (Session.current.isMulti && !Session.current.isPreparing) yield return GameUIElement.Behaviour.PEOPLE;
			if (!Session.current.isLayouting) yield return GameUIElement.Behaviour.BTN_EDIT;
			yield return GameUIElement.Behaviour.BTN_CAMERA;
			yield return GameUIElement.Behaviour.CHAT_WINDOW;
			yield return GameUIElement.Behaviour.BTN_RANKING;
			yield return GameUIElement.Behaviour.AREA_INFO;
		}
	}

	/// <summary>
	/// Buyout overview mode, hiding building, navigation and mode controls.
	/// </summary>
	private class BuyoutViewing : GameUIState
	{
		public BuyoutViewing()
		{
		}

		protected override IEnumerable<GameUIElement.Behaviour> GetInvisiblesImpl()
		{
			yield return GameUIElement.Behaviour.BTN_RESULT_BACK;
			yield return GameUIElement.Behaviour.BTN_BUILD;
			yield return GameUIElement.Behaviour.EXTEND;
			yield return GameUIElement.Behaviour.BTN_HELP_PVP;
			yield return GameUIElement.Behaviour.BTN_MISSION;
			yield return GameUIElement.Behaviour.BTN_ITEM;
			yield return GameUIElement.Behaviour.BTN_EDIT;
			yield return GameUIElement.Behaviour.BTN_CONFIG;
			yield return GameUIElement.Behaviour.STORAGE;
			yield return GameUIElement.Behaviour.BTN_PRESENT;
			yield return GameUIElement.Behaviour.BTN_MAP;
			yield return GameUIElement.Behaviour.BTN_AREA_SELECT;
			yield return GameUIElement.Behaviour.BUYOUT_WINDOW;
			yield return GameUIElement.Behaviour.BTN_BUYOUT_VIEW;
			yield return GameUIElement.Behaviour.ACTIVESKILL_WINDOW;
			yield return GameUIElement.Behaviour.GOLD;
			yield return GameUIElement.Behaviour.BTN_HOME;
			yield return GameUIElement.Behaviour.BTN_SLIDE;
			yield return GameUIElement.Behaviour.MODE_MOVE;
			yield return GameUIElement.Behaviour.MODE_EDIT;
			yield return GameUIElement.Behaviour.BTN_PICTURE;
			yield return GameUIElement.Behaviour.THANK_YOU;

			yield return GameUIElement.Behaviour.BTN_CAMERA;
			yield return GameUIElement.Behaviour.BTN_RANKING;
			yield return GameUIElement.Behaviour.AREA_INFO;
		}
	}

	/// <summary>
	/// Buyout branch selection mode, entered from ShowNpcPurchase; the buyout window is not in its
	/// hidden list, so it stays visible here.
	/// </summary>
	private class BuyoutSelectViewing : GameUIState
	{
		public BuyoutSelectViewing()
		{
		}

		protected override IEnumerable<GameUIElement.Behaviour> GetInvisiblesImpl()
		{
			yield return GameUIElement.Behaviour.BTN_RESULT_BACK;
			yield return GameUIElement.Behaviour.BTN_BUILD;
			yield return GameUIElement.Behaviour.EXTEND;
			yield return GameUIElement.Behaviour.BTN_HELP_PVP;
			yield return GameUIElement.Behaviour.BTN_MISSION;
			yield return GameUIElement.Behaviour.BTN_ITEM;
			yield return GameUIElement.Behaviour.BTN_EDIT;
			yield return GameUIElement.Behaviour.BTN_CONFIG;
			yield return GameUIElement.Behaviour.STORAGE;
			yield return GameUIElement.Behaviour.BTN_PRESENT;
			yield return GameUIElement.Behaviour.BTN_MAP;
			yield return GameUIElement.Behaviour.BTN_AREA_SELECT;
			yield return GameUIElement.Behaviour.BTN_PVP;
			yield return GameUIElement.Behaviour.BTN_VIEW;
			yield return GameUIElement.Behaviour.BTN_VIEW_PVP;
			yield return GameUIElement.Behaviour.BTN_SLIDE;
			yield return GameUIElement.Behaviour.PEOPLE;
			yield return GameUIElement.Behaviour.BTN_BUYOUT_VIEW;
			yield return GameUIElement.Behaviour.ACTIVESKILL_WINDOW;
			yield return GameUIElement.Behaviour.GOLD;
			yield return GameUIElement.Behaviour.BTN_HOME;
			yield return GameUIElement.Behaviour.BTN_SLIDE;
			yield return GameUIElement.Behaviour.MODE_MOVE;
			yield return GameUIElement.Behaviour.MODE_EDIT;
			yield return GameUIElement.Behaviour.BTN_PICTURE;
			yield return GameUIElement.Behaviour.THANK_YOU;
			yield return GameUIElement.Behaviour.BTN_CAMERA;
			yield return GameUIElement.Behaviour.BTN_RANKING;
			yield return GameUIElement.Behaviour.AREA_INFO;
		}

		/// <summary>
		/// Clears the branch highlight before the hidden elements are unlocked.
		/// </summary>
		protected override void LeaveImpl()
		{
			GameUI.Instance.CloseBuyoutWindow();
			base.LeaveImpl();
		}
	}

	/// <summary>
	/// Chat mode: chat stays visible while building, currency and navigation controls are hidden.
	/// </summary>
	private class ChatViewing : GameUIState
	{
		public ChatViewing()
		{
		}

		protected override IEnumerable<GameUIElement.Behaviour> GetInvisiblesImpl()
		{
			yield return GameUIElement.Behaviour.BTN_RESULT_BACK;
			yield return GameUIElement.Behaviour.BTN_BUILD;
			yield return GameUIElement.Behaviour.EXTEND;
			yield return GameUIElement.Behaviour.BTN_HELP_PVP;
			yield return GameUIElement.Behaviour.BTN_MISSION;
			yield return GameUIElement.Behaviour.BTN_ITEM;
			yield return GameUIElement.Behaviour.BTN_EDIT;
			yield return GameUIElement.Behaviour.BTN_CONFIG;
			yield return GameUIElement.Behaviour.STORAGE;
			yield return GameUIElement.Behaviour.BTN_PRESENT;
			yield return GameUIElement.Behaviour.BTN_MAP;
			yield return GameUIElement.Behaviour.BTN_AREA_SELECT;
			yield return GameUIElement.Behaviour.BUYOUT_WINDOW;
			yield return GameUIElement.Behaviour.BTN_BUYOUT_VIEW;
			yield return GameUIElement.Behaviour.ACTIVESKILL_WINDOW;
			yield return GameUIElement.Behaviour.GOLD;
			yield return GameUIElement.Behaviour.COIN;
			yield return GameUIElement.Behaviour.BCOIN;
			yield return GameUIElement.Behaviour.BTN_HOME;
			yield return GameUIElement.Behaviour.BTN_SLIDE;
			yield return GameUIElement.Behaviour.MODE_MOVE;
			yield return GameUIElement.Behaviour.MODE_EDIT;
			yield return GameUIElement.Behaviour.BTN_PICTURE;
			yield return GameUIElement.Behaviour.BTN_CAMERA;
			yield return GameUIElement.Behaviour.BTN_RANKING;
			yield return GameUIElement.Behaviour.AREA_INFO;
		}
	}

	/// <summary>
	/// Chat during PvP; it adds people and the PvP log to the ChatViewing set.
	/// </summary>
	private class ChatViewingInPvP : GameUIState
	{
		public ChatViewingInPvP()
		{
		}

		protected override IEnumerable<GameUIElement.Behaviour> GetInvisiblesImpl()
		{
			yield return GameUIElement.Behaviour.BTN_RESULT_BACK;
			yield return GameUIElement.Behaviour.BTN_BUILD;
			yield return GameUIElement.Behaviour.EXTEND;
			yield return GameUIElement.Behaviour.BTN_HELP_PVP;
			yield return GameUIElement.Behaviour.BTN_MISSION;
			yield return GameUIElement.Behaviour.BTN_ITEM;
			yield return GameUIElement.Behaviour.BTN_EDIT;
			yield return GameUIElement.Behaviour.BTN_CONFIG;
			yield return GameUIElement.Behaviour.STORAGE;
			yield return GameUIElement.Behaviour.BTN_PRESENT;
			yield return GameUIElement.Behaviour.BTN_MAP;
			yield return GameUIElement.Behaviour.BTN_AREA_SELECT;
			yield return GameUIElement.Behaviour.BUYOUT_WINDOW;
			yield return GameUIElement.Behaviour.BTN_BUYOUT_VIEW;
			yield return GameUIElement.Behaviour.ACTIVESKILL_WINDOW;
			yield return GameUIElement.Behaviour.GOLD;
			yield return GameUIElement.Behaviour.COIN;
			yield return GameUIElement.Behaviour.BCOIN;
			yield return GameUIElement.Behaviour.BTN_HOME;
			yield return GameUIElement.Behaviour.BTN_SLIDE;
			yield return GameUIElement.Behaviour.MODE_MOVE;
			yield return GameUIElement.Behaviour.MODE_EDIT;
			yield return GameUIElement.Behaviour.BTN_PICTURE;
			yield return GameUIElement.Behaviour.BTN_CAMERA;
			yield return GameUIElement.Behaviour.PEOPLE;
			yield return GameUIElement.Behaviour.PVP_LOG;
			yield return GameUIElement.Behaviour.BTN_RANKING;
			yield return GameUIElement.Behaviour.AREA_INFO;
		}
	}

	/// <summary>
	/// Chat on the result screen, hiding the result-screen controls while chat stays visible.
	/// </summary>
	private class ChatViewingInResult : GameUIState
	{
		public ChatViewingInResult()
		{
		}

		protected override IEnumerable<GameUIElement.Behaviour> GetInvisiblesImpl()
		{
			yield return GameUIElement.Behaviour.BTN_BUILD;
			yield return GameUIElement.Behaviour.EXTEND;
			yield return GameUIElement.Behaviour.BTN_HELP_PVP;
			yield return GameUIElement.Behaviour.BTN_MISSION;
			yield return GameUIElement.Behaviour.BTN_ITEM;
			yield return GameUIElement.Behaviour.BTN_EDIT;
			yield return GameUIElement.Behaviour.BTN_CONFIG;
			yield return GameUIElement.Behaviour.STORAGE;
			yield return GameUIElement.Behaviour.BTN_PRESENT;
			yield return GameUIElement.Behaviour.BTN_MAP;
			yield return GameUIElement.Behaviour.BTN_AREA_SELECT;
			yield return GameUIElement.Behaviour.PEOPLE;
			yield return GameUIElement.Behaviour.BTN_BUYOUT_VIEW;
			yield return GameUIElement.Behaviour.BUYOUT_WINDOW;
			yield return GameUIElement.Behaviour.ACTIVESKILL_WINDOW;
			yield return GameUIElement.Behaviour.STORAGE;
			yield return GameUIElement.Behaviour.BTN_PVP;
			yield return GameUIElement.Behaviour.BTN_SLIDE;
			yield return GameUIElement.Behaviour.PVP_TIME;
			yield return GameUIElement.Behaviour.PVP_LOG;
			yield return GameUIElement.Behaviour.PVP_INFO;
			yield return GameUIElement.Behaviour.BTN_VIEW;
			yield return GameUIElement.Behaviour.BTN_VIEW_PVP;
			yield return GameUIElement.Behaviour.GOLD;
			yield return GameUIElement.Behaviour.BTN_HOME;
			yield return GameUIElement.Behaviour.COIN;
			yield return GameUIElement.Behaviour.BCOIN;
			yield return GameUIElement.Behaviour.MODE_MOVE;
			yield return GameUIElement.Behaviour.MODE_EDIT;
			yield return GameUIElement.Behaviour.BTN_PICTURE;
			yield return GameUIElement.Behaviour.THANK_YOU;
			yield return GameUIElement.Behaviour.BTN_CAMERA;
			yield return GameUIElement.Behaviour.BTN_RANKING;
			yield return GameUIElement.Behaviour.AREA_INFO;
		}
	}

	/// <summary>
	/// Active skill mode, remembering the building whose skill is being used until the mode is
	/// left.
	/// </summary>
	private class ActiveSkillViewing : GameUIState
	{
		private BuildingModel m_invokeBuilding;

		public ActiveSkillViewing()
		{
		}

		protected override IEnumerable<GameUIElement.Behaviour> GetInvisiblesImpl()
		{
			yield return GameUIElement.Behaviour.BTN_RESULT_BACK;
			yield return GameUIElement.Behaviour.BTN_BUILD;
			yield return GameUIElement.Behaviour.EXTEND;
			yield return GameUIElement.Behaviour.BTN_HELP_PVP;
			yield return GameUIElement.Behaviour.BTN_MISSION;
			yield return GameUIElement.Behaviour.BTN_ITEM;
			yield return GameUIElement.Behaviour.BTN_EDIT;
			yield return GameUIElement.Behaviour.BTN_CONFIG;
			yield return GameUIElement.Behaviour.STORAGE;
			yield return GameUIElement.Behaviour.BTN_PRESENT;
			yield return GameUIElement.Behaviour.BTN_MAP;
			yield return GameUIElement.Behaviour.BTN_AREA_SELECT;
			yield return GameUIElement.Behaviour.BTN_BUYOUT_VIEW;
			yield return GameUIElement.Behaviour.BTN_PVP;
			yield return GameUIElement.Behaviour.BTN_VIEW;
			yield return GameUIElement.Behaviour.BTN_SLIDE;
			yield return GameUIElement.Behaviour.BUYOUT_WINDOW;
			yield return GameUIElement.Behaviour.MODE_MOVE;
			yield return GameUIElement.Behaviour.MODE_EDIT;
			yield return GameUIElement.Behaviour.BTN_PICTURE;
			yield return GameUIElement.Behaviour.THANK_YOU;
			yield return GameUIElement.Behaviour.BTN_HOME;

			if (Session.current.isMulti && !Session.current.isPreparing) yield return GameUIElement.Behaviour.PEOPLE;

			yield return GameUIElement.Behaviour.BTN_CAMERA;
			yield return GameUIElement.Behaviour.CHAT_WINDOW;
			yield return GameUIElement.Behaviour.BTN_RANKING;
			yield return GameUIElement.Behaviour.AREA_INFO;
		}

		public BuildingModel invokeBuilding { get { return m_invokeBuilding; } }

		/// <summary>
		/// Binds the active skill window, found by its behaviour among the given elements, to a new
		/// view model and forwards use and cancel to the callbacks.
		/// </summary>
		public void SetUp(BuildingModel selectBuilding, GameUIElement[] elements, System.Action use, System.Action cancel)
		{
			m_invokeBuilding = selectBuilding;
			var parent = elements.FirstOrDefault((x) => x.behaviour == GameUIElement.Behaviour.ACTIVESKILL_WINDOW);
			var vm = new ActiveSkillWindowViewModel(manager.viewModel, selectBuilding);
			vm.OnUse += () => use.Invoke();
			vm.OnCancel += () => cancel.Invoke();
			parent.GetComponent<BindingContext>().viewModel = vm;
		}

		protected override void LeaveImpl()
		{
			m_invokeBuilding = null;
			base.LeaveImpl();
		}
	}

}
