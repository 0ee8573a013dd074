/*
 * Shows a popup panel of information sections above a building on the grid. Awake moves every
 * child BuildingInfoContent under a new "base" object inside the panel sprite and hides them all.
 * SetBuildingInfo turns the building's state and the session flags into an ordered list of tag
 * strings. It passes them to Set, which shows the matching contents stacked from top to bottom and
 * sizes the background. It then fits the BoxCollider to that size. LateUpdate keeps the popup
 * placed over the followed object, and some building kinds also start HTTP requests that fill
 * lists on Session.current.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using President;
using President.Binders;
using President.Grid;
using President.ViewModels;
using President.Models;
using President.Models.Defs;
using President.Models.Skills;
using President.Views;
using System.Linq;

/// <summary>
/// 建物の情報を表示するUIです
/// 表示したいシーンにおいて、接続先のGridが存在しないと正常に動作しません
/// </summary>
public class BuildingInfo : MonoBehaviour
{
	/// <summary>
	/// Used as padding above and below the stacked contents, and as the extra height of the
	/// collider's centre.
	/// </summary>
	private const int PanelMargin = 10;

	/// <summary>
	/// Set finds a content by tag and takes the first match, so when two contents share a tag only
	/// the first is ever shown.
	/// </summary>
	private List<BuildingInfoContent> m_contents = new List<BuildingInfoContent>();
	/// <summary>
	/// Stays null until SetBuildingInfo runs, and LateUpdate does nothing while it is null.
	/// </summary>
	private Transform m_followObject;
	/// <summary>
	/// Vector3.zero means the prefab's collider has not been read yet, and the first
	/// SetBuildingInfo call fills this.
	/// </summary>
	private Vector3 m_defaultSize = Vector3.zero;
	private Vector3 m_defaultCenter = Vector3.zero;
	[SerializeField] protected CameraScreenEvent m_plantCameraScreenEvent;

	[SerializeField]
	protected tk2dSlicedSprite m_panel;
	private Transform m_panelBase;

	protected void Awake()
	{
		// パネルの原点調整
		m_panel.transform.localPosition = Vector3.zero;
		// Holding every content under one child lets Set move the whole stack with a single
		// localPosition, apart from the panel sprite's own offset.
		GameObject baseObj = new GameObject("base");
		baseObj.transform.parent = m_panel.transform;
		baseObj.transform.localPosition = Vector3.zero;
		m_panelBase = baseObj.transform;

		// The contents start hidden, and only Set turns on the ones it selects.
		m_contents = GetComponentsInChildren<BuildingInfoContent>().ToList();
		foreach (BuildingInfoContent content in m_contents)
		{
			content.gameObject.SetActive(false);
			content.transform.parent = m_panelBase;
		}
	}

	/// <summary>
	/// 表示する対象のGameObjectを設定します
	/// </summary>
	/// <param name="building"></param>
	/// <param name="viewModel"></param>
	public void SetBuildingInfo(Building building, BuildingInfoViewModel viewModel)
	{
		bool isLayouting = Session.current.isLayouting;
		// Layout mode and viewing a friend's town both count as not controllable, which hides the
		// action sections below.
		bool isNotControllable = isLayouting || Session.current.isFriendView;
		bool isMyself = viewModel.model.user.id == Session.current.user.id;

		// コンテンツの設定
		m_followObject = building.balloonRoot;

		this.GetComponent<BindingContext>().SetViewModel(viewModel);
		// Set stacks contents in list order, so Name and Level always sit at the top.
		List<string> targetTags = new List<string> { "Name", "Level" };
		if (ConstantsDef.Instance.commingSoonBuildingIds.Contains(viewModel.model.def.id))
		{
			targetTags.Add("ComingSoon");
		}
		UserModel user = GridFacade.Instance.currentUser;
		// Only the first matching branch of this else-if chain adds its tags, so a building still
		// under construction never shows mining, fishing or other sections.
		if (!viewModel.model.completed)
		{
			targetTags.Add("Construction");
		}
		else if (viewModel.model.isMining && !isLayouting)
		{
			// A mining building at max level that can be released shows Release to its owner and
			// nothing extra to anyone else.
			if (viewModel.model.miningModel.isMaxLevel && viewModel.model.def.isReleasable)
			{
				if (isMyself)
				{
					targetTags.Add("Release");
				}
			}
			else
			{
				targetTags.Add("Mining");
			}
		}
		else if (viewModel.model.isFishing && !isNotControllable && isMyself)
		{
			if (VersionContext.IsCompatibleWith(President.App.VersionNumber.Fishing))
			{
				if (Session.current.fishings.Get(viewModel.model) != null)
				{
					targetTags.Add("FishingProgress");
				}
				else if (viewModel.model.fishingDefs.Count > 3)
				{
					targetTags.Add("FishingLarge");
					int index;
					if ((index = targetTags.FindIndex(t => t == "Name")) >= 0)	// 名前の表示位置を下げておく
					{
						targetTags[index] = "NameLarge";
					}
				}
				else
				{
					targetTags.Add("Fishing");
				}
			}
		}
		else if (viewModel.model.toBePromotedOrRemoved)
		{
			targetTags.Add("Promotion");
			if (viewModel.model.GetPeopleCapacity() > 0)
			{
				targetTags.Add("PeopleCapacity");
			}
			if (viewModel.model.activeSkill != null && !isNotControllable)
			{
				targetTags.Add("Specialist");
			}
		}
		else if (viewModel.model.isPlantSite)
		{
			targetTags.Add("PlantSite");
		}
		else if (viewModel.model.isGenerateSite)
		{
			targetTags.Add("GenerateSite");
		}
		else if (viewModel.model.GetArea().All(x => !user.buildings.buildableArea.Contains(x)))
		{
			if (viewModel.model.def.isSocialExchange && !isNotControllable)
			{
				targetTags.Add("Exchange");
			}
		}
		else if (viewModel.model.def.isReleasableItem)
		{
			// In multiplayer, Release depends only on the building's area lying inside the user's
			// inviolable area and not on isNotControllable.
			if (Session.current.isMulti)
			{
				InviolableArea inviolableArea = Session.current.GetInviolableArea(Session.current.user);
				if (inviolableArea.Contains(building.model.GetArea()))
				{
					targetTags.Add("Release");
				}
			}
			else if (!isNotControllable)
			{
				targetTags.Add("Release");
			}
		}
		else if (viewModel.model.def.isReleasableCoin)
		{
			if (Session.current.isMulti)
			{
				InviolableArea inviolableArea = Session.current.GetInviolableArea(Session.current.user);
				if (inviolableArea.Contains(building.model.GetArea()))
				{
					targetTags.Add("ReleaseCoin");
				}
			}
			else if (!isNotControllable)
			{
				targetTags.Add("ReleaseCoin");
			}
		}
		else if (viewModel.model.isPlant)
		{
			if (viewModel.skillHold.Any(x => x))
			{
				targetTags.Add("Skill");
			}
			if (!viewModel.model.isCollectableProductItem && !isNotControllable)
			{
				targetTags.Add("Plant");
			}
		}
		else
		{
			if (viewModel.skillHold.Any(x => x))
			{
				targetTags.Add("Skill");
			}

			// PeopleCapacity takes precedence, and People is shown for any non-zero value,
			// negative ones included.
			if (viewModel.model.GetPeopleCapacity() > 0)
			{
				targetTags.Add("PeopleCapacity");
			}
			else if (viewModel.model.GetPeople() != 0)
			{
				targetTags.Add("People");
			}

			if (viewModel.model.GetIncreaseCoin() > 0)
			{
				targetTags.Add("Coin");
			}

			if (viewModel.model.isGenerateItem)
			{
				targetTags.Add("GenerateItem");
			}
			if (viewModel.model.GetElectricity() > 0)
			{
				targetTags.Add("Electricity");
			}
			if (viewModel.model.GetWater() > 0)
			{
				targetTags.Add("Water");
			}

			if (viewModel.model.HasShippingSkill() && !isNotControllable)
			{
				targetTags.Add("Shipping");
			}

			if (viewModel.model.availablePassiveSkills.HasCasinoSkill() && !isNotControllable)
			{
				targetTags.Add("Casino");
			}

			if (viewModel.model.HasMarketSkill() && !isNotControllable)
			{
				targetTags.Add("Market");
			}

			if (viewModel.model.activeSkill != null && !isNotControllable)
			{
				targetTags.Add("Specialist");
			}

			if (viewModel.model.anyDevelopmentableRemodel && !isNotControllable)
			{
				targetTags.Add("Remodel");
			}

			if (viewModel.model.isLabo)
			{
				// The loaded flags are cleared before each request and set true in its callback,
				// so other UI can wait on them; the requests are sent again on every call for a
				// lab.
				Session.current.isLabosLoaded = false;
				Singleton<HttpManager>.I.GetDevelopLaboList((res) =>
				{
					Session.current.labos = res.labos;
					Session.current.isLabosLoaded = true;
				});

				// 研究所毎の開発中のリストも取得しておく
				Session.current.isDevelopBuildongsLoaded = false;
				Session.current.setIsDevelopBuildongsLoadedDic(viewModel.model.def.id.ToString(), false);
				Singleton<HttpManager>.I.GetDevelopBuildingList(viewModel.model.def.id, (res) =>
				{
					Session.current.developBuildongs = res.developBuildings;
					Session.current.isDevelopBuildongsLoaded = true;
					Session.current.setDevelopBuildongsDic(viewModel.model.def.id.ToString(), res.developBuildings);
					Session.current.setIsDevelopBuildongsLoadedDic(viewModel.model.def.id.ToString(), true);
				});

				targetTags.Add("BuildingDevelopment");
			}

			if (viewModel.model.isRecycleLabo)
			{
				// The recycle and evolution lists follow the same pattern, each with its own
				// loaded flag.
				Session.current.isRecyclesLoaded = false;
				Session.current.isEvolutionsLoaded = false;
				Singleton<HttpManager>.I.GetRecycleList(viewModel.model.buildingId, (res) =>
				{
					Session.current.recycles = res.recycleList;
					Session.current.isRecyclesLoaded = true;
				});
				Singleton<HttpManager>.I.GetEvolutionList(viewModel.model.buildingId, (res) =>
				{
					Session.current.evolutions = res.evolutionList;
					Session.current.isEvolutionsLoaded = true;
				});

				targetTags.Add("ExpansionConvert");
			}

			if (viewModel.model.def.isRailwayDepot && !isNotControllable)
			{
				targetTags.Add("Station");
			}
			if (viewModel.model.def.isSocialExchange && !isNotControllable)
			{
				targetTags.Add("Exchange");
			}
		}

		// Appended after the chain, so it can follow any state's sections.
		if (viewModel.model.promotionContext != null && viewModel.model.promotionContext.promotion.level > user.level)
		{
			targetTags.Add("UnlockLevel");
		}
		if (!string.IsNullOrEmpty(viewModel.buildingNote))
		{
			targetTags.Add("Note");
		}

		// Set returns the widest content as x and the total stacked height, margins included, as
		// y.
		Vector3 contentSize = Set(targetTags.ToArray(), building);

		// コンテンツに合わせてボックスのサイズを設定する
		var box = GetComponent<BoxCollider>();
		if (m_defaultSize == Vector3.zero) {
			m_defaultCenter = box.center;
			m_defaultSize = box.size;
		}

		// Plant keeps the prefab's collider; otherwise, for example, a height of 220 gives a
		// centre y of 220/2 + 10 = 120.
		if (targetTags.Contains("Plant")) {
			box.size = m_defaultSize;
			box.center = m_defaultCenter;
		} else {
			box.size = contentSize;
			box.center = new Vector3(0, contentSize.y / 2 + PanelMargin, 0);
		}
		GetComponent<CameraScreenEvent>().FrameIn(m_followObject.position + new Vector3(0, 50, 0));
		// Called directly so the popup is placed in this frame instead of waiting for the next
		// LateUpdate.
		LateUpdate();
	}

	/// <summary>
	/// 表示対象のコンテンツを設定します
	/// </summary>
	/// <param name="tags"></param>
	private Vector3 Set(string[] tags, Building building)
	{
		// Hiding everything first clears the contents left over from the previous building.
		foreach (BuildingInfoContent content in m_contents)
		{
			content.gameObject.SetActive(false);
		}

		// 背景に対してマージンを取る
		Vector3 offset = Vector3.zero;

		offset.y += PanelMargin;
		foreach (string showTag in tags)
		{
			// 表示するコンテンツとして選択されたタグを取得
			var content = m_contents.FirstOrDefault(x => x.tag == showTag);

			// Tags with no matching content are skipped, so they take no space.
			if (content == null)
			{
				continue;
			}

			// Each content is centred on half its height. For example, with heights 100 and 60 the
			// centres land at -60 and -140, and the total ends at 180 after the bottom margin.
			offset.y += (content.size.y / 2);
			content.gameObject.SetActive(true);
			content.transform.localPosition = new Vector3(0, -offset.y);
			offset.y += (content.size.y / 2);

			offset.x = Mathf.Max(offset.x, content.size.x);
			if (content.tag == "ReleaseCoin")
			{
				foreach (tk2dSprite s in content.GetComponentsInChildren<tk2dSprite>())
				{
					if (s.name == "productImage")
					{
						// The digit count of the coin total comes from log10 + 1 (12345 gives 5)
						// and is capped at 14. The image then moves left by 10 + 5*6 = 40.
						int width = Session.current.user.coin != 0 ? (int)Mathf.Log10(Session.current.user.coin) + 1 : 1;
						width = width <= 14 ? width : 14;
						s.transform.parent.localPosition = new Vector3(-(10 + width * 6), 0, -2);
					}
					else if (s.name == "btnProductImage")
					{
						// Only the first needCoins entry is used. For example, 1000 has 4 digits,
						// capped at 12, which places the button image at x = -(5 + 28) = -33.
						BuildingDeleteCoinDef t = (building.model.def.needCoins).FirstOrDefault();
						if (t != null)
						{
							int u = t.coin != 0 ? (int)Mathf.Log10(t.coin) + 1 : 1;
							u = u <= 12 ? u : 12;
							s.transform.parent.transform.localPosition = new Vector3(-(5 + u * 7), 15, -2);
						}
					}
				}
			}
		}

		// 背景に対してマージンを取る
		offset.y += PanelMargin;
		// The base is a child of the panel, so its offset adds to the panel's own offset set on
		// the next line.
		m_panelBase.localPosition = new Vector3(0, offset.y / 2);
		m_panel.transform.localPosition = new Vector3(0, offset.y / 2 + 12);	// なぜかずれてた(光るタイルの高さ3(2.546)+10)

		// The width is the widest content with no side margin, and the height includes both
		// vertical margins.
		m_panel.dimensions = new Vector2(offset.x, offset.y);
		return offset;
	}

	// 中心を指定したオブジェクトの高さを中心にして更新 OnEnableだと画面更新に追いつかないのでLateupdateで
	void LateUpdate()
	{
		// Unity's bool conversion also treats a destroyed object as missing.
		if (!m_followObject)
		{
			return;
		}

		Vector3 targetScreenPos = m_followObject.position + new Vector3(0, 50, 0);
		// A point 50 units above the target is taken to the screen through the grid camera and
		// back to the world through the UI camera, so the popup tracks the building across the two
		// cameras.
		Vector3 screenPos = GridCamera.Instance.WorldToScreen(targetScreenPos);
		Vector3 newPos = UICamera.Instance.mainCamera.camera.ScreenToWorldPoint(screenPos);
		newPos.z = 50; // MessageWindowより前面ための高さ
		this.transform.position = newPos;
	}
}
