/*
 * Represents one building in a deck-editing list. Each instance records, as a bit mask, which
 * decks it is registered in, and exposes name, icon, level and cost text from its building
 * parameter definition. The view's select, set-deck and unset-deck handlers read the selected deck
 * index from the parent DeckViewModel, update the mask and animation state, then ask the parent to
 * update the deck. A placeholder with no parent or model fills empty slots and ignores selection.
 * FieldTargetBuildingViewModel adds a reference to a placed building, built either from the model
 * or from a hash.
 */
using UnityEngine;
using System.Text;
using UnityEngine.Assertions;

using President.Models;
using President.Models.Defs;
using President.App;
using President.Views;

namespace President.ViewModels
{
	public class TargetBuildingViewModel : ViewModel
	{
		private DeckViewModel m_parent;
		private BuildingParameterDef m_model;
		private SpriteRepresentation m_ticketIcon;
		/// <summary>
		/// Bit n set means the building is registered in deck n, so deck indexes 0 to 31 fit in the
		/// int.
		/// </summary>
		private int m_setDeck;
		private bool m_isSelect = false;
		/// <summary>
		/// 0 after deselection, 1 after being placed into a deck, 2 after being selected; the view
		/// reads it through animationState.
		/// </summary>
		private int m_animationState;
		private bool m_isShowLevel = true;
		private bool m_isShowGrowthCost = false;
		private bool m_isPlaceholder;

		public TargetBuildingViewModel( DeckViewModel parent, BuildingParameterDef model ) : base( null )
		{
			m_parent = parent;
			m_model = model;
			// The ticket icon is the same fixed item sprite for every building.
			m_ticketIcon = SpriteRepresentation.Item( "CB_UI_Icon_Product080_A_001" );
		}

		/// <summary>
		/// Used only by CreatePlaceholder; parent, model and ticket icon stay null.
		/// </summary>
		private TargetBuildingViewModel( bool isPlaceholder )
		{
			m_isPlaceholder = isPlaceholder;
		}

		public BuildingParameterDef model { get { return m_model; } }

		/// <summary>
		/// デッキ登録配置
		/// </summary>
		public void SetDeck( int index )
		{
			// For example, mask 0b0001 with index 2 becomes 0b0101; setting a deck that is already
			// set changes nothing.
			m_setDeck |= ( 1 << index );
		}

		/// <summary>
		/// デッキ登録解除
		/// </summary>
		public void ResetDeck( int index )
		{
			// Clears only that deck's bit; for example, 0b0101 with index 0 becomes 0b0100.
			m_setDeck &= ~( 1 << index );
		}

		/// <summary>
		/// デッキ登録解除（対象の全デッキ）
		/// </summary>
		public void ResetAllDeck()
		{
			m_setDeck = 0;
		}

		/// <summary>
		/// デッキ登録判定
		/// </summary>
		public bool IsSetDeck( int index )
		{
			return ( ( 1 << index ) & m_setDeck ) != 0;
		}

		/// <summary>
		/// デッキ登録判定
		/// </summary>
		public bool isSetDeck { get { return m_parent != null && IsSetDeck( m_parent.selectDeckIndex ); } }

		/// <summary>
		/// 選択しているか
		/// </summary>
		public bool isSelect
		{
			get { return m_isSelect; }
			set
			{
				m_isSelect = value;
				// Deselecting resets the animation state to 0; selecting alone leaves it
				// unchanged.
				if ( !m_isSelect )
				{
					m_animationState = 0;
				}
			}
		}

		/// <summary>
		/// アニメーション状態
		/// </summary>
		public int animationState { get { return m_animationState; } }

		/// <summary>
		/// 成長コスト表示
		/// </summary>
		public bool isShowGrowthCost
		{
			get { return m_isShowGrowthCost; }
			set { m_isShowGrowthCost = value; }
		}

		/// <summary>
		/// プレースホルダーか？
		/// </summary>
		public bool isPlaceholder
		{
			get { return m_isPlaceholder; }
		}

		// ========================================================
		// View

		/// <summary>
		/// 選択
		/// </summary>
		protected void OnSelect()
		{
			// プレースホルダーなら、選択変更しない
			// If it is placeholder, do not change the selection
			if ( m_isPlaceholder ) return;

			// Selection plays animation 2 and shows this building in the parent's info panel; each
			// selection also flips variableCostText between stock and growth cost.
			m_animationState = 2;

			m_parent.buildingInfo.Set( this );

			// [memo] 成長コストに変更する
			m_isShowGrowthCost = !m_isShowGrowthCost;
			SetDirty();
		}

		/// <summary>
		/// デッキに配置する
		/// </summary>
		protected void OnSetDeck()
		{
			// [memo] デッキ登録できるのは最大30デッキまで
			// Maximum of 30 decks can be registered as deck
			if ( m_parent.deckListViewModel.deckCount >= 30 )
            {
				// The limit 30 is formatted into the alert text, and the alert's callback does
				// nothing, so the building stays unregistered.
				string message = GameString.GetString( Message.Common_msg.CONFIRM_REACH_DECK_COUNT_MAX );
				GameUI.Instance.ShowAlertDialog( string.Format( message, 30 ),  () => { return; });
				return;
			}
				


			// Registers the building in the deck currently selected in the parent and plays
			// animation 1, then has the parent update the deck before the view refreshes.
			SetDeck( m_parent.selectDeckIndex );

			m_animationState = 1;

			m_parent.UpdateDeck();
			SetDirty();
		}

		/// <summary>
		/// デッキから削除する
		/// </summary>
		protected void OnUnsetDeck()
		{
			// Unlike OnSetDeck, this has no count check and no animation change; clearing a bit
			// that is not set leaves the mask unchanged.
			ResetDeck( m_parent.selectDeckIndex );

			m_parent.UpdateDeck();
			SetDirty();
		}

		/// <summary>
		/// レベル表示かコスト表示
		/// </summary>
		public void ToggleShowInfo()
		{
			// isShowCost is the negation of this flag, so level and cost are never shown together.
			m_isShowLevel = !m_isShowLevel;
			SetDirty();
		}

		/// <summary>
		/// 詳細表示
		/// </summary>
		protected void OnInfo()
		{
			var vm = new InfoWindowViewModel( m_model );
			// Opens the info window panel with a new view model for this definition each time.
			SingletonBehaviour<PanelManager>.Instance.Show<BasicPanel>( "InfoWindowPanel", vm );
		}

		/// <summary>
		/// 名称
		/// </summary>
		public string name { get { return ( m_model == null ) ? string.Empty : m_model.building.name; } }

		/// <summary>
		/// 画像
		/// </summary>
		public SpriteRepresentation image { get { return ( m_model == null ) ? null : m_model.building.icon; } }

		/// <summary>
		/// 画像（チケット）
		/// </summary>
		public SpriteRepresentation ticket { get { return m_ticketIcon; } }

		/// <summary>
		/// レベル表示
		/// </summary>
		public bool isShowLevel { get { return m_isShowLevel; } }

		/// <summary>
		/// コスト表示
		/// </summary>
		public bool isShowCost { get { return !m_isShowLevel; } }

		/// <summary>
		/// レベル
		/// </summary>
		public string levelText { get { return ( m_model == null ) ? string.Empty : ( "Lv." + m_model.GetLevel() ); } }

		/// <summary>
		/// コスト
		/// </summary>
		public string costText { get { return stockCostText; } }

		/// <summary>
		/// 成長予定コスト
		/// </summary>
		public string variableCostText { get { return ( m_isShowGrowthCost ) ? growthCostText : stockCostText; } }

		/// <summary>
		/// 在庫コスト
		/// </summary>
		public string stockCostText { get { return ( m_model == null ) ? string.Empty : m_model.building.stockCost.ToString(); } }

		/// <summary>
		/// 成長コスト
		/// </summary>
		public string growthCostText { get { return ( m_model == null ) ? string.Empty : m_model.building.growthCost.ToString(); } }

		/// <summary>
		/// レベル/最大レベル
		/// </summary>
		public string currentLevelPerMax { get { return ( m_model == null ) ? string.Empty : ( m_model.GetLevel() + "/" + m_model.GetMaxLevel() ); } }

		/// <summary>
		/// 最大レベルか
		/// </summary>
		public bool isLevelMax { get { return m_model != null && m_model.GetLevel() == m_model.GetMaxLevel(); } }

		/// <summary>
		/// 説明
		/// </summary>
		public ViewModel desc { get { return ( m_model == null ) ? null : new BuildingDescriptionViewModel( this, m_model ); } }

		/// <summary>
		/// プレースホルダー生成
		/// </summary>
		public static TargetBuildingViewModel CreatePlaceholder()
		{
			// A placeholder has no model, so its name, level and cost texts are empty, image and
			// desc are null, and isLevelMax is false.
			return new TargetBuildingViewModel( true );
		}
	}

	/// <summary>
	/// フィールドで選択した建物
	/// </summary>
	public class FieldTargetBuildingViewModel : TargetBuildingViewModel
	{
		/// <summary>
		/// Reference into the building collection, created either from the model or from a hash
		/// string.
		/// </summary>
		private CollectionManager<BuildingModel>.Ref m_building;

		/// <summary>
		/// The parameter definition comes from the model's buildingParam.
		/// </summary>
		public FieldTargetBuildingViewModel( DeckViewModel parent, BuildingModel model ) : base( parent, model.buildingParam )
		{
			m_building = new CollectionManager<BuildingModel>.Ref( model );
		}

		/// <summary>
		/// Here the definition is passed in separately, because the building is given only by its
		/// hash.
		/// </summary>
		public FieldTargetBuildingViewModel( DeckViewModel parent, string hash, BuildingParameterDef param ) : base( parent, param )
		{
			m_building = new CollectionManager<BuildingModel>.Ref( hash );
		}

		public CollectionManager<BuildingModel>.Ref building { get { return m_building; } }
	}
}
