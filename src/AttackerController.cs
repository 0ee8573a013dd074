/*
 * Tracks a player's attack on the current session's buildings. It keeps the attacker objects
 * placed in the scene, the coins and items still left to loot, and a damage percentage and star
 * count worked out from them. Initialize or InitializeForMulti first clears earlier state through
 * CleanUp, then subscribes HandleEvent to the model's attacker events and allows placement;
 * CleanUp turns placement off again. Placing an attacker goes through StartHold, which spawns a
 * preview, then MoveHoldingAttacker and Create, which check the grid cell and the target; a CREATE
 * event from the model then reuses the held preview or spawns a new attacker. InitializeUI records
 * the starting coin total that UpdateTotalDamage later compares against.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using President.Models;
using President.Models.Defs;
using President.Grid;
using President;
using President.Models.Actions;
using System.Linq;
public class AttackerController : Singleton<AttackerController>
{

	private static Logger logger = new Logger("attacker");

	/// <summary>
	/// Loot entry for the UI: an icon and how many of that item can still be taken. The loot update
	/// methods rewrite count.
	/// </summary>
	public class CollectableItem
	{
		public SpriteRepresentation icon;
		public int count;

		public CollectableItem(SpriteRepresentation icon, int count)
		{
			this.icon = icon;
			this.count = count;
		}
	}

    [SerializeField]
    protected Attacker m_attackerPrefab;
    public Attacker attackerPrefab
    {
        get { return m_attackerPrefab; }
    }

    /// <summary>
    /// Initialize and InitializeForMulti set this true and CleanUp sets it false; Create, StartHold
    /// and HandleCreate do nothing while it is false.
    /// </summary>
    private bool m_canPutAttacker = false;
    public bool canPutAttacker
    {
        get { return m_canPutAttacker; }
    }

    /// <summary>
    /// Attackers that have appeared in the scene. HandleCreate adds them, RemoveAttacker takes one
    /// out, and CleanUp removes all of them.
    /// </summary>
    List<Attacker> m_activeAttackers = new List<Attacker>();
    public List<Attacker> activeAttackers
    {
        get { return m_activeAttackers; }
    }

    /// <summary>
    /// Loot keyed by item id, filled by RebuildItemLootUI through GetCollectableItem and kept out
    /// of Unity serialization.
    /// </summary>
    [NonSerialized]
    public Dictionary<int, CollectableItem> collectableItems = new Dictionary<int, CollectableItem>();

    /// <summary>
    /// Preview attacker spawned by StartHold. HandleCreate reuses it for the real model, and Create
    /// destroys it when placement is refused; it is null when nothing is held.
    /// </summary>
    private Attacker m_holdingAttacker;

    public int collectableCoins{get; set;}

    /// <summary>
    /// Coin value of all loot at InitializeUI time, used as the 100% base by UpdateTotalDamage; a
    /// value of 0 makes damage 0.
    /// </summary>
    private int m_maxTotalCoins=0;

    public int totalDamage {get; set;}
    /// <summary>
    /// Gives 3 stars at 100% damage; otherwise 1 if any head building is broken and 0 if none is,
    /// and 0 when there are no buildings.
    /// </summary>
    public int totalStars
    {
        get
        {
            if (Session.current.buildings == null)
                return 0;
            if (totalDamage >= 100)
            {
               return 3; /// 破壊度100％なら無条件で星3
            }
            var star = 0;
            if (totalDamage >= 100)
                star ++;
            var brokenCastle = Session.current.buildings.GetHead().Any(x => x.IsBrokenRestore(false));/// 城の破壊
            if(brokenCastle) star++;
                      
            return star;
        }

    }

    int m_attackRetryCount = 0;
    public int attackRetryCount
    {
        get { return m_attackRetryCount; }
        set { m_attackRetryCount = value; }
    }

    [SerializeField]
    protected Shader defaultShader;
    public Shader DefaultShader
    {
        get { return defaultShader; }
    }

    /// <summary>
    /// Run before an attack: resets the scene, zeroes the coin count and starts listening to the
    /// model's events.
    /// </summary>
    public void Initialize(Attackers activeAttackers)
    {
        // 既に登場しているアタッカーを消しておく
        // 通常ここでは既存のアタッカーはないが，会議中とかにクラッシュしたときに戻ってきた場合などでは新規にロードされるのに
        // 余分なアタッカーが出てくる可能性があるので防ぐ
        CleanUp();
        
        var it = GameUI.Instance.AttackerSelector.GetAllAttackers();

        var models = GameUI.Instance.AttackerSelector.GetAllAttackers().Select( a => a.Value.attacker);
       
        // 得られるコインを０にする
        collectableCoins = 0;

        activeAttackers.OnEvent += HandleEvent;

        m_canPutAttacker = true;
    }

    /// <summary>
    /// Same as Initialize, but the coin count is not reset.
    /// </summary>
    public void InitializeForMulti(Attackers activeAttackers)
    {
        CleanUp();
        activeAttackers.OnEvent += HandleEvent;
        m_canPutAttacker = true;
    }

    /// <summary>
    /// Only CREATE and BREAK_BUILDING events are handled; any other type is ignored.
    /// </summary>
    void HandleEvent(Attackers.Event evt)
    {
        switch(evt.type)
        {
	        case Attackers.EventType.CREATE:
	            HandleCreate(evt.attacker, evt.user);
	            break;
	        case Attackers.EventType.BREAK_BUILDING:
	            HandleBreakBuilding();
	            break;
        }
    }

    /// <summary>
    /// Returns the cached entry for def.id. When it is missing, a zero-count entry with def's icon
    /// is added and returned, unless allowCreate is false, in which case null is returned.
    /// </summary>
    public CollectableItem GetCollectableItem(ItemDef def, bool allowCreate = true)
    {
        CollectableItem item;
        if(!collectableItems.TryGetValue(def.id, out item))
        {
            if(!allowCreate)
                return null;
            item  = new CollectableItem(def.icon, 0);
            collectableItems.Add(def.id, item);
            Debug.Log("Added item + " + def.id);
            return item;
        }
        return item;
    }

    /// <summary>
    /// Sums each coin building's lootable coins scaled by its remaining hp share, truncating per
    /// building: 50 coins at 30/100 hp adds 15, and 7 coins at 50/100 adds 3. Nothing changes when
    /// the lookup returns null.
    /// </summary>
    public void UpdateCoinsLootUI()
    {
        var coins = Session.current.buildings.attackables[Session.current.self]
            .GetAttackableBuildingsByType(AttackableBuildingIndexer.AttackableBuildingType.COIN);

        if (coins == null)
            return;
        
        // A local with the same name as the property; the property is set only once the sum is
        // done.
        int collectableCoins = 0;
        foreach (var building in coins)
            collectableCoins += (int)(building.GetCollectableCoinsByAttack() * (building.hp / (double)building.buildingParam.hp));
        this.collectableCoins = collectableCoins;
        
    }


    /// <summary>
    /// Empties collectableItems and refills it from the current item buildings, so only items that
    /// are still present get entries. A building at 0 hp still gets an entry, with nothing added to
    /// it.
    /// </summary>
    public void RebuildItemLootUI()
    {
        Debug.Log("Rebuilding..");

        collectableItems.Clear();
            
        var items = Session.current.buildings.attackables[Session.current.self]
            .GetAttackableBuildingsByType(AttackableBuildingIndexer.AttackableBuildingType.ITEM);

        if(items == null)
            return;
        
        Debug.Log("Rebuilding count is " + items.Count().ToString());

        foreach(var building in items)
        {
            var item = building.GetGenerateItem();
            var cachedItem = GetCollectableItem(item.item);
            if(building.hp > 0)
            {
                // Rounds up so any hp left counts: 3 items at 10/100 hp gives ceil(0.3) = 1.
                cachedItem.count += (int)System.Math.Ceiling(item.count * (double)building.hp / building.buildingParam.hp);
            }
            Debug.Log("Added (Set) item " + item.item.id + " to " + cachedItem.count);
        }
        
    }

    /// <summary>
    /// Keeps the entries made by RebuildItemLootUI, zeroes their counts and adds them up again from
    /// current hp. It creates no entries, so RebuildItemLootUI has to have run first.
    /// </summary>
    public void UpdateItemLootUI()
    {
        var items = Session.current.buildings.attackables[Session.current.self]
            .GetAttackableBuildingsByType(AttackableBuildingIndexer.AttackableBuildingType.ITEM);

        foreach(var cached in collectableItems.Values)
            cached.count = 0;
        foreach(var building in items)
        {
            var item = building.GetGenerateItem();
            var cachedItem = GetCollectableItem(item.item, false);
            if(building.hp > 0)
            {
                cachedItem.count += (int)System.Math.Ceiling(item.count * (double)building.hp / building.buildingParam.hp);
            }
            Debug.Log("Added (Updated) item " + item.item.id + " to " + cachedItem.count);
        }

    }

    /// <summary>
    /// Run once the buildings are loaded. GetTotalCoins reads the collectableCoins set by
    /// UpdateCoinsLootUI, so the loot is filled before the base total is taken, and then damage is
    /// reset.
    /// </summary>
    public void InitializeUI()
    {
        UpdateCoinsLootUI();
        RebuildItemLootUI();
        m_maxTotalCoins = GetTotalCoins();
        totalDamage = 0;
    }

    /// <summary>
    /// Refreshes everything after a hit; damage comes last because it uses the collectableCoins
    /// refreshed just before.
    /// </summary>
    public void UpdateAllUI()
    {
        UpdateCoinsLootUI();
        UpdateItemLootUI();
        UpdateTotalDamage();
    }

    /// <summary>
    /// Coin value of what is left: collectableCoins plus, for each item building with hp left, its
    /// remaining items times the item's saleCoin.
    /// </summary>
    public int GetTotalCoins()
    {
        int total = collectableCoins;
        var items = Session.current.buildings.attackables[Session.current.self]
            .GetAttackableBuildingsByType(AttackableBuildingIndexer.AttackableBuildingType.ITEM);

        foreach(var building in items)
        {
            var item = building.GetGenerateItem();
            if(building.hp > 0)
            {
                // Unlike the UI updates, this truncates: 5 items at 30/100 hp gives 1 here but 2
                // in the UI. The count that the UI shows is left as it is.
                total += item.item.saleCoin * (int)(item.count * (double)building.hp / building.buildingParam.hp);
            }
            Debug.Log("Added (Updated) item coins " + item.item.id + " to " + item.item.saleCoin);
        }
        Debug.Log("Total coins: " + total);
        return total;
    }

    /// <summary>
    /// Damage is the share of the starting loot value that is gone, floored and capped at 100: 1000
    /// coins at the start with 250 left gives floor(100 - 25) = 75.
    /// </summary>
    public void UpdateTotalDamage()
    {
        if (m_maxTotalCoins == 0)
            totalDamage = 0;
        else
            totalDamage = Math.Min(Mathf.FloorToInt(100 - GetTotalCoins() / (float)m_maxTotalCoins * 100.0f), 100);
    }

    /// <summary>
    /// Snaps gridPos to a placeable cell. If there is none, or the chosen attacker finds no target
    /// building, it posts an alert and destroys any held preview.
    /// </summary>
    public void Create(UserModel user, Vector2 gridPos)
    {
        if(!m_canPutAttacker)
            return;
        var placablePos = GridFacade.Instance.GetPlacablePosForAttacker(gridPos);
        if(placablePos == null)
        {
            AlertLog.I.AddMessage("アタッカー設置不可アラートログを設定する");
            if(m_holdingAttacker != null)
            {
                m_holdingAttacker.Destroy(true);
                m_holdingAttacker = null;
            }
            return;
        }

        // While a preview is held, the selector entry matching its item def is used instead of the
        // current selection.
        var selectedAttacker = m_holdingAttacker == null ? GameUI.Instance.AttackerSelector.GetSelectedAttacker() : GameUI.Instance.AttackerSelector.GetAttacker(m_holdingAttacker.itemDef);
        if (selectedAttacker == null)
            return;
        
        // アタッカーの設置可能か判定
        BuildingModel building = Attackers.GetTargetBuilding(user, selectedAttacker.Value.attacker, placablePos.Value,Session.current.buildings);
        if(building == null)
        {
            AlertLog.I.AddMessage(GameString.GetString("アタッカー設置不可アラートログを設定する"));
            if(m_holdingAttacker != null)
            {
                m_holdingAttacker.Destroy(true);
                m_holdingAttacker = null;
            }
            return;
        }

    }

    /// <summary>
    /// Starts drag placement. It switches grid input to holding mode and spawns a preview under
    /// this object from a PseudoAttackerModel for def; it does nothing before Initialize.
    /// </summary>
    public void StartHold(Def<ItemDef>.Ref<SpecialistItemDef> def)
    {
        if(!m_canPutAttacker)
            return;
        
        GridInput.Instance.StartHoldAttacker();

        var go = UnityUtils.Instantiate(attackerPrefab);
        go.transform.parent = this.transform;
        var a = go;
        
        a.Initialize(new PseudoAttackerModel(def), Session.current.user, (bool succeed) => { });
        m_holdingAttacker = go;
    }

    /// <summary>
    /// On a CREATE event, the held preview takes on the real model if there is one; otherwise a new
    /// attacker is spawned. The hold is then cleared and the attacker is recorded as active.
    /// </summary>
    void HandleCreate(AttackerModel model, UserModel user)
    {
        if(!m_canPutAttacker)
            return;
        var attacker = m_holdingAttacker ?? UnityUtils.Instantiate(attackerPrefab);
        
        if(m_holdingAttacker != null)
        {
            attacker.UpdateModel(model);
            attacker.Appear();
        }
        else
        {
            attacker.transform.parent = this.transform;
            attacker.Appear();
            var a = attacker;
            
            a.Initialize(model, user, (bool succeed) => { });
        }

        m_holdingAttacker = null;
        activeAttackers.Add(attacker);
    }

    /// <summary>
    /// Moves the preview to pos; ignored while nothing is held.
    /// </summary>
    public void MoveHoldingAttacker(Vector2 pos)
    {
        if(m_holdingAttacker != null)
        {
            m_holdingAttacker.Hold(pos);
        }
    }

    /// <summary>
    /// Destroys the attacker's object first, then drops it from the list when the list has entries.
    /// </summary>
    public void RemoveAttacker(Attacker attacker)
    {
                attacker.Destroy(false);

        if(activeAttackers.IsNullOrEmpty())
            return;

        activeAttackers.Remove(attacker);
    }
    

    /// <summary>
    /// Puts back the shaders changed by SetAttackerMaterial, removes every active attacker and
    /// blocks further placement.
    /// </summary>
    public void CleanUp()
    {
        RestoreMaterials();
        RemoveAllAttacker();
        m_canPutAttacker = false;

    }

    /// <summary>
    /// Switches every material under attackerModel to the attacker shader and records it so
    /// RestoreMaterials can undo the change. Null materials and ones already using that shader are
    /// skipped, so none is recorded twice. These are shared materials, so other objects that use
    /// them change as well.
    /// </summary>
    public void SetAttackerMaterial(GameObject attackerModel)
    {
        var renderers = attackerModel.GetComponentsInChildren<Renderer>();

        foreach(var renderer in renderers)
        {
            var mats = renderer.sharedMaterials;

            // If already added, continue;
            foreach(var mat in mats)
            {
                if(mat == null || mat.shader == MobController.Instance.AttackerShader)
                    continue;
            
                mat.shader = MobController.Instance.AttackerShader;
                modifiedMaterials.Add(mat);
            }
        }
    }

    void HandleBreakBuilding()
    {
        if(Session.current.isMulti)
            return;
    }

    /// <summary>
    /// Materials whose shader SetAttackerMaterial replaced.
    /// </summary>
    List<Material> modifiedMaterials = new List<Material>();

    /// <summary>
    /// Sets each recorded material back to the default shader, skipping any that Unity has already
    /// destroyed, then forgets them all.
    /// </summary>
    void RestoreMaterials()
    {
        foreach(var m in modifiedMaterials)
        {
            if(m)
                m.shader = MobController.Instance.DefaultShader;
        }
        modifiedMaterials.Clear();
    }

    /// <summary>
    /// Loops over a copy so the list can change during the loop; it is cleared afterwards either
    /// way.
    /// </summary>
    void RemoveAllAttacker()
    {
        foreach(var attacker in m_activeAttackers.ToArray())
            attacker.Remove();
        m_activeAttackers.Clear();
    }

}
