/*
 * Fills one tab of the land and building shop list from a store item and shows whether it can be
 * bought. Setup resets the callbacks and visuals and runs SetupCost, which picks the currency icon
 * and checks affordability. It then checks the level lock and hands off to SetupBuilding or
 * SetupLand. The shared canBuild flag is cleared by an unaffordable price, a level lock or a
 * used-up buy limit. SetupBuilding dims the icon when the flag is false. The other public methods
 * switch highlights, the info panel and timed less-consume notices.
 */
using UnityEngine;

using System;

using static Scroller;
using President;
using President.Binders;
using President.Grid;
using President.ViewModels;
using President.Models;
using President.Models.Defs;

// 土地購入、建物購入のある建築土地建物購入画面で表示するタブです
public class BuildingTab : ScrollObject
{
	public GameObject TabRoot;
	public tk2dSprite[] Images;
	public UIAnimationParameter Animation;

	public TextMesh TextName;
	/// <summary>
	/// The indices used here are 1 water, 2 electricity, 4 price, 5 build time, 6 people, 7 coin
	/// income and 8 income interval.
	/// </summary>
	public tk2dTextMesh[] TextCost;
	public tk2dSprite[] Products;
	/// <summary>
	/// The slots stand for footprint areas 1, 2, 4, 6, 9, 12 and 16.
	/// </summary>
	public GameObject[] ShapeGrid;
	/// <summary>
	/// The slots stand for type ids 1, 2 and 3, and the last covers every id of 4 and above.
	/// </summary>
	public GameObject[] TypeIcon;
	/// <summary>
	/// Each slot pairs with lessConsumeAmount1 through 4 in OnSelectLessCheck.
	/// </summary>
	public GameObject[] lessConsumeRoot;

	public Action<IStoreItem> BuildAction;
	/// <summary>
	/// Callers can always invoke these without a null check because they start as no-ops, and Setup
	/// resets them to no-ops.
	/// </summary>
	public Action BuyCoinAction = () => { };
	public Action BuyCashAction = () => { };

	public GameObject TutorialIcon;
	public GameObject LevelLockIcon;
	public GameObject Highlight;
	[SerializeField] private GameObject infoHighlight;
	public Animator HighlightAnimator;
	[SerializeField] private Animator infoHighlightAnimator;
	public TextMesh TextBuyableCount;
	public TextMesh TextPeopleCondition;	// 人口に応じて解放される
	[SerializeField] private GameObject ProductsRoot;
	[SerializeField] private GameObject Power;
	[SerializeField] private GameObject Water;
	[SerializeField] private GameObject Time;
	[SerializeField] private GameObject Coin;
	[SerializeField] private GameObject Gold;
	[SerializeField] private GameObject BattlePoint;
	[SerializeField] private GameObject Info;
	[SerializeField] private GameObject InfoCoin;
	[SerializeField] private GameObject InfoProduct;
	[SerializeField] private GameObject InfoBtn;
	[SerializeField] private Animation scaleAnime;

	/// <summary>
	/// The BindingContext's view model must be a StoreItemViewModel.
	/// </summary>
	public IStoreItem Data { get { return (GetComponent<BindingContext>().viewModel as StoreItemViewModel).item; } }
	public bool InfoBtnState { get { return Info.activeSelf; } }

	private bool CheckLevel(UserModel user, IStoreItem store)
	{
		// True means the item is locked.
		return user.effectiveLevel < store.requiredLevel;
	}

	/// <summary>
	/// Setup sets this to true before SetupCost, and later steps can only clear it.
	/// </summary>
	private bool canBuild = true;

	private void Setup(IStoreItem store)
	{
		UserModel user = GridFacade.Instance.currentUser;
		BuildAction = (x) => { };
		BuyCoinAction = () => { };
		BuyCashAction = () => { };

		// A reused tab keeps the red price text and dimmed icon from an earlier item, so these are
		// reset first.
		TextCost[4].color = Color.white;
		Images[0].color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		canBuild = true;
		TextBuyableCount.gameObject.SetActive(false);
		foreach (var box in GetComponentsInChildren<BoxCollider>())
		{
			box.enabled = true;
		}

		SetupCost(store);
		TextName.SetText(store.name);
		// The unlock message shows the population tied to the item's required level.
		TextPeopleCondition.SetText(string.Format("人口{0}人以上で解放されます。", store.requiredLevel.GetPeople()));
		TextCost[6].SetText(store.requiredLevel.GetPeople() + "人");

		if (CheckLevel(user, store))
		{
			LevelLockIcon.SetActive(true);
			canBuild = false;
		}
		else
		{
			LevelLockIcon.SetActive(false);
		}

		foreach (tk2dSprite image in Images)
		{
			image.SetSprite(store.icon);
		}

		// Any item that is not a StoreBuildingDef is handled as land.
		if (store is StoreBuildingDef)
		{
			SetupBuilding(store as StoreBuildingDef);
		}
		else
		{
			SetupLand(store as StoreLandDef);
		}
	}

	private void ToggleCost(GameObject target)
	{
		// Exactly one currency icon stays visible.
		var objs = new[] { Coin, Gold, BattlePoint };
		foreach (var obj in objs)
		{
			obj.SetActive(target == obj);
		}
	}

	private void SetupCost(IStoreItem store)
	{
		UserModel user = GridFacade.Instance.currentUser;
		PriceModel price = store.GetPrice(user);

		// Coin takes priority over gold, and gold over battle points. If all three are zero, the
		// text and icons are left as they were.
		if (price.coin > 0)
		{
			TextCost[4].SetText(price.coin.ToString());
			ToggleCost(Coin);
		}
		else if (price.gold > 0)
		{
			TextCost[4].SetText(price.gold.ToString());
			ToggleCost(Gold);
		}
		else if (price.point > 0)
		{
			TextCost[4].SetText(price.point.ToString());
			ToggleCost(BattlePoint);
		}

		PayableResult payableResult = user.IsPayable(price);
		if (!payableResult)
		{
			canBuild = false;
			if (payableResult == PayableResult.InsufficientCoin)
			{
				TextCost[4].color = Color.red;
			}
			else if (payableResult == PayableResult.InsufficientGold)
			{
				TextCost[4].color = Color.red;
			}
			else if (payableResult == PayableResult.InsufficientBattlePoint)
			{
				TextCost[4].color = Color.red;
			}
		}
	}

	private void SetupLand(StoreLandDef store)
	{
		var noneMembers = new[] { ProductsRoot, Power, Water, Time };
		foreach (var noneMember in noneMembers)
		{
			noneMember.SetActive(false);
		}
	}

	private void SetupBuilding(StoreBuildingDef store)
	{
		UserModel user = GridFacade.Instance.currentUser;
		BuildingDef building = store.building;
		TemporaryBoundBuilding temporary = building.GetTemporary();

		var members = new[] { ProductsRoot, Power, Water, Time };
		foreach (var member in members)
		{
			member.SetActive(true);
		}

		// Shows net supply, what the building produces minus what it needs, with a sign.
		TextCost[1].SetText(FormatParam(temporary.GetWater() - temporary.GetNeedWater()));
		TextCost[2].SetText(FormatParam(temporary.GetElectricity() - temporary.GetNeedElectricity()));
		TextCost[5].SetText(LanguageHelper.FormatTimeSpan(temporary.GetNeedTime(), 3));
		TextCost[7].SetText(FormatParam(temporary.GetIncreaseCoin()));
		TextCost[8].SetText(LanguageHelper.FormatTimeSpan(temporary.GetIncreaseTime(), 3));
		Info.SetActive(false);
		InfoCoin.SetActive(temporary.IsCoinSupplier());
		InfoProduct.SetActive(temporary.HasGenerateItem() || temporary.HasProductItem());

		if (user.HasBuyableLimit(building, Session.current, user.effectiveLevel))
		{
			TextBuyableCount.gameObject.SetActive(true);
			var buyableCount = user.GetBuyableNum(building, Session.current, user.effectiveLevel);
			TextBuyableCount.SetText(string.Format(GameString.GetString(Message.Common_msg.BUILD_BUYABLE_LIMIT), buyableCount));
			if (buyableCount <= 0)
			{
				TextCost[4].color = Color.red;
				canBuild = false;
			}
		}


		Vector2 shape = temporary.GetRawShape();
		// For example, a 2×3 shape has area 6 and shows ShapeGrid[3]; an area not in the list
		// shows no grid.
		int area = (int)(shape.x * shape.y);
		ShapeGrid[0].SetActive(area == 1);
		ShapeGrid[1].SetActive(area == 2);
		ShapeGrid[2].SetActive(area == 4);
		ShapeGrid[3].SetActive(area == 6);
		ShapeGrid[4].SetActive(area == 9);
		ShapeGrid[5].SetActive(area == 12);
		ShapeGrid[6].SetActive(area == 16);

		int type = building.type.id;
		TypeIcon[0].SetActive(type == 1);
		TypeIcon[1].SetActive(type == 2);
		TypeIcon[2].SetActive(type == 3);
		TypeIcon[3].SetActive(type >= 4);


		// Generate items fill the slots first and product items follow, and the total must fit the
		// Products array. Only the first three slots are switched on.
		int productCount = 0;
		foreach (BuildingGenerateItemDef itemDef in building.defaultParam.GetGenerateItems())
		{
			Products[productCount].SetSprite(itemDef.item.icon);
			productCount++;
		}

		foreach (BuildingProductItemDef itemDef in temporary.GetProductItems())
		{
			Products[productCount].SetSprite(itemDef.item.icon);
			productCount++;
		}

		Products[0].gameObject.SetActive(productCount > 0);
		Products[1].gameObject.SetActive(productCount > 1);
		Products[2].gameObject.SetActive(productCount > 2);

		if (!canBuild)
		{
			Images[0].color = new Color(255.0f, 255.0f, 255.0f, 0.5f);
		}
	}

	private string FormatParam(double param)
	{
		return FormatParam(Round.ToInt(param));
	}

	private string FormatParam(float param)
	{
		return FormatParam(Round.ToInt(param));
	}

	private string FormatParam(int param)
	{
		// For example, 5 becomes "+5", -3 becomes "-3" and 0 becomes "0".
		if (param == 0)
		{
			return "0";
		}
		return param > 0 ? "+" + param.ToString() : param.ToString();
	}

	/// <summary>
	/// Each non-zero amount shows its own notice and hides it again after 2 seconds.
	/// </summary>
	public void OnSelectLessCheck()
	{
		var vModel = GetComponent<BindingContext>().viewModel as StoreItemViewModel;
		if (!(vModel is BuildingStoreItemViewModel))
		{
			return;
		}

		var blModel = vModel as BuildingStoreItemViewModel;
		if (blModel.lessConsumeAmount1 > 0)
		{
			lessConsumeRoot[0].SetActive(true);
			UnityUtils.InvokeAfterSeconds(this, 2.0f, () =>
			{
				lessConsumeRoot[0].gameObject.SetActive(false);
			});
		}

		if (blModel.lessConsumeAmount2 > 0)
		{
			lessConsumeRoot[1].SetActive(true);
			UnityUtils.InvokeAfterSeconds(this, 2.0f, () =>
			{
				lessConsumeRoot[1].gameObject.SetActive(false);
			});
		}

		if (blModel.lessConsumeAmount3 > 0)
		{
			lessConsumeRoot[2].SetActive(true);
			UnityUtils.InvokeAfterSeconds(this, 2.0f, () =>
			{
				lessConsumeRoot[2].gameObject.SetActive(false);
			});
		}

		if (blModel.lessConsumeAmount4 > 0)
		{
			lessConsumeRoot[3].SetActive(true);
			UnityUtils.InvokeAfterSeconds(this, 2.0f, () =>
			{
				lessConsumeRoot[3].gameObject.SetActive(false);
			});
		}
	}

	private void OnInfo()
	{
		Info.SetActive(!Info.activeSelf);
	}

	public void OnInfoBtn()
	{
		Debug.Log("through");
		InfoBtn.GetComponentInChildren<BoxCollider>().enabled = true;
	}

	public override void ScrollStart() { }

	public void ScrollStartValueTo(float value) { }

	public override void ScrollFinish() { }

	public override void Scrolling() { }

	public void TutorialInfoHighlight(bool active)
	{
		Highlight.SetActive(!active);
		HighlightAnimator.enabled = !active;
		infoHighlight.SetActive(active);
		infoHighlightAnimator.enabled = active;
	}

	/// <summary>
	/// Turning the scale animation off also resets the scale so the tab is not left mid-pulse.
	/// </summary>
	public void SetHighlightActive(bool active)
	{
		Highlight.SetActive(active);
		HighlightAnimator.enabled = active;
		scaleAnime.enabled = active;
		if (!scaleAnime.enabled)
		{
			scaleAnime.transform.localScale = Vector3.one;
		}
	}

	public void SetNamePosition(bool isOther)
	{
		Vector3 pos = TextName.transform.localPosition;
		// The name sits at x 15.4 normally and at 7 when isOther is true.
		pos.x = !isOther ? 15.4f : 7;
		TextName.transform.UpdateLocalPosition(pos);
	}
}
