/*
 * Builds and maintains the rendered model of one building on the grid. It instantiates the base
 * asset's prefab, creates one sprite segment per divided mesh, adds a collider, and keeps offset,
 * rotation, scale, color and visibility applied to all of them. Loading is driven by the
 * lightweight states in SpriteControllerStates. Initialize wires the color-provider and hook
 * events, and model events or ChangeSprite re-enter InitialState to reload. Present and
 * PresentSlab build the visuals from loaded asset holders, while Discard and OnReleaseImpl tear
 * them down.
 */
#define ERROR_LOG_ENABLED

using System;
using System.Collections;
using System.Collections.Generic;

using President;
using President.Assets;
using President.Models;
using President.Models.Defs;
using President.SpritePacker;

using UnityEngine;
using Random = System.Random;

namespace President.Grid
{
    /// <summary>
    /// Also acts as the state holder for its own state machine and as a color provider backed by
    /// m_colorContainer, whose multiply color the color property reads and writes.
    /// </summary>
    public class SpriteController : BuildingHandler, IHasStateHolder, IColorProvider
    {
        ColorContainer IColorProvider.color { get { return m_colorContainer; } }

        public static readonly bool UsePacker = true;
        public static readonly bool UseBatcher = true;
        /// <summary>
        /// While true, LoadingState never falls back to InitialState on a hide request, so a
        /// started load always completes.
        /// </summary>
        public static readonly bool DisableUnloading = true;

        /// <summary>
        /// Mixed into the seed that picks active objects. It is rerolled in Awake and on promotion
        /// or rank up, and lies in 0 to 9998 because Unity's integer Range excludes the maximum.
        /// </summary>
        private int m_randomKey = 0;

        private GameObject m_sprite;
        private MeshCollider m_collider;
        private PlacementSpriteController m_placementSprite;
        /// <summary>
        /// Set only outside lower mode; its combined renderers are colored and shown separately
        /// from the plain model renderers.
        /// </summary>
        private SkinnedMeshCombiner m_combiner;

        private StateHolder m_stateHolder = new StateHolder();

        // overrideParams
        private Vector3 m_collderScale = Vector3.one;
        /// <summary>
        /// Kept so values set before the collider exists are applied when SetupBase creates it.
        /// </summary>
        private Vector3 m_collderPosition = Vector3.zero;

        private List<SpriteSegment> m_spriteSegments = new List<SpriteSegment>();

        private ColorContainer m_colorContainer = new ColorContainer();

        private Vector3 m_scale = Vector3.one;
        private Vector2 m_offset;
        /// <summary>
        /// Correction computed by SetCalculatedScale and added to m_offset so that scaling keeps
        /// the footprint anchored; it is zero when there is no building model.
        /// </summary>
        private Vector2 m_scaleCenterOffset;
        private Quaternion m_rotation;

        private bool m_skinmeshesVisible = true;
        /// <summary>
        /// Frame number of the last scheduled color update, used to merge several color changes in
        /// one frame into a single ApplyColor.
        /// </summary>
        private int m_lastColorChanged = -1;

        private AssetLocation m_baseAsset;
        private AssetLocation m_materialAsset;

        private float baseAssetMinY = 0;

        /// <summary>
        /// Overlay renderers made by UpdateSelection or Highlight; UpdateSelection destroys and
        /// clears them before rebuilding.
        /// </summary>
        private List<MeshRenderer> m_selectionRenderers = new List<MeshRenderer>();

        private TroubleEffectController troubleEffectController;

        IStateHolder IHasStateHolder.GetStateHolder()
        {
            return m_stateHolder;
        }

        public RendererHook hook { get { return building.hook; } }

        public Rect spriteRect { get; private set; }

        public MeshCollider Collider { get { return m_collider; } }

        public Color color { get { return m_colorContainer.mulColor; } set { m_colorContainer.mulColor = value; } }
        public Vector2 offset { get { return m_offset; } set { m_offset = value; UpdateOffset(); SetDirty(); } }

        /// <summary>
        /// Animation is permitted only when the combined alpha of all providers is exactly opaque.
        /// For example, alphas 1 and 0.5 multiply to 0.5 and block it.
        /// </summary>
        public bool permitAnimation { get { return GetProvidedColor().first.a >= 1; } }

        public Vector3 scale { get { return m_scale; } set { m_scale = value; UpdateScale(); SetDirty(); } }

        public void SetScale(Vector3 scale)
        {
            this.scale = scale;
        }

        public Quaternion rotation { get { return m_rotation; } set { m_rotation = value; UpdateRotation(); SetDirty(); } }

        /// <summary>
        /// Setting this forces a visibility refresh, because only the combined skinned renderers
        /// depend on it.
        /// </summary>
        public bool skinmeshesVisible { get { return m_skinmeshesVisible; } set { m_skinmeshesVisible = value; UpdateVisibility(true); } }

        public bool hasSprite { get { return m_sprite != null; } }

        /// <summary>
        /// Last applied visibility. Null means not yet computed or reset by Discard; then
        /// ApplyColor treats renderers as visible and the next UpdateVisibility runs
        /// unconditionally.
        /// </summary>
        private bool? m_visibility = null;

        public bool shouldShow
        {
            get
            {
                // A building whose config does not unload always shows; otherwise it follows the
                // hook's visibility.
                return (!building.config.unload || hook.visible);
            }
        }

        public AssetLocation baseAsset { get { return m_baseAsset; } }

        public AssetLocation materialAsset { get { return m_materialAsset; } }

        public override void Initialize(IBuildingModel model)
        {
            // Subscribes to every provider so that a change to any of them reapplies the combined
            // color; OnReleaseImpl removes these handlers.
            foreach (var colorProvider in building.colorProviders)
            {
                colorProvider.color.OnChange += HandleChangeColor;
            }

            if (hook != null)
            {
                hook.OnChangeState += ToggleSpriteState;
            }

            // The placement sprite stands in until Present or PresentSlab removes it.
            AddPlacementSprite();
        }

        private void HandleChangeColor(ColorContainer container)
        {
            int lastFrameCount = Time.frameCount;
            // Only the first change in a frame schedules work. Later changes in that frame are
            // still covered because ApplyColor recomputes the full product of all providers.
            if (this.m_lastColorChanged != lastFrameCount)
            {
                DelayedCall.Schedule(
                    () =>
                    {
                        // The deferred call may run after this component is destroyed; Unity's
                        // object truth test skips it then.
                        if (this)
                        {
                            this.ApplyColor();
                        }
                    }
                );
                this.m_lastColorChanged = lastFrameCount;
            }
        }

        public void ReplaceSegments()
        {
            EachSegment(x => x.Replace());
        }

        public void SetDirty()
        {
            EachSegment(x => x.SetDirty());
        }

        public void SetColliderScale(Vector3 scale)
        {
            m_collderScale = scale;
            if (m_collider != null)
            {
                m_collider.transform.localScale = scale;
            }
        }

        public void SetColliderPosition(Vector3 pos)
        {
            m_collderPosition = pos;
            if (m_collider != null)
            {
                m_collider.transform.localPosition = pos;
            }
        }

        public void DiscardSegments()
        {
            foreach (var sprite in m_spriteSegments)
            {
                sprite.Discard();
            }
            m_spriteSegments.Clear();
        }

        public void Discard()
        {
            // Clearing the cached visibility makes the next UpdateVisibility apply itself to
            // freshly built segments. The collider is not destroyed here, so SetupBase reuses it.
            m_visibility = null;

            DiscardSegments();
            if (m_sprite)
            {
                Destroy(m_sprite);
                m_sprite = null;
            }
        }

        protected void Awake()
        {
            m_placementSprite = GetComponent<PlacementSpriteController>();

            // discard random param
            TakeRandomKey();

            // Every controller starts empty until a model event or ChangeSprite moves it to
            // InitialState.
            this.LState().Enter<SpriteControllerStates.EmptyState>();
        }

        private void TakeRandomKey()
        {
            m_randomKey = UnityEngine.Random.Range(0, 9999);
        }

        private SpriteSegment CreateSegment(Transform parent, DevidedMesh mesh, BuildingMaterialAsset material, Slab slab)
        {
            // Whether the segment is batched follows the building's config.
            return SpriteSegment.Create(parent, mesh, material, slab, building.config.batched);
        }

        public void PresentSlab(AssetHolder baseHolder, SlabbedSpriteHolder holder)
        {
            // Nothing is built until the base asset has loaded; the placement sprite stays in
            // place meanwhile.
            if (baseHolder.asset == null)
            {
                return;
            }

            RemovePlacementSprite();

            var baseAsset = baseHolder.asset as BuildingBaseAsset;

            SetupBase(baseAsset);

            // Passing no material makes each segment draw from the slab with the same index as its
            // mesh.
            SetupRenderers(m_sprite.transform, baseAsset, null, holder);
            UpdateOffset();
            UpdateRotation();
            UpdateScale();

            ApplyColor();
            UpdateVisibility(true);
            UpdateSelection();
        }

        private void SetupRenderers(Transform parent, BuildingBaseAsset baseAsset, BuildingMaterialAsset material, SlabbedSpriteHolder slabbedSpriteHolder)
        {
            // Old segments are discarded first so that repeated presents never stack segments.
            DiscardSegments();

            for (int i = 0; i < baseAsset.devidedMeshes.Length; i++)
            {
                var mesh = baseAsset.devidedMeshes[i];
                // A slab holder's slabs array is indexed in step with devidedMeshes, so it needs
                // at least as many entries as there are meshes.
                var segment = CreateSegment(m_sprite.transform, mesh, material, slabbedSpriteHolder != null ? slabbedSpriteHolder.slabs[i] : null);
                m_spriteSegments.Add(segment);
            }
        }

        private void SetupBase(BuildingBaseAsset baseAsset)
        {
            // The instantiated prefab is kept across repeated Present calls. Only Discard clears
            // it, after which the next setup instantiates again.
            if (m_sprite != null)
            {
                return;
            }

            var prefab = UnityUtils.Instantiate(baseAsset.prefab);
            baseAssetMinY = baseAsset.MinY;
            m_sprite = prefab.gameObject;
            // Removes the instantiated component itself, keeping its GameObject as the sprite
            // root.
            Destroy(prefab);

            // modeling hack level
            if (BuildingModel.isLower)
            {
                // In lower mode only direct children tagged DoNotDeleteLowSprite survive; the rest
                // are queued here and destroyed after the loop.
                var removeTargets = new Queue<GameObject>();
                foreach (Transform child in m_sprite.transform)
                {
                    if (child.tag != "DoNotDeleteLowSprite")
                    {
                        removeTargets.Enqueue(child.gameObject);
                    }
                }

                while (removeTargets.Count > 0)
                {
                    Destroy(removeTargets.Dequeue());
                }
            }

            // Children take this controller's layer and the root is reset to identity; Present
            // then applies the real offset, rotation and scale.
            m_sprite.SetLayerRecursively(gameObject.layer);
            m_sprite.transform.parent = transform;
            m_sprite.transform.localPosition = Vector3.zero;
            m_sprite.transform.localScale = Vector3.one;
            m_sprite.transform.localRotation = Quaternion.identity;

            if (m_collider == null)
            {
                // The collider is created once and survives Discard, taking the stored override
                // position and scale.
                var go = new GameObject("Collider");
                m_collider = go.AddComponent<MeshCollider>();
                m_collider.transform.parent = transform;
                m_collider.transform.localPosition = m_collderPosition;
                m_collider.transform.localScale = m_collderScale;
                m_collider.transform.localRotation = Quaternion.identity;
            }

            // Its mesh is switched to the new base asset's collision mesh on every fresh setup.
            m_collider.UpdateSharedMesh(baseAsset.baseMesh);

            building.balloonRoot.localPosition = baseAsset.balloonPosition;
            building.balloonRoot.localScale = Vector3.one;
            building.balloonRoot.localRotation = Quaternion.identity;
            RepositionBalloonZ();

            // modeling hack level
            if (!BuildingModel.isLower)
            {
                // Skinned meshes are combined only outside lower mode.
                m_combiner = SkinnedMeshCombiner.Acquire(m_sprite.gameObject);
                if (m_combiner)
                {
                    m_combiner.Combine();
                }
            }

            // Runs last so it only sees children that survived lower-mode pruning.
            ToggleActiveObjects();
        }

        /// <summary>
        /// Shows one chosen child per mesh index and hides the rest. A seed built from the session
        /// key, the building hash and m_randomKey makes the choice repeatable until the key is
        /// rerolled.
        /// </summary>
        private void ToggleActiveObjects()
        {
            if (m_sprite == null)
            {
                return;
            }

            var parameters = building.model.buildingParam;
            if (parameters.HasActiveObject() == false)
            {
                return;
            }

            var renderedTransforms = new HashSet<Transform>();
            var activeObjectSet = new Dictionary<int, List<int>>();
            foreach (Transform target in m_sprite.transform)
            {
                // A name like 03_012 splits into mesh index 3 and candidate 12. Names with any
                // other number of parts are left untouched.
                var segments = target.name.Split('_');
                if (segments.Length != 2)
                {
                    continue;
                }

                var mesh_index = 0;
                var candidate_id = 0;

                // Added before parsing, so a two-part name that fails to parse still takes part
                // and ends up hidden.
                renderedTransforms.Add(target);

                if (Int32.TryParse(segments[0], out mesh_index) &&
                    Int32.TryParse(segments[1], out candidate_id))
                {
                    if (activeObjectSet.ContainsKey(mesh_index) == false)
                    {
                        activeObjectSet[mesh_index] = new List<int>();
                    }
                    activeObjectSet[mesh_index].Add(candidate_id);
                }
            }

            var grabbedIds = new HashSet<string>();
            // For a model that is not a BuildingModel nothing is chosen, so every participating
            // child is hidden.
            if (building.model is BuildingModel)
            {
                foreach (var idPair in activeObjectSet)
                {
                    var result = parameters.ChooseActiveObject(
                        idPair.Value,
                        new Random(Session.current.key ^ building.buildingModel.hash.GetHashCode() ^ m_randomKey));

                    // The chosen name is rebuilt with two- and three-digit zero padding, so only
                    // children named in that form can match. A child named 3_12 would be rebuilt
                    // as 03_012 and hidden.
                    grabbedIds.Add(
                        string.Format("{0:00}_{1:000}", idPair.Key, result));
                }
            }
            
            foreach (var target in renderedTransforms)
            {
                if (grabbedIds.Contains(target.name))
                {
                    target.gameObject.SetActiveWeak(true);
                }
                else
                {
                    target.gameObject.SetActiveWeak(false);
                }
            }
        }

        public void RepositionBalloonZ()
        {
            var position = building.balloonRoot.transform.position;
            // Only world z changes, to a fixed depth of -8000; x and y keep the base asset's
            // balloon position.
            building.balloonRoot.transform.position = new Vector3(position.x, position.y, -8000f);

            if (troubleEffectController == null)
            {
                // The trouble effect controller is looked up lazily and cached; when present, its
                // depth is adjusted along with the balloon.
                troubleEffectController = GetComponent<TroubleEffectController>();
            }
            if (troubleEffectController != null)
            {
                troubleEffectController.RepositionZ();
            }
        }

        /// <summary>
        /// Same sequence as PresentSlab, but every segment shares one material. The base must exist
        /// before segments are parented under it, and color is applied before the forced visibility
        /// update, which sets each renderer's enabled state last.
        /// </summary>
        public void Present(AssetHolder baseHolder, AssetHolder materialHolder)
        {
            if (baseHolder.asset == null)
            {
                return;
            }

            RemovePlacementSprite();

            var baseAsset = baseHolder.asset as BuildingBaseAsset;
            var materialAsset = materialHolder.asset as BuildingMaterialAsset;

            SetupBase(baseAsset);
                        
            SetupRenderers(m_sprite.transform, baseAsset, materialAsset, null);
            UpdateOffset();
            UpdateRotation();
            UpdateScale();

            ApplyColor();
            UpdateVisibility(true);
            UpdateSelection();
        }

        public void EachSegment(Action<SpriteSegment> callback)
        {
            foreach (var sprite in m_spriteSegments)
            {
                callback.Invoke(sprite);
            }
        }

        /// <summary>
        /// Visits every MeshRenderer under the sprite except objects whose name starts with
        /// _sprite, the name UpdateSelection and Highlight give their overlays.
        /// </summary>
        public void EachModelRenderer(Action<MeshRenderer> callback)
        {
            if (m_sprite == null)
            {
                return;
            }

            foreach (var renderer in m_sprite.GetComponentsInChildren<MeshRenderer>())
            {
                // break by naming
                if (renderer.gameObject.name.StartsWith("_sprite"))
                {
                    continue;
                }

                callback.Invoke(renderer);
            }
        }

        /// <summary>
        /// Multiply colors are multiplied, so (1,1,1,0.5) and (1,0.5,1,1) give (1,0.5,1,0.5), while
        /// whiteAdd and gray are summed across providers.
        /// </summary>
        protected STuple<Color, ColorEffect> GetProvidedColor()
        {
            var mulColor = Color.white;
            var whiteAdd = 0f;
            var gray = 0f;
            foreach (var colorProvider in building.colorProviders)
            {
                mulColor *= colorProvider.color.mulColor;
                whiteAdd += colorProvider.color.whiteAdd;
                gray += colorProvider.color.gray;
            }
            return STuple.Create(mulColor, new ColorEffect(whiteAdd, gray));
        }

        private void ApplyColor()
        {
            var contained = GetProvidedColor();
            var color = contained.first;
            var colorEffect = contained.second;

            // With nothing instantiated yet this returns early; the next Present applies color
            // again.
            if (!m_sprite)
            {
                return;
            }

            var objectShader = Shader.Find("President/Grid3DObject");
            var characterShader = Shader.Find("Custom/Mob/BuildingInside");

            EachSegment(x => x.SetColor(color, colorEffect));
            // Materials whose name contains the character marker get the building-inside shader,
            // all others the grid object shader. Gray drives _Mono, and a renderer stays enabled
            // only above 0.05 alpha while the cached visibility is unset or true. Reading
            // renderer.material gives each renderer its own material instance.
            EachModelRenderer(renderer =>
                {
                    // hack
                    if (renderer.material.name.Contains("CB_anim_Character_001"))
                    {
                        renderer.material.shader = characterShader;
                    }
                    else
                    {
                        renderer.material.shader = objectShader;
                    }

                    renderer.material.SetFloat("_Mono", colorEffect.gray);
                    renderer.material.color = color;
                    renderer.gameObject.tag = "ProtectFromBackbuildingView";
                    renderer.enabled = color.a > 0.05f && (m_visibility.HasValue == false || m_visibility.Value);
                });
            if (m_combiner != null)
            {
                foreach (var renderer in m_combiner.CombinedRenderers)
                {
                    // hack
                    if (renderer.material.name.Contains("CB_anim_Character_001"))
                    {
                        renderer.material.shader = characterShader;
                    }
                    else
                    {
                        renderer.material.shader = objectShader;
                    }

                    renderer.material.SetFloat("_Mono", colorEffect.gray);
                    renderer.material.color = color;
                    renderer.gameObject.tag = "ProtectFromBackbuildingView";
                    // Combined skinned renderers additionally need skinmeshesVisible.
                    renderer.enabled = color.a > 0.05f && ((m_visibility.HasValue == false || m_visibility.Value) && skinmeshesVisible);
                }
            }

            var animations = m_sprite.GetComponentsInChildren<Animation>();
            foreach (var animation in animations)
            {
                // Animations run only at 0.95 alpha or above, so a building faded to 0.9 has them
                // disabled.
                if (color.a >= 0.95f)
                {
                    animation.enabled = true;
                }
                else
                {
                    animation.enabled = false;
                }
            }
        }


        private void UpdateOffset()
        {
            if (m_sprite)
            {
                // Both terms are 2D; the cast leaves local z at zero.
                m_sprite.transform.localPosition = (Vector3)(m_offset + this.m_scaleCenterOffset);
            }
        }

        private void UpdateRotation()
        {
            if (m_sprite)
            {
                m_sprite.transform.localRotation = m_rotation;
            }
        }

        private void UpdateScale()
        {
            if (m_sprite)
            {
                // The scale correction is recomputed on each scale change and folded into the
                // position through UpdateOffset.
                m_sprite.transform.localScale = m_scale;
                // simple calcurate
                if (building != null && building.model != null)
                {
                    SetCalculatedScale();
                }
                else
                {
                    this.m_scaleCenterOffset = Vector2.zero;
                }
                UpdateOffset();
            }
        }

        /// <summary>
        /// For a rotated footprint of (2,2), origin x is -50 + (2+2)*50*0.5 = 50, so at scale 1.5
        /// the x correction is -50*0.5 = -25. At scale 1 both corrections are zero. The y term uses
        /// the grid's vertical step per shape row.
        /// </summary>
        private void SetCalculatedScale()
        {
            var shape = building.model.GetRotatedShape();
            var org = new Vector3(-50, 0, 0);
            org.x += (shape.x + shape.y) * 50 * 0.5f;
            org.y += shape.y * GridFacade.offsetY.y;
            this.m_scaleCenterOffset = new Vector2(
                -org.x * (m_scale.x - 1f),
                -org.y * (m_scale.y - 1f));
        }

        public void UpdateVisibility()
        {
            UpdateVisibility(false);
        }

        public void UpdateVisibility(bool forced)
        {
            // Visible only when the GameObject exists and is active in the hierarchy, the model is
            // visible, and the current state reports visible.
            var visibility = base.gameObject && base.gameObject.activeInHierarchy && building.model.visible && IsVisibleState();
            // An unchanged value is skipped unless forced, so SPRITE_CHANGED fires only on real
            // changes or forced refreshes.
            if (m_visibility.HasValue && m_visibility.Value == visibility && forced == false)
            {
                return;
            }

            EachSegment(x => x.SetActive(visibility));
            // Model renderers take the visibility directly, without the alpha check that
            // ApplyColor uses.
            EachModelRenderer(x => x.enabled = visibility);
            if (m_combiner != null)
            {
                foreach (var renderer in m_combiner.CombinedRenderers)
                {
                    renderer.enabled = skinmeshesVisible == true && visibility == true;
                }
            }

            m_visibility = visibility;

            if (building.buildingModel != null)
            {
                building.buildingModel.Emit(BuildingModel.EventType.SPRITE_CHANGED, visibility);
            }
        }

        /// <summary>
        /// Old overlays, including highlights still running, are destroyed first; then one
        /// non-batched copy per segment is added while the building is selected.
        /// </summary>
        public void UpdateSelection()
        {
            // clear selection
            foreach (var renderer in m_selectionRenderers)
            {
                if (renderer)
                {
                    Destroy(renderer.gameObject);
                }
            }
            m_selectionRenderers.Clear();

            if (m_sprite != null && building.selected)
            {
                var maxZ = 0f;

                // Keeps the smaller of the running value and each segment's z offset, starting
                // from 0. Offsets 5 and -3 give -3, so the overlays sit at z 7.
                EachSegment(x => maxZ = maxZ < x.GetZOffset() ? maxZ : x.GetZOffset());

                EachSegment(
                    x => 
                        {
                            var go = x.CreateNonBatched().gameObject;
                            go.name = "_sprite";
                            go.transform.LocalZ(maxZ + 10f);
                            go.renderer.material.shader = Shader.Find("President/GridSpriteSelected");
                            m_selectionRenderers.Add(go.renderer as MeshRenderer);
                        }
                    );
            }
        }

        /// <summary>
        /// Adds the same overlays as selection, but each destroys itself after time seconds. They
        /// are tracked too, so UpdateSelection can remove them early.
        /// </summary>
        public void Highlight(float time)
        {
            var maxZ = 0f;

            EachSegment(x => maxZ = maxZ < x.GetZOffset() ? maxZ : x.GetZOffset());

            EachSegment(
                x =>
                    {
                        var go = x.CreateNonBatched().gameObject;
                        go.name = "_sprite";
                        go.transform.LocalZ(maxZ + 10f);
                        go.renderer.material.shader = Shader.Find("President/GridSpriteSelected");
                        m_selectionRenderers.Add(go.renderer as MeshRenderer);
                        Destroy(go, time);
                    }
                );
        }

        /// <summary>
        /// Reloads when either asset location differs from the cached one. On promotion or rank up
        /// it rerolls the random key and reloads only when active objects are used, so fresh
        /// children can be picked. Visibility is rechecked for every event.
        /// </summary>
        public override void OnUpdateBuilding(BuildingModel.Event evt)
        {
            var buildingModel = evt.source;

            // model changed
            if (buildingModel.baseAsset.Equals(m_baseAsset) == false ||
                buildingModel.materialAsset.Equals(m_materialAsset) == false)
            {
                m_baseAsset = buildingModel.baseAsset;
                m_materialAsset = buildingModel.materialAsset;

                this.LState().Enter<SpriteControllerStates.InitialState>();
            }
            else if (evt.type == BuildingModel.EventType.PROMOTION_COMPLETE ||
                     evt.type == BuildingModel.EventType.RANKUP)  // ランクアップで発動する傷にも対応
            {
                // rank up
                TakeRandomKey();

                if (building.model.buildingParam.HasActiveObject())
                {
                    m_baseAsset = buildingModel.baseAsset;
                    m_materialAsset = buildingModel.materialAsset;

                    this.LState().Enter<SpriteControllerStates.InitialState>();
                }
            }

            this.UpdateVisibility();
        }

        public void ChangeSprite(AssetLocation baseA, AssetLocation materialA)
        {
            m_baseAsset = baseA;
            m_materialAsset = materialA;

            // Entering InitialState discards the current visuals and starts loading if the
            // building should show.
            this.LState().Enter<SpriteControllerStates.InitialState>();
        }

        private void ToggleSpriteState()
        {
            try
            {
                // Hook state changes only matter for buildings configured to unload.
                if (!building.config.unload)
                {
                    return;
                }
                var state = this.GetCurrentLState() as SpriteControllerStates.Base;
                if (state != null)
                {
                    state.ToggleSpriteState();
                }
            }
            catch (Exception ex)
            {
                // Failures in a state transition are logged here instead of propagating into the
                // hook's event.
                ExceptionDebugger.DetectUnsupportedException(ex);
                logger.Error("error: {0}", ex);
            }
        }

        private bool IsVisibleState()
        {
            var state = this.GetCurrentLState() as SpriteControllerStates.Base;

            // Any state not derived from Base is logged and treated as hidden.
            if (state == null)
            {
                logger.Error("{0}, {1}", this.name, this.GetCurrentState());
                return false;
            }

            return state.isVisible;
        }

        protected void OnEnable()
        {
            // Enabling or disabling changes activeInHierarchy, which feeds into the visibility
            // result.
            if (building.model != null)
            {
                UpdateVisibility();
            }
        }

        protected void OnDisable()
        {
            if (building.model != null)
            {
                UpdateVisibility();
            }
        }

        protected void OnDestroy()
        {
            Discard();
            // Leaving the state machine runs the current state's leave logic before the hook
            // handler is removed.
            this.LState().Leave();

            if (hook != null)
            {
                hook.OnChangeState -= ToggleSpriteState;
            }
        }

        public override bool DispatchMultiple()
        {
            return false;
        }

        /// <summary>
        /// Clearing the cached assets makes the next OnUpdateBuilding see a change and reload. It
        /// then tears down the visuals, detaches handlers, resets the own color container and
        /// returns to EmptyState.
        /// </summary>
        protected override void OnReleaseImpl()
        {
             m_baseAsset = null;
             m_materialAsset = null;

            Discard();

            foreach (var colorProvider in building.colorProviders)
            {
                colorProvider.color.OnChange -= HandleChangeColor;
            }

            if (hook != null)
            {
                hook.OnChangeState -= ToggleSpriteState;
            }

            m_colorContainer.Reset();

            this.LState().Enter<SpriteControllerStates.EmptyState>();
        }

        /// <summary>
        /// Takes the holder out of a NormalState and returns it, or returns null in any other
        /// state. RestoreHolderTemporary puts a holder back and does nothing outside NormalState.
        /// </summary>
        public BuildingSpriteHolder ReleaseHolderTemporary()
        {
            var currentState = this.GetCurrentLState() as SpriteControllerStates.NormalState;
            if (currentState != null)
            {
                var holder = currentState.holder;
                currentState.holder = null;
                return holder;
            }
            // cannot release 
            return null;
        }

        public void RestoreHolderTemporary(BuildingSpriteHolder holder)
        {
            var currentState = this.GetCurrentLState() as SpriteControllerStates.NormalState;
            if (currentState != null)
            {
                currentState.holder = holder;
            }
        }

        public void PlayAnimatorTrigger(string playState)
        {
            if (hasSprite)
            {
                // Only the first Animator found under the sprite receives the trigger.
                var animator = m_sprite.GetComponentInChildren<Animator>();
                if (animator != null)
                {
                    animator.SetTrigger(playState);
                }
            }
        }

        private void AddPlacementSprite()
        {
            if (!m_placementSprite) return;
            m_placementSprite.Enable();
        }

        private void RemovePlacementSprite()
        {
            if (!m_placementSprite) return;
            m_placementSprite.Disable(true);
        }
    }
}
