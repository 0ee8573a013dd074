/*
 * Defines building active skills and the per-level table entries that bind a skill to a building.
 * BuildingActiveSkill holds a skill's deserialized settings: cool time, price, coefficient,
 * description and the scene type it runs in. It works out the price a building actually charges,
 * fills the description template, and checks payment before calling onOk.
 * BuildingActiveSkillParamDef reads one entry (building, level, skill, id) and files it in the
 * level indexer under a scene-plus-building tag. Its static lookups try the ALL tag first, then
 * the current single or multi scene.
 */
using System;
using UnityEngine;
using President.App.MainStates;

namespace President.Models.Defs
{
/// <summary>
/// Base for concrete skills; subclasses override Invoke, InvokeArea, GetReward and the virtual
/// flags, while pricing, scene gating and text templating stay here.
/// </summary>
[SuperClass(typeof(SkillType), "type", SuperClassAttribute.Type.STRING)]
public abstract class BuildingActiveSkill
{
	[SerializableField("skillId", "スキル種類")]
	protected Def<ActiveSkillDef>.Ref m_DescDef;

	[SerializableField("coolTime", "再使用可能までの時間")]
	protected ScalableTimeSpan m_coolTime;

	[SerializableField("description"), Optional]
	protected TranslateModel m_description;

	[SerializableField("price"), Optional]
	protected PriceModel m_price = PriceModel.Empty;

	[SerializableField("coefficient"), Optional]
	protected XorFloat m_coefficient = 1f;

	[SerializableField("enabledSceneType"), Optional]
	protected SkillInvokeSceneType m_enabledSceneType = SkillInvokeSceneType.ALL;

	protected static Logger logger = new Logger("president.models.activeskill");

	public ActiveSkillDef descDef {
		get {
			return this.m_DescDef.Value;
		}
	}

	public ScalableTimeSpan coolTime {
		get {
			return this.m_coolTime;
		}
	}

	public virtual bool availableForNpc {
		get {
			return true;
		}
	}

	private PriceModel price {
		get {
			return this.m_price;
		}
	}

	public float coefficient {
		get {
			return this.m_coefficient;
		}
	}

	public string description {
		get {
			return this.m_description;
		}
	}

	public SkillInvokeSceneType enabledSceneType {
		get {
			return this.m_enabledSceneType;
		}
	}

	/// <summary>
	/// PayableResult is used as a bool here, so the skill counts as effective whenever the user can
	/// pay this building's scaled price.
	/// </summary>
	public virtual bool HasEffect(UserModel user, BuildingModel building)
	{
		return user.IsPayable(this.GetPrice(building));
	}

	public virtual SkillTargetType skillTargetType {
		get {
			return SkillTargetType.NONE;
		}
	}

	/// <summary>
	/// An area passes only if the session's buildable area wholly contains it.
	/// </summary>
	public virtual bool IsSetArea(RectArea area)
	{
		return Session.current.buildings.buildableArea.IsSuperSetOf(area);
	}

	public virtual bool isEffectCoinFromTargetBuildings {
		get {
			return false;
		}
	}

	public virtual void Invoke(UserModel user, BuildingModel building)
	{
	}

	public virtual void InvokeArea(UserModel self, BuildingModel building, RectArea area)
	{
	}

	public virtual bool IsInvocable(UserModel invoker, BuildingModel building)
	{
		return this.IsActive();
	}

	/// <summary>
	/// ALL passes in every session, MULTI only when the session is multiplayer, and SINGLE only
	/// when isMyCityAndSinglePlay holds; otherwise the skill is inactive.
	/// </summary>
	public virtual bool IsActive()
	{
		if (this.enabledSceneType == SkillInvokeSceneType.ALL) {
			return true;
		}
		if (Session.current.isMulti && this.enabledSceneType == SkillInvokeSceneType.MULTI) {
			return true;
		}
		if (Session.current.isMyCityAndSinglePlay && this.enabledSceneType == SkillInvokeSceneType.SINGLE) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// A non-empty description wins; else GetDescription supplies the text. &lt;PRICE&gt; and
	/// &lt;REWARD&gt; are replaced by the values for the given building, and with the base
	/// GetReward of -1 a &lt;REWARD&gt; token becomes "-1".
	/// </summary>
	public string GetSkillDescription(BuildingModel model = null)
	{
		string text = string.IsNullOrEmpty(this.description) ? this.GetDescription() : this.description;
		string withPrice = text.Replace("<PRICE>", this.GetPrice(model).ToString());
		return withPrice.Replace("<REWARD>", this.GetReward(model).ToString());
	}

	/// <summary>
	/// Subclass overrides are reached only when the serialized description is empty, because
	/// GetSkillDescription checks it first.
	/// </summary>
	protected virtual string GetDescription()
	{
		if (!string.IsNullOrEmpty(this.description)) {
			return this.description;
		}
		return this.descDef.description;
	}

	/// <summary>
	/// With no building, the unscaled price is returned. A coefficient of exactly 1 also returns
	/// the stored price untouched; any other value, e.g. 0.5, returns price.Mul(0.5).
	/// </summary>
	public PriceModel GetPrice(BuildingModel model)
	{
		if (model == null) {
			return this.price;
		}
		float activeSkillPriceCoefficient = model.GetActiveSkillPriceCoefficient();
		return (!activeSkillPriceCoefficient.Equals(1f)) ? this.price.Mul(activeSkillPriceCoefficient) : this.price;
	}

	public virtual long GetReward(BuildingModel model)
	{
		return -1L;
	}

	/// <summary>
	/// Returns what the user would actually pay: the scaled price if affordable, or, when only
	/// items are lacking, a price with no items whose gold is the items' gold equivalent plus the
	/// original gold, coin and point unchanged. Returns PriceModel.Empty if neither can be paid.
	/// </summary>
	public PriceModel TotalPayPrice(UserModel user, BuildingModel model)
	{
		PriceModel price = this.GetPrice(model);
		if (user.IsPayable(price) == PayableResult.Succeeded) {
			return price;
		}
		if (user.IsPayable(price) == PayableResult.InsufficientItem) {
			PriceModel price2 = new PriceModel((long)price.coin, (int)price.items.GetGoldPrice().AddGold((int)price.gold).gold, (long)price.point);
			if (user.IsPayable(price2)) {
				return price2;
			}
		}
		return PriceModel.Empty;
	}

	/// <summary>
	/// onOk runs at once when payable. When items are short, the buy-item panel of the current main
	/// state is shown and onOk runs after a purchase (the gold argument is ignored), onCancel if
	/// given. Any other failure shows the insufficient panel and calls neither callback.
	/// </summary>
	public void PriceCheck(UserModel user, BuildingModel model, Action onOk, Action onCancel = null)
	{
		PriceModel price = this.GetPrice(model);
		PayableResult payableResult = user.IsPayable(price);
		if (!payableResult) {
			if (payableResult == PayableResult.InsufficientItem) {
				President.App.MainStates.Base currentState = SingletonBehaviour<President.App.Main>.Instance.GetCurrentState<President.App.Main>() as President.App.MainStates.Base;
				currentState.ShowBuyItemPanel(price.items, delegate(PriceModel gold) {
					onOk();
				}, delegate {
					if (onCancel != null) {
						onCancel();
					}
				});
			}
			else {
				PanelInsufficient panelInsufficient = GameUI.Instance.ShowInsufficient(payableResult);
			}
		}
		else {
			onOk();
		}
	}

	/// <summary>
	/// Optional numeric arguments for a skill; each defaults to 0 when absent.
	/// </summary>
	public class SkillParam
	{
		[SerializableField("value", "渡す引数"), Optional]
		protected XorFloat m_value = 0f;

		[SerializableField("shape"), Optional]
		protected XorInt m_shape = 0;

		[SerializableField("count"), Optional]
		protected XorInt m_count = 0;

		[SerializableField("limit", "上限"), Optional]
		protected XorInt m_limit = 0;

		public float value {
			get {
				return this.m_value;
			}
		}

		/// <summary>
		/// The single stored int becomes a square size, e.g. 3 gives (3, 3).
		/// </summary>
		public Vector2 shape {
			get {
				int shape = this.m_shape;
				return new Vector2(shape, shape);
			}
		}

		public int count {
			get {
				return this.m_count;
			}
		}

		public int limit {
			get {
				return this.m_limit;
			}
		}
	}
}

[StaticSerializable, Describe("アクティブスキルを建物levelでパラメータ化")]
public class BuildingActiveSkillParamDef : Def<BuildingActiveSkillParamDef>, IStaticSerializable, IBelongsToBuilding, ILevelable
{
	[SerializableField("buildingId", "建物ID")]
	protected Def<BuildingDef>.Ref m_building;

	[SerializableField("level")]
	protected XorInt m_level;

	[SerializableField("activeSkill", "アクティブスキル")]
	protected BuildingActiveSkill m_activeSkill;

	private static DicKey __m_building = new DicKey("buildingId");

	private static DicKey __m_level = new DicKey("level");

	private static DicKey __m_activeSkill = new DicKey("activeSkill");

	private static DicKey __m_id = new DicKey("id");

	private static DicKey __m_compatibleVersion = new DicKey("v");

	/// <summary>
	/// The level indexer reads id as the entry's value and level as its target, so entries are
	/// keyed by level.
	/// </summary>
	int ILevelable.GetValue()
	{
		return this.id;
	}

	long ILevelable.GetTargetValue()
	{
		return this.level;
	}

	/// <summary>
	/// Must match the key built in Get: scene name followed by building id, e.g. "ALL" and id 12
	/// give "ALL12".
	/// </summary>
	object ILevelable.tag {
		get {
			return string.Concat(new object[]
			{
				this.activeSkill.enabledSceneType.ToString(),
				this.m_building.id
			});
		}
	}

	/// <summary>
	/// Each key is pushed, read and popped in turn, so the context returns to the entry root before
	/// the next field. A missing or null buildingId leaves m_building null. "v" is optional and
	/// read only if TryPush succeeds.
	/// </summary>
	void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
	{
		IDeserializationRoot deserializationRoot = null;
		deserializationRoot = dic.Push(BuildingActiveSkillParamDef.__m_building);
		this.m_building = ((deserializationRoot == null || deserializationRoot.isNull) ? null : new Def<BuildingDef>.Ref(new XorInt(Convert.ToInt32(deserializationRoot.intValue), ctx)));
		dic.Pop();
		deserializationRoot = dic.Push(BuildingActiveSkillParamDef.__m_level);
		this.m_level = new XorInt(deserializationRoot.intValue, ctx);
		dic.Pop();
		deserializationRoot = dic.Push(BuildingActiveSkillParamDef.__m_activeSkill);
		// Deserialized against the abstract skill type, so the stored object decides the concrete
		// subclass.
		this.m_activeSkill = (BuildingActiveSkill)ObjSerializer.DeserializeObject(ctx, typeof(BuildingActiveSkill), deserializationRoot);
		dic.Pop();
		deserializationRoot = dic.Push(BuildingActiveSkillParamDef.__m_id);
		this.m_id = new XorInt(deserializationRoot.intValue, ctx);
		dic.Pop();
		if (dic.TryPush(BuildingActiveSkillParamDef.__m_compatibleVersion)) {
			deserializationRoot = dic;
			this.m_compatibleVersion = new XorInt(deserializationRoot.intValue, ctx);
			dic.Pop();
		}
	}

	public BuildingDef building {
		get {
			return this.m_building.Value;
		}
	}

	public int level {
		get {
			return this.m_level;
		}
	}

	public BuildingActiveSkill activeSkill {
		get {
			return this.m_activeSkill;
		}
	}

	public static BuildingActiveSkillParamDef Get(BuildingDef building, int level, SkillInvokeSceneType scene)
	{
		return Def<BuildingActiveSkillParamDef>.Indexer<LevelIndexer>().Get<BuildingActiveSkillParamDef>(level, scene.ToString() + building.id);
	}

	/// <summary>
	/// An entry usable in every scene takes precedence; only if none exists for this level is the
	/// MULTI or SINGLE entry used, chosen by Session.current.isMulti.
	/// </summary>
	public static BuildingActiveSkillParamDef Get(BuildingDef building, int level)
	{
		BuildingActiveSkillParamDef buildingActiveSkillParamDef = BuildingActiveSkillParamDef.Get(building, level, SkillInvokeSceneType.ALL);
		if (buildingActiveSkillParamDef != null) {
			return buildingActiveSkillParamDef;
		}
		return BuildingActiveSkillParamDef.Get(building, level, (!Session.current.isMulti) ? SkillInvokeSceneType.SINGLE : SkillInvokeSceneType.MULTI);
	}

	/// <summary>
	/// Looks up by the parameter holder's building and current level.
	/// </summary>
	public static BuildingActiveSkillParamDef Get(IHasBuildingParameter param)
	{
		return BuildingActiveSkillParamDef.Get(param.buildingParam.building, param.GetLevel());
	}

	/// <summary>
	/// Returns the first and last level entries indexed under this building for every scene (the
	/// tag that Get builds for ALL).
	/// </summary>
	public static BuildingActiveSkillParamDef GetDefault(BuildingDef building)
	{
		// Looks up only the ALL tag, so buildings whose entries are scene-specific get whatever
		// GetFirst returns when nothing is filed under that tag.
		return Def<BuildingActiveSkillParamDef>.Indexer<LevelIndexer>().GetFirst<BuildingActiveSkillParamDef>(SkillInvokeSceneType.ALL.ToString() + building.id);
	}

	public static BuildingActiveSkillParamDef GetLast(BuildingDef building)
	{
		return Def<BuildingActiveSkillParamDef>.Indexer<LevelIndexer>().GetLast<BuildingActiveSkillParamDef>(SkillInvokeSceneType.ALL.ToString() + building.id);
	}

	/// <summary>
	/// Moves to the neighbouring entry in the indexer's level order; GetPrev goes the other way.
	/// </summary>
	public static BuildingActiveSkillParamDef GetNext(BuildingActiveSkillParamDef building)
	{
		return Def<BuildingActiveSkillParamDef>.Indexer<LevelIndexer>().GetNext<BuildingActiveSkillParamDef>(building);
	}

	public static BuildingActiveSkillParamDef GetPrev(BuildingActiveSkillParamDef building)
	{
		return Def<BuildingActiveSkillParamDef>.Indexer<LevelIndexer>().GetPrev<BuildingActiveSkillParamDef>(building);
	}
}

/// <summary>
/// Thin extension forms of the static lookups, so callers can chain from a BuildingDef or an entry.
/// </summary>
internal static class BuildingActiveSkillParamDefExtensions
{
	public static BuildingActiveSkillParamDef GetActiveSkillParam(this BuildingDef building, int level)
	{
		return BuildingActiveSkillParamDef.Get(building, level);
	}

	public static BuildingActiveSkillParamDef GetNext(this BuildingActiveSkillParamDef parameter)
	{
		return BuildingActiveSkillParamDef.GetNext(parameter);
	}

	public static BuildingActiveSkillParamDef GetPrev(this BuildingActiveSkillParamDef parameter)
	{
		return BuildingActiveSkillParamDef.GetPrev(parameter);
	}
}
}
