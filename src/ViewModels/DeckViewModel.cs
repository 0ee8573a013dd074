/*
 * Deck editor built from one TargetBuildingViewModel per candidate building. Over those it keeps
 * three DeckListViewModel views, one per deck index, and a grid of rows filtered by category. The
 * viewed deck index is static, so it carries over between instances. Any edit marks the editor as
 * modified; switching decks or closing while modified goes through ConfirmSave, which checks the
 * cost limit and then the deck size before calling UserModel.ApplyDeck.
 * BuildingDetailInfoViewModel keeps the single selected building and its highlight.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using President.Models;
using Message;
using BuildingType = President.Models.Defs.BuildingTypeDef.buildingTypeId;

namespace President.ViewModels
{
	/// <summary>デッキViewModel.</summary>
	public class DeckViewModel : BasicViewModel
	{
		/// <summary>
		/// Items per grid row: 12 filtered buildings give rows of 5, 5 and 2.
		/// </summary>
		const int ColumnNum = 5;

		public const int MAX_DECK_NUM = 3;
		public const int MAX_DECK_SIZE = 30;
		// カテゴリ
		private enum FilterType
		{
			ALL = 0,
			HOUSE,
			COMMERCE_PRODUCTION,
			PARK_PUBLIC,
			ELECTRICITY_WATER,
			ROAD_PREVENTION,
		}

		private UserModel m_user;
		private bool m_isModified = false;
		// セーブデータに含まれていないチュートリアル用の状態なので、クラス内に閉じ込める
		private static int s_currentViewDeckIndex = 0;
		private List<TargetBuildingViewModel> m_targetList;
		private List<PanelStorage.ContainerViewModel> m_buildings;
		private List<DeckListViewModel> m_deckList;
		private BuildingDetailInfoViewModel m_buildingInfoViewModel;
		/// <summary>
		/// OnFilterChange steps through the enum values in order, and selectCategory receives them
		/// as integers, so the order of FilterType matters.
		/// </summary>
		private FilterType  m_currentFilterType = FilterType.ALL;
		private int m_deckCostLimit;

		// 都市類図鑑用データ
		private StorageBuildings m_others;
		private List<Models.Apis.FieldBuildingModel> m_otherFields;
		
		/// <summary>コンストラクタ.</summary>
		public DeckViewModel(UserModel user, int deckCostLimit, StorageBuildings others, List<Models.Apis.FieldBuildingModel> fields)
		{
			m_user = user;
			m_deckCostLimit = deckCostLimit;
			// チュートリアル用
			m_others = others;
			m_otherFields = fields;
			
			ResetDecks();
			m_buildingInfoViewModel = new BuildingDetailInfoViewModel();
			// A close request is routed through Close so that unsaved edits prompt for saving
			// first.
			OnRequestClose += Close;
		}

		/// <summary>閉じた時に呼ばれます.</summary>
		public event Command OnClose = () => { };

		public event Command OnAcceptEnd = () => { };

		/// <summary>買い取り画面に移動.</summary>
		public event Command OnEdit = () => { };

		/// <summary>選択中のデッキのインデックス.</summary>
		public int selectDeckIndex
		{
			get
			{
				return s_currentViewDeckIndex;
			}
			set
			{
				s_currentViewDeckIndex = value;
			}
		}

		/// <summary>最後のデッキかどうか.</summary>
		public bool isLastDeck
		{
			get { return s_currentViewDeckIndex == MAX_DECK_NUM - 1; }
		}

		/// <summary>最初のデッキかどうか.</summary>
		public bool isFirstDeck
		{
			get { return s_currentViewDeckIndex == 0; }
		}

		/// <summary>真ん中のデッキかどうか.</summary>
		public bool isMidDeck
		{
			get { return !isLastDeck && !isFirstDeck; }
		}

		/// <summary>デッキのワールド座標.</summary>
		public Vector3 deckpos
		{
			// Each deck is offset 800 units to the left: index 2 gives x = -1600.
			get { return new Vector3(s_currentViewDeckIndex * -800, 0, 0); }
		}

		public int showCategory
		{
			get { return (int)m_currentFilterType; }
		}

		public void selectCategory(string param)
		{
			// int.Parse throws on non-numeric text; any integer is cast without a range check, and
			// values outside the enum fall to ApplyFilter's default case, which shows everything.
			int type = int.Parse(param);
			m_currentFilterType = (FilterType)type;
			ResetItems();
			SetDirty();
		}

		#region UI Actions
		public void OnPrev(GameObject obj)
		{
			OnPrevDeck();
		}

		public void OnPrevDeck()
		{
			if (isFirstDeck)
			{
				return;
			}
			// The flag is cleared before the prompt. ConfirmSave passes onOk as both callbacks of
			// the confirm panel, so the deck moves either way, and ResetDecks reloads from the
			// user's saved decks, which drops any unapplied edits.
			if (m_isModified)
			{
				m_isModified = false;
				ConfirmSave(() =>
				{
					ResetDecks();
					s_currentViewDeckIndex--;
					SetDirty();
				});
				return;
			}
			s_currentViewDeckIndex--;
			SetDirty();
		}

		public void OnNext(GameObject obj)
		{
			OnNextDeck();
		}

		public void OnNextDeck()
		{
			if (isLastDeck)
			{
				return;
			}
			if (m_isModified)
			{
				m_isModified = false;
				ConfirmSave(() =>
				{
					ResetDecks();
					s_currentViewDeckIndex++;
					SetDirty();
				});
				return;
			}
			s_currentViewDeckIndex++;
			SetDirty();
		}

		#endregion

		/// <summary>建物リスト.</summary>
		public List<PanelStorage.ContainerViewModel> buildings
		{
			get { return m_buildings; }
		}

		/// <summary>デッキリスト.</summary>
		public List<DeckListViewModel> deckList
		{
			get { return m_deckList;}
		}

		/// <summary>デッキリスト.</summary>
		/// 現在表示中のデッキリストのみ取得
		public DeckListViewModel deckListViewModel
		{
			// This indexes the three lists by the static index, so that index must stay between 0
			// and 2.
			get { return m_deckList[s_currentViewDeckIndex]; }
		}

		/// <summary>建物の詳細用.</summary>
		public BuildingDetailInfoViewModel buildingInfo
		{
			get { return m_buildingInfoViewModel; }
		}

		/// <summary>カテゴリ.</summary>
		public bool isAciveFilterAll 
		{ 
			get { return m_currentFilterType == FilterType.ALL;}
		}

		/// <summary>カテゴリ.</summary>
		public bool isAciveFilterHouse 
		{ 
			get { return m_currentFilterType == FilterType.HOUSE;}
		}


		/// <summary>カテゴリ.</summary>
		public bool isAciveFilterCommerceProduction 
		{ 
			get { return m_currentFilterType == FilterType.COMMERCE_PRODUCTION;}
		}


		/// <summary>カテゴリ.</summary>
		public bool isAciveFilterParkPublic 
		{ 
			get { return m_currentFilterType == FilterType.PARK_PUBLIC;}
		}

		/// <summary>カテゴリ.</summary>
		public bool isAciveFilterElectricityWater 
		{ 
			get { return m_currentFilterType == FilterType.ELECTRICITY_WATER;}
		}

		/// <summary>デッキの合計建設コスト上限.</summary>
		public int deckCostLimit
		{
			get { return m_deckCostLimit; }
		}

		/// <summary>デッキ再取得.</summary>
		public void ResetDecks()
		{
			// チュートリアルの場合、User内に建物情報がなくOther内にある場合がある
			// こんな感じで対応しました(都市類図鑑と同様)
			m_targetList = Deck.CreateViewModel(m_user.decks, this, m_user, m_others, m_otherFields);
			// All three lists read the same m_targetList, and each filters it by its own deck
			// index.
			m_deckList = new List<DeckListViewModel>();
			for (int i = 0; i < MAX_DECK_NUM; i++)
			{
				m_deckList.Add(new DeckListViewModel(m_targetList, m_deckCostLimit, i, this));
			}

			ResetItems();
		}

		/// <summary>一覧再表示.</summary>
		public void ResetItems()
		{
			// Filtered items are numbered 0, 1, 2 and so on, grouped by index / 5, and each group
			// becomes one panel row.
			var rows = m_targetList
				.Where(ApplyFilter)
				.Cast<ViewModel>()
				.Select((x, i) => new { vm = x, index = i })
				.GroupBy(x => x.index / ColumnNum)
				.Select(x => x.Select(xx => xx.vm));
			m_buildings = rows.Select(x => new PanelStorage.ContainerViewModel(this, x)).ToList();
			SetDirty();
		}

		/// <summary>デッキを更新.</summary>
		public void UpdateDeck()
		{
			m_isModified = true;
			// Only the list for the deck currently shown is rebuilt.
			deckListViewModel.Update(m_targetList);
			m_buildingInfoViewModel.SetDirty();
		}

		/// <summary>オススメ上書き.</summary>
		public void OnRecommend()
		{
			m_isModified = true;
			// The current deck's membership is first cleared on every target; SelectRecomend then
			// picks buildings within the cost limit to add back.
			m_targetList.ForEach(s => s.ResetDeck(s_currentViewDeckIndex));
			var recommend = m_targetList.SelectRecomend(m_deckCostLimit);

			foreach (var r in recommend)
			{
				r.SetDeck(s_currentViewDeckIndex);
			}

			m_buildingInfoViewModel.Set(null);
			deckListViewModel.Update(m_targetList);
			ResetItems();
		}

		/// <summary>リセット.</summary>
		public void OnReset()
		{
			m_isModified = true;
			m_targetList.ForEach(s => s.ResetDeck(s_currentViewDeckIndex));

			m_buildingInfoViewModel.Set(null);
			deckListViewModel.Update(m_targetList);
			ResetItems();
		}

		/// <summary>情報ボタン.</summary>
		public void OnInfoChange()
		{
			m_targetList.ForEach(s => s.ToggleShowInfo());
		}
		

		/// <summary>カテゴリ切り替え.</summary>
		public void OnFilterChange()
		{
			// The cycle runs ALL, HOUSE, COMMERCE_PRODUCTION, PARK_PUBLIC, ELECTRICITY_WATER and
			// back to ALL; ROAD_PREVENTION can only be reached through selectCategory.
			if (m_currentFilterType == FilterType.ELECTRICITY_WATER)
			{
				m_currentFilterType = FilterType.ALL;
			}
			else
			{
				m_currentFilterType++;
			}
			ResetItems();
		}

		/// <summary>保存.</summary>
		public void OnAccept()
		{
			// The cost limit is checked first and blocks saving; a deck below 30 only shows a
			// warning and is saved once the alert is dismissed.
			if ( deckListViewModel.deckCost > m_deckCostLimit )
			{
				string message = GameString.GetString(Common_msg.CONFIRM_REACH_DECK_COST_MAX);
				GameUI.Instance.ShowAlertDialog(message, () => { });
				return;
			}
				
			if( deckListViewModel.deckCount < MAX_DECK_SIZE )
			{
				string message = GameString.GetString(Common_msg.CONFIRM_REGISTER_DECK_SHORTAGE);
				GameUI.Instance.ShowAlertDialog(message, () =>
            	{
					// デッキを更新.
					var deciList = Deck.CreateDeckList(this);
					m_user.ApplyDeck(deciList);
					OnAcceptEnd();
				});
				return;
			}
			
			// デッキを更新.
			var decks = Deck.CreateDeckList(this);
			m_user.ApplyDeck(decks);
			OnAcceptEnd();
		}

		public void OnSelectDeck()
		{
			// 選択したデッキへのindexを代入しておく
			Session.current.user.selectDeckIndex = s_currentViewDeckIndex;
			OnRequestClose();
		}

		/// <summary>フィルタ.</summary>
		public bool ApplyFilter(TargetBuildingViewModel building)
		{
			switch (m_currentFilterType)
			{
			case FilterType.HOUSE:
				return building.model.building.type.id == (int)BuildingType.HOUSE;
			case FilterType.COMMERCE_PRODUCTION:
				return building.model.building.type.id == (int)BuildingType.COMMERCE || building.model.building.type.id == (int)BuildingType.PRODUCTION;
			case FilterType.PARK_PUBLIC:
				return building.model.building.type.id == (int)BuildingType.PARK || building.model.building.type.id == (int)BuildingType.PUBLIC;
			case FilterType.ELECTRICITY_WATER:
				return building.model.building.type.id == (int)BuildingType.ELECTRICITY || building.model.building.type.id == (int)BuildingType.WATAR;

			case FilterType.ROAD_PREVENTION:
				// This case matches prevention types as well as any road-kind building.
				return building.model.building.type.isPrevention || building.model.building.isKindOfRoad;
			default:
				return true;
			}
		}

		public void Close()
		{
			if (m_isModified)
			{
				ConfirmSave(() =>
				{
					OnClose();
				});
			}
			else
			{
				OnClose();
			}
		}
		
		public void ConfirmSave(System.Action onOk)
		{
			string message = GameString.GetString(Common_msg.CONFIRM_DECK_MODIFIED);
			// onOk is also passed as the confirm panel's other callback, so that path continues
			// without saving.
			GameUI.Instance.ShowConfirmPanel(message, () =>
			{
				if ( deckListViewModel.deckCost > m_deckCostLimit )
				{
					string error = GameString.GetString(Common_msg.CONFIRM_REACH_DECK_COST_MAX);
					// When the deck is over the cost limit, onOk runs after the alert without
					// applying the decks.
					GameUI.Instance.ShowAlertDialog(error, onOk);
					return;
				}
				
				if( deckListViewModel.deckCount < MAX_DECK_SIZE )
				{
					string error = GameString.GetString(Common_msg.CONFIRM_REGISTER_DECK_SHORTAGE);
					GameUI.Instance.ShowAlertDialog(error, () =>
	            	{
						// デッキを更新.
						var deciList = Deck.CreateDeckList(this);
						m_user.ApplyDeck(deciList);
						onOk();
					});
					return;
				}
				
				// デッキを更新.
				var decks = Deck.CreateDeckList(this);
				m_user.ApplyDeck(decks);
				onOk();
			},
			onOk);
		}
	}

	/// <summary>デッキリストの内容.</summary>
	public class DeckListViewModel : ViewModel
	{
		/// <summary>
		/// This deck index selects which deck's membership flag of each target this list reads.
		/// </summary>
		private int m_deckIndex;	// このデッキリストはどのデッキなのか
			
		private List<TargetBuildingViewModel> m_deckItems;

		private readonly int m_deckCostLimit;

		/// <summary>コンストラクタ.</summary>
		public DeckListViewModel(IEnumerable<TargetBuildingViewModel> list, int deckCostLimit, int deckIndex, ViewModel parent) : base(parent)
		{
			m_deckCostLimit = deckCostLimit;
			m_deckIndex = deckIndex;
			Update(list);
		}

		public List<TargetBuildingViewModel> items
		{
			get 
			{
				// 足りない部分は空を表示する
				var none = Enumerable.Repeat(TargetBuildingViewModel.CreatePlaceholder(),
					DeckViewModel.MAX_DECK_SIZE - m_deckItems.Count);
				return m_deckItems.Concat(none).ToList();
			}
		}

		public List<TargetBuildingViewModel> deck
		{
			get { return m_deckItems; }
		}

		public int deckCount
		{
			get
			{
				// Membership is checked again at read time, because flags can change after the
				// last Update.
				return m_deckItems.Count(b=>b.IsSetDeck(m_deckIndex));
			}
		}

		public string deckCountText
		{
			get
			{
				var deckSize = DeckViewModel.MAX_DECK_SIZE;
				return (deckCount) + "/" + deckSize;
			}
		}

		public int deckCost
		{
			get 
			{
				// The deck cost is the sum of stockCost over items still set in this deck.
				var cost = m_deckItems.Where(b=>b.IsSetDeck(m_deckIndex)).Select(s => s.model.building.stockCost);
				return cost.Sum();
			}
		}

		public string deckCostText
		{
			get
			{
				return deckCost + "/" + m_deckCostLimit;
			}
		}

		/// <summary>制限を超えたか.</summary>
		public bool isOverDeckCostLimit
		{
			get { return deckCost > m_deckCostLimit; }
		}

		public void Update(IEnumerable<TargetBuildingViewModel> list)
		{
			// This takes a snapshot of the members of this deck; it changes only when Update is
			// called again.
			m_deckItems = list.Where(x => x.IsSetDeck(m_deckIndex)).ToList();
			SetDirty();
		}
	}

	/// <summary>ビルディング詳細の表示内容.</summary>
	public class BuildingDetailInfoViewModel : ViewModel
	{
		TargetBuildingViewModel m_selecteBuilding;

		public TargetBuildingViewModel selectedItem
		{
			get { return m_selecteBuilding; }
			// Unlike Set, the setter leaves the isSelect flags and the dirty state untouched.
			set
			{
				m_selecteBuilding = value;
			}
		}

		/// <summary>選択中.</summary>
		public bool isSelected 
		{
			get { return m_selecteBuilding != null; }
		}

		/// <summary>選択.</summary>
		public void Set(TargetBuildingViewModel selectedBuilding)
		{
			// The previous selection is unhighlighted and the new one highlighted, and both are
			// redrawn; Set(null) only clears the selection.
			if (m_selecteBuilding != null)
			{
				m_selecteBuilding.isSelect = false;
				m_selecteBuilding.SetDirty();
			}
			if (selectedBuilding != null)
			{
				selectedBuilding.isSelect = true;
				selectedBuilding.SetDirty();
			}

			m_selecteBuilding = selectedBuilding;
			SetDirty();
		}
	}
}
