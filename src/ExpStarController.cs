/*
 * Plays the short-lived particle bursts and flying icons that show rewards (coins, battle points,
 * gold, items, buildings) leaving a spot on the grid or on the UI. Coin, battle-point and gold
 * effects reuse serialized emitters: each call moves the emitter, emits a number of particles,
 * then configures the CoinUI found under it with a camera and a goal marker. Item and building
 * icons are cloned from a prefab by instantiateGettingIcon, which may cache textures by sprite
 * path and runs a setup callback once the texture is assigned. AddReward and AddRewardToPresent
 * route a Reward by its type to these methods, scaling its amount into a particle count. Goal
 * marker names are chosen by whether the session is in the player's own city.
 */
using President;
using System;
using System.Collections.Generic;
using UnityEngine;
using Models = President.Models;

public class ExpStarController : Singleton<ExpStarController>
{
    [SerializeField]
    protected Coin Coin;
    [SerializeField]
    protected GettingItemIcon Produce;
    [SerializeField]
    protected GettingItemIcon GoldProduce;
    [SerializeField]
    protected Coin RareProduce;
    [SerializeField]
    protected Coin CoinUI;
    [SerializeField]
    protected Coin ProduceUI;
    [SerializeField]
    protected Coin Building;
    [SerializeField]
    protected Coin BattlePoint;
    [SerializeField]
    protected Coin BattlePointUI;
    [SerializeField]
    protected Coin Gold;

    /// <summary>
    /// Added to grid-space positions so the effect sits 1000 units further along negative z than
    /// its source; UI-space methods do not add it.
    /// </summary>
    private readonly Vector3 m_offset2 = new Vector3(0f, 0f, -1000f);
    /// <summary>
    /// Item ids that AddReward shows with the rare flag.
    /// </summary>
    private readonly List<int> m_rareItemId = new List<int>() { 46, 77, 78 };
    /// <summary>
    /// Texture cache keyed by the sprite location string, filled by instantiateGettingIcon; nothing
    /// here removes entries, so it keeps one entry per distinct sprite loaded.
    /// </summary>
    private Dictionary<String, AssetHolder> m_prodTextureAssets = new Dictionary<String, AssetHolder>();
    /// <summary>
    /// One lazily created clone of the Building prefab, shared by every building star;
    /// setupBuildingStar replaces its texture on each call.
    /// </summary>
    private ProductStartAsset m_buildingAsset;

    /// <summary>
    /// The marker is set before setup. In the UI branch the camera comes from the new icon's
    /// parents, which start at this controller because the icon is parented to it; the ex flag only
    /// reaches the grid branch.
    /// </summary>
    public void AddStar(Transform trans, int count, SpriteRepresentation sprite, String marker, bool fromUI, bool rare, bool ex, bool srare)
    {
        instantiateGettingIcon(sprite, Produce, m_prodTextureAssets, icon =>
        {
            icon.SetMarker(new TransformMarkerRetriever(marker));
            if (fromUI)
            {
                icon.SetupUI(icon.GetComponentInParent<Camera>(), trans.position, count, rare, srare);
            }
            else
            {
                icon.SetupGrid(President.SingletonBehaviour<President.Grid.GridCamera>.Instance, trans.position + m_offset2, count, rare, ex, srare);
            }
        });
    }


    /// <summary>
    /// The offset is applied to the transform's position before the grid offset is added by the
    /// Vector3 overload.
    /// </summary>
    public CoinUI AddCoinStar(Transform trans, Vector3 offset, int count)
    {
        return AddCoinStar(trans.position + offset, count);
    }

    /// <summary>
    /// Every call reuses the same Coin emitter and returns the CoinUI found under it, so a marker a
    /// caller sets there stays until something changes it.
    /// </summary>
    public CoinUI AddCoinStar(Vector3 pos, int count)
    {
        Coin.transform.position = pos + m_offset2;
        Coin.particleSystem.Emit(count);
        CoinUI c = Coin.gameObject.GetComponentInChildren<CoinUI>();
        c.gridCamera = SingletonBehaviour<President.Grid.GridCamera>.Instance;
        return c;
    }

    /// <summary>
    /// A null offset means zero. No grid offset is added because the position is already in UI
    /// space; gridCamera is cleared and the start camera is the one above trans.
    /// </summary>
    public CoinUI AddCoinUIStar(Transform trans, int count, Vector3? offset = null)
    {
        if (offset == null)
        {
            offset = Vector3.zero;
        }
        CoinUI.transform.position = trans.position + (Vector3)offset;
        CoinUI.particleSystem.Emit(count);
        CoinUI c = CoinUI.gameObject.GetComponentInChildren<CoinUI>();
        Camera cam = trans.GetComponentInParent<Camera>();
        c.gridCamera = null;
        c.StartCamera = cam;
        // The marker is reset before returning so wrappers such as AddCoinUIStarToPresent can set
        // their own marker afterwards.
        c.ResetMarker();
        return c;
    }

    public CoinUI AddCoinStarToHome(Transform trans, Vector3 offset, int count)
    {
        var c = AddCoinStar(trans, offset, count);
        // AddCoinStar does not reset the marker, so this sets HOME explicitly on the returned
        // CoinUI.
        c.SetMarker(new TransformMarkerRetriever("HOME"));
        return c;
    }

    public void AddBattlePointStar(Transform trans, Vector3 offset, int count)
    {
        AddBattlePointStar(trans.position, offset, count);
    }

    /// <summary>
    /// Projects the grid position to the screen with the grid camera, then back into the UI
    /// camera's world space at this controller's depth, so the burst appears where the grid spot is
    /// on screen.
    /// </summary>
    public void AddBattlePointStar(Vector3 pos, Vector3 offset, int count)
    {
        Vector2 screenUnit = SingletonBehaviour<President.Grid.GridCamera>.Instance.WorldToScreen(pos + offset + m_offset2);
        // The Vector2 widens to a Vector3 with z of 0; that z is replaced on the next line anyway.
        Vector3 pos2UICamera = SingletonBehaviour<President.Views.UICamera>.Instance.mainCamera.camera.ScreenToWorldPoint(screenUnit);
        pos2UICamera.z = transform.position.z;

        BattlePoint.transform.position = pos2UICamera;
        BattlePoint.particleSystem.Emit(count);
    }

    /// <summary>
    /// Same steps as AddCoinUIStar, but on the BattlePointUI emitter.
    /// </summary>
    public CoinUI AddBattlePointUIStar(Transform trans, int count, Vector3? offset = null)
    {
        if (offset == null)
        {
            offset = Vector3.zero;
        }
        BattlePointUI.transform.position = trans.position + (Vector3)offset;
        BattlePointUI.particleSystem.Emit(count);
        CoinUI bp = BattlePointUI.gameObject.GetComponentInChildren<CoinUI>();
        Camera cam = trans.GetComponentInParent<Camera>();
        bp.gridCamera = null;
        bp.StartCamera = cam;
        bp.ResetMarker();
        return bp;
    }

    /// <summary>
    /// Grid-space gold burst; unlike AddCoinStar, it does no CoinUI setup.
    /// </summary>
    public void AddGoldStar(Transform trans, Vector3 offset, int count)
    {
        Gold.transform.position = (trans).transform.position + offset + m_offset2;
        Gold.particleSystem.Emit(count);
    }

    /// <summary>
    /// Uses the same Gold emitter as AddGoldStar but in UI space: no grid offset, gridCamera
    /// cleared, and no marker reset.
    /// </summary>
    public void AddGoldUIStar(Transform trans, int count)
    {
        Gold.transform.position = trans.position;
        Gold.particleSystem.Emit(count);
        CoinUI c = Gold.gameObject.GetComponentInChildren<CoinUI>();
        Camera cam = trans.GetComponentInParent<Camera>();
        c.gridCamera = null;
        c.StartCamera = cam;
    }

    /// <summary>
    /// The icon is always set up as rare, with the other two flags false.
    /// </summary>
    public void AddRareProduceStar(Transform trans, Vector3 offset, int count, int itemId)
    {
        instantiateGettingIcon(Def<Models.Defs.ItemDef>.Get(itemId).icon, Produce, m_prodTextureAssets, icon =>
        {
            icon.SetupGrid(SingletonBehaviour<President.Grid.GridCamera>.Instance, trans.position + offset + m_offset2, count, true, false, false);
        });
    }

    /// <summary>
    /// Marker rule: in another player's city the icon goes HOME; in the own city it goes to the
    /// present goal only when isFull; otherwise no marker is set here. The position is used as
    /// given, without the grid offset.
    /// </summary>
    public void AddNormalProduceStar(Vector3 pos, int count, int itemId, bool isRare = false, bool withHalo = false, bool isFull = false, bool isGet = false, bool isFast = false)
    {
        instantiateGettingIcon(Def<Models.Defs.ItemDef>.Get(itemId).icon, Produce, m_prodTextureAssets, icon =>
        {
            if (!Models.Session.current.isMyCity)
            {
                icon.SetMarker(new TransformMarkerRetriever("HOME"));
            }
            else if (isFull)
            {
                icon.SetMarker(new TransformMarkerRetriever("PRESENTUIGOAL_ITEM"));
            }
            // The fast flag is set before SetupGrid.
            icon.SetFast(isFast);
            icon.SetupGrid(SingletonBehaviour<President.Grid.GridCamera>.Instance, pos, count, isRare, isGet);
        });
    }

    /// <summary>
    /// Shows an item icon popping up from a UI or world point, rising and then shrinking away,
    /// driven entirely by iTween rather than SetupGrid or SetupUI.
    /// </summary>
    public void AddVisitorGetAnimal(Transform trans, int itemId)
    {
        Camera cam = trans.GetComponentInParent<Camera>();
        instantiateGettingIcon(Def<Models.Defs.ItemDef>.Get(itemId).icon, Produce, m_prodTextureAssets, icon =>
        {
            // When trans has no camera above it, the UI main camera does the world-to-screen step;
            // the result is then turned back into a UI-camera world point.
            Vector3 newPos = (cam != null ? cam.WorldToScreenPoint(trans.position) : SingletonBehaviour<President.Views.UICamera>.Instance.mainCamera.camera.WorldToScreenPoint(trans.position));
            newPos = SingletonBehaviour<President.Views.UICamera>.Instance.mainCamera.camera.ScreenToWorldPoint(newPos);
            // Pulls the icon 200 units toward the camera side (Vector3.back is negative z) and the
            // sprite a further 50, so both draw in front of the source.
            icon.transform.position = newPos + Vector3.back * 200;
            icon.Sprite.SetActive(true);
            icon.Sprite.transform.localPosition = Vector3.back * 50;
            icon.Kirakira.SetActive(true);
            icon.Halo.SetActive(true);

            // A two-point path rising 40 and then 90 units above the start, covered in 1.25
            // seconds.
            Vector3[] path = { icon.transform.position + Vector3.up * 40, icon.transform.position + Vector3.up * 90 };
            iTween.MoveTo(icon.gameObject, iTween.Hash("path", path, "time", 1.25f, "easetype", iTween.EaseType.easeInOutQuad));

            // The icon grows from zero to full size in 0.7 seconds; a second tween waits 1.7
            // seconds, shrinks it over 0.7 seconds, and then sends OnDestroyWithoutGoalMaker to
            // the icon, about 2.4 seconds in total.
            icon.transform.localScale = Vector3.zero;
            iTween.ScaleTo(icon.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.7f, "easetype", iTween.EaseType.easeOutBack));
            iTween.ScaleTo(icon.gameObject, iTween.Hash("scale", Vector3.zero, "delay", 1.7f, "time", 0.7f, "easetype", iTween.EaseType.easeOutBack, "oncomplete", "OnDestroyWithoutGoalMaker"));
        });
    }

    public void AddNormalProduceStar(Transform trans, Vector3 offset, int count, int itemId, bool circleMove = false, bool withHalo = false)
    {
        // Applies the offset and forwards to the Vector3 overload; no grid offset is added.
        AddNormalProduceStar(trans.position + offset, count, itemId, withHalo);
    }

    public void AddNormalProduceUIStar(Transform trans, int count, int itemId, bool activateBoundAnim = false)
    {
        // The camera and position are read now, before loading, so the callback uses the values
        // from the moment of the call even if trans later moves.
        Camera cam = trans.GetComponentInParent<Camera>();
        Vector3 pos = trans.position;
        instantiateGettingIcon(Def<Models.Defs.ItemDef>.Get(itemId).icon, Produce, m_prodTextureAssets, icon =>
        {
            icon.SetupUI(cam, pos, count, false, activateBoundAnim);
        });
    }

    public CoinUI AddCoinUIStarToPresent(Transform trans, int count)
    {
        var c = AddCoinUIStar(trans, count);
        // Runs after AddCoinUIStar has reset the marker: own city goes to the present goal, any
        // other city goes HOME.
        c.SetMarker(Models.Session.current.isMyCity ? new TransformMarkerRetriever("PRESENTUIGOAL_ITEM") : new TransformMarkerRetriever("HOME"));
        return c;
    }

    public CoinUI AddBattlePointUIStarToPresent(Transform trans, int count)
    {
        var c = AddBattlePointUIStar(trans, count);
        c.SetMarker(Models.Session.current.isMyCity ? new TransformMarkerRetriever("PRESENTUIGOAL_ITEM") : new TransformMarkerRetriever("HOME"));
        return c;
    }

    public void AddNormalProduceUIStarToPresent(Transform trans, int count, int itemId)
    {
        instantiateGettingIcon(Def<Models.Defs.ItemDef>.Get(itemId).icon, Produce, m_prodTextureAssets, icon =>
        {
            icon.SetMarker(Models.Session.current.isMyCity ? new TransformMarkerRetriever("PRESENTUIGOAL_ITEM") : new TransformMarkerRetriever("HOME"));
            // Unlike AddNormalProduceUIStar, the camera and trans.position are read when the
            // callback runs, not when the method is called.
            icon.SetupUI(icon.GetComponentInParent<Camera>(), trans.position, count, true);
        });

    }

    public void AddGoldUIStarToPresent(Transform trans, int count)
    {
        // The gold icon loads no texture; it uses a fixed UI sprite, so the callback runs at once.
        instantiateGettingGoldIcon(GoldProduce, icon =>
        {
            icon.SetMarker(Models.Session.current.isMyCity ? new TransformMarkerRetriever("PRESENTUIGOAL_ITEM") : new TransformMarkerRetriever("HOME"));
            icon.SetupUI(icon.GetComponentInParent<Camera>(), trans.position, count, true);
        });
    }

    /// <summary>
    /// Coins become amount/500 particles and battle points amount/100, clamped to 1..30; for
    /// example 7250 coins give 14, 200 coins give 0 and are raised to 1, and 100000 give 30. Items
    /// and buildings pass the reward's value as the count, gold always uses 1, and any other reward
    /// type shows nothing.
    /// </summary>
    public void AddRewardToPresent(Transform trans, Models.Reward reward)
    {
        int amount = reward.GetAmount(Models.Session.current.user);
        if (reward is Models.CoinReward)
        {
            Singleton<ExpStarController>.Instance.AddCoinUIStarToPresent(trans, Mathf.Clamp(amount / 500, 1, 30));
        }
        else if (reward is Models.BattlePointReward)
        {
            Singleton<ExpStarController>.Instance.AddBattlePointUIStarToPresent(trans, Mathf.Clamp(amount / 100, 1, 30));
        }
        else if (reward is Models.ItemReward)
        {
            Singleton<ExpStarController>.Instance.AddNormalProduceUIStarToPresent(trans, (int)((Models.ItemReward)reward).value, ((Models.ItemReward)reward).item.id);
        }
        else if (reward is Models.BuildingReward)
        {
            Singleton<ExpStarController>.Instance.AddBuildingUIStarToPresent(trans, (int)((Models.BuildingReward)reward).value, ((Models.BuildingReward)reward).building.building, true);
        }
        else if (reward is Models.GoldReward)
        {
            Singleton<ExpStarController>.Instance.AddGoldUIStarToPresent(trans, 1);
        }
    }

    /// <summary>
    /// Like AddRewardToPresent but without goal markers, choosing the UI-space or grid-space
    /// variant by fromUI. Items use the GetAmount result as the count, and gold uses the amount
    /// clamped to 1..30, so 5 gold give 5 particles.
    /// </summary>
    public void AddReward(Transform trans, Models.Reward reward, bool fromUI)
    {
        int amount = reward.GetAmount(Models.Session.current.user);
        if (reward is Models.CoinReward)
        {
            int count = Mathf.Clamp(amount / 500, 1, 30);
            if (fromUI)
            {
                Singleton<ExpStarController>.Instance.AddCoinUIStar(trans, count);
            }
            else
            {
                Singleton<ExpStarController>.Instance.AddCoinStar(trans.position, count);
            }
        }
        else if (reward is Models.BattlePointReward)
        {
            int count = Mathf.Clamp(amount / 100, 1, 30);
            if (fromUI)
            {
                Singleton<ExpStarController>.Instance.AddBattlePointUIStar(trans, count);
            }
            else
            {
                Singleton<ExpStarController>.Instance.AddBattlePointStar(trans, Vector3.zero, count);
            }
        }
        else if (reward is Models.ItemReward)
        {
            Models.ItemReward r = ((Models.ItemReward)reward);
            // Rare only for item ids listed in m_rareItemId.
            bool isRare = m_rareItemId.Contains(r.item.id);
            if (fromUI)
            {
                Singleton<ExpStarController>.Instance.AddNormalProduceUIStar(trans, amount, r.item.id, isRare);
            }
            else
            {
                Singleton<ExpStarController>.Instance.AddNormalProduceStar(trans.position, amount, r.item.id, isRare);
            }
        }
        else if (reward is Models.GoldReward)
        {
            int count = Mathf.Clamp(amount, 1, 30);
            if (fromUI)
            {
                Singleton<ExpStarController>.Instance.AddGoldUIStar(trans, count);
            }
            else
            {
                Singleton<ExpStarController>.Instance.AddGoldStar(trans, Vector3.zero, count);
            }
        }
        else if (reward is Models.BuildingReward)
        {
            Models.BuildingReward r = ((Models.BuildingReward)reward);
            if (fromUI)
            {
                AddBuildingUIStar(trans, (int)r.value, r.building.building);
            }
            else
            {
                AddBuildingStar(trans.position, r.building.building);
            }
        }
    }

    /// <summary>
    /// Same marker rule as AddNormalProduceStar, but with a building icon and without the fast
    /// flag.
    /// </summary>
    public void AddNormalBuildingStar(Vector3 pos, int count, int buildingId, bool isRare = false, bool withHalo = false, bool isFull = false, bool isGet = false)
    {
        instantiateGettingIcon(Def<Models.Defs.BuildingDef>.Get(buildingId).icon, Produce, m_prodTextureAssets, icon =>
        {
            if (!Models.Session.current.isMyCity)
            {
                icon.SetMarker(new TransformMarkerRetriever("HOME"));
            }
            else if (isFull)
            {
                icon.SetMarker(new TransformMarkerRetriever("PRESENTUIGOAL_ITEM"));
            }
            icon.SetupGrid(SingletonBehaviour<President.Grid.GridCamera>.Instance, pos, count, isRare, isGet);
        });
    }

    /// <summary>
    /// Emits a single particle at the grid position plus the grid offset, after setupBuildingStar
    /// has applied the building's texture.
    /// </summary>
    public void AddBuildingStar(Vector3 pos, Models.Defs.BuildingDef def)
    {
        setupBuildingStar(def, (p, u) =>
        {
            p.transform.position = pos + m_offset2;
            p.Emit(1);

            // The CoinUI is taken from the second emitter, the coin_ui child, which gets the grid
            // camera.
            CoinUI c = u.gameObject.GetComponentInChildren<CoinUI>();
            c.gridCamera = SingletonBehaviour<President.Grid.GridCamera>.Instance;
        });
    }

    public void AddBuildingUIStar(Transform trans, int count, Models.Defs.BuildingDef def, bool activateBoundAnim = false)
    {
        Camera cam = trans.GetComponentInParent<Camera>();
        Vector3 pos = trans.position;
        // A null cache means building textures are loaded again on every call.
        instantiateGettingIcon(def.icon, Produce, null, icon =>
        {
            icon.SetupUI(cam, pos, count, true, activateBoundAnim);
        });
    }

    public void AddBuildingUIStarToPresent(Transform trans, int count, Models.Defs.BuildingDef def, bool activateBoundAnim = false)
    {
        Camera cam = trans.GetComponentInParent<Camera>();
        Vector3 pos = trans.position;
        instantiateGettingIcon(def.icon, Produce, null, icon =>
        {
            icon.SetMarker(Models.Session.current.isMyCity ? new TransformMarkerRetriever("PRESENTUIGOAL_ITEM") : new TransformMarkerRetriever("HOME"));
            icon.SetupUI(cam, pos, count, true, activateBoundAnim);
        });
    }

    /// <summary>
    /// Marks the icon as a development building, always sends it to the present goal whatever the
    /// city, and hides its sprite after setup.
    /// </summary>
    public void AddDevelopmentBuildingUIStarToPresent(Transform trans, int count, Models.Defs.BuildingDef def, bool activateBoundAnim = false)
    {
        Camera cam = trans.GetComponentInParent<Camera>();
        Vector3 pos = trans.position;
        instantiateGettingIcon(def.icon, Produce, null, icon =>
        {
            icon.SetDevelopBuilding(true);
            icon.SetMarker(new TransformMarkerRetriever("PRESENTUIGOAL_ITEM"));
            icon.SetupUI(cam, pos, count, true);
            icon.Sprite.SetActive(false);
        });
    }

    #region privates

    /// <summary>
    /// Clones the Building prefab once, then on each call loads the building's icon and puts it on
    /// both the main emitter and its coin_ui child before passing both particle systems to loaded.
    /// Because the clone is shared, each load replaces the texture left by the previous building.
    /// </summary>
    private void setupBuildingStar(Models.Defs.BuildingDef def, Action<ParticleSystem, ParticleSystem> loaded)
    {
        if (m_buildingAsset == null)
        {
            Coin b = ((GameObject)Instantiate(Building.gameObject)).GetComponent<Coin>();
            b.transform.parent = transform;
            b.transform.localPosition = Vector3.zero;
            m_buildingAsset = new ProductStartAsset(b);
        }

        def.icon.Load(holder =>
        {
            ProductStartAsset a = m_buildingAsset;
            Texture2D t2d = holder.asset as Texture2D;
            a.coin.renderer.material.mainTexture = t2d;

            // Looks only at direct children named coin_ui.
            Transform ui = a.coin.transform.FindChild("coin_ui");
            ui.renderer.material.mainTexture = t2d;

            loaded(a.coin.particleSystem, ui.particleSystem);
        }, false);
    }

    #endregion

    #region privates

    /// <summary>
    /// Holds the cloned Coin for the building star.
    /// </summary>
    private class ProductStartAsset
    {
        public ProductStartAsset(Coin coin)
        {
            this.coin = coin;
        }

        public Coin coin { get; private set; }
    }

    /// <summary>
    /// Clones the prefab under this controller at local zero and activates it. On a cache hit it
    /// assigns the cached texture (skipped if the asset is not a Texture2D) and calls loaded
    /// immediately; otherwise loaded runs from sprite.Load's callback. A null dictionary turns
    /// caching off.
    /// </summary>
    private void instantiateGettingIcon(SpriteRepresentation sprite, Component star, IDictionary<String, AssetHolder> loadedDict, Action<GettingItemIcon> loaded)
    {
        String spritePath = sprite.location.ToString();
        GettingItemIcon icon = ((GameObject)Instantiate(star.gameObject)).GetComponent<GettingItemIcon>();
        icon.transform.parent = transform;
        icon.transform.localPosition = Vector3.zero;
        icon.gameObject.SetActive(true);
        if (loadedDict != null && loadedDict.ContainsKey(spritePath))
        {
            var t = loadedDict[spritePath].asset as Texture2D;
            if (t != null)
            {
                icon.Sprite.renderer.material.mainTexture = t;
            }
            loaded(icon);
        }
        else
        {
            sprite.Load(holder =>
            {
                // Checked again because another load of the same path may have filled the entry in
                // the meantime; Add would throw on a duplicate key.
                if (loadedDict != null && !loadedDict.ContainsKey(spritePath))
                {
                    loadedDict.Add(spritePath, holder);
                }
                Texture2D t2d = holder.asset as Texture2D;
                icon.Sprite.renderer.material.mainTexture = t2d;
                loaded(icon);
            }, false);
        }
    }

    /// <summary>
    /// No texture is loaded; the tk2d sprite is set by name and loaded runs at once.
    /// </summary>
    private void instantiateGettingGoldIcon(Component star, Action<GettingItemIcon> loaded)
    {
        GettingItemIcon icon = ((GameObject)Instantiate(star.gameObject)).GetComponent<GettingItemIcon>();
        icon.transform.parent = transform;
        icon.transform.localPosition = Vector3.zero;
        icon.gameObject.SetActive(true);
        SpriteRepresentation sp = SpriteRepresentation.UI("CB_UI_Icon_Cash01_A_001");
        icon.Sprite.GetComponent<tk2dSprite>().SetSprite(sp, false);
        loaded(icon);
    }
    #endregion
}
