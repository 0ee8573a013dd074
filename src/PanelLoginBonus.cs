/*
 * Runs the login bonus panel as a timed sequence over a sideways-scrolling scene of present boxes,
 * scenery and a walking character. Setup must hand over the view model before Start runs, because
 * Start reads it to build one box per bonus and lay the scenery along a shared position axis.
 * Start launches AppearTVFrame, which chains into AppearFirst, and together they move m_step from
 * FrameAppear to Idle. Update turns drag velocity into m_basePositionRate, publishes it through
 * LoginBonusObject.basePositionRate and recolors the scene from it. OnClose is accepted only in
 * Idle; it runs RemoveLoginBonus, which ends in Hide.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using President;
using President.Views;
using President.Grid;

[IgnoreWhenNotReady]
[UnselectGrid]
public class PanelLoginBonus : Panel
{
    /// <summary>
    /// Sequence states in the order they occur. Only Idle and Close are ever compared, and those
    /// checks gate scrolling and closing.
    /// </summary>
    enum Step
    {
        FrameAppear = 0,
        Walk = 1,
        Get = 2,
        Idle = 3,
        Close = 4,
    }
    private Step m_step = Step.FrameAppear;

    #region Binder

    private President.ViewModels.LoginBonusViewModel m_viewModel = null;
    private President.Binders.BindingContext m_bindingContext;

    #endregion

    #region Hierarchy object

    [SerializeField]
    protected GameObject presentBox = null;

    [SerializeField]
    protected GameObject imageRoot;

    [SerializeField]
    protected GameObject objectRoot;

    [SerializeField]
    protected GameObject pennyObj = null;
    private LoginBonusPenny m_penny = null;

    [SerializeField]
    protected LoginBonusCloud cloud = null;

    [SerializeField]
    protected LoginBonusObject weed = null;

    [SerializeField]
    protected LoginBonusRoundBoard roundBoardObj = null;
    private LoginBonusRoundBoard m_roundBoard = null;

    private readonly List<LoginBonusPresentBox> m_presentBoxies = new List<LoginBonusPresentBox>();
    private readonly List<LoginBonusCloud> m_clouds = new List<LoginBonusCloud>();

    [SerializeField]
    protected List<LoginBonusObject> treeObjs = new List<LoginBonusObject>();
    private readonly List<LoginBonusObject> m_trees = new List<LoginBonusObject>();

    private readonly List<LoginBonusObject> m_nearWeeds = new List<LoginBonusObject>();
    private readonly List<LoginBonusObject> m_farWeeds = new List<LoginBonusObject>();

    [SerializeField]
    protected List<LoginBonusObject> building = new List<LoginBonusObject>();
    private readonly List<LoginBonusObject> m_buildings = new List<LoginBonusObject>();

    [SerializeField]
    protected GameObject archGround = null;

    [SerializeField]
    protected GameObject archGroundSprite = null;

    [SerializeField]
    protected GameObject skyPlane = null;
    private Vector3 m_skyPlaneDefaultScale = Vector3.one;

    [SerializeField]
    protected GameObject skySprite = null;

    [SerializeField]
    protected GameObject closeButton = null;

    [SerializeField]
    protected GameObject dailyBonusRoot = null;

    [SerializeField]
    protected GameObject dailyBonusRibbon = null;

    [SerializeField]
    protected List<GameObject> dailyBonusCharacters = new List<GameObject>();

    [SerializeField]
    protected ParticleSystem star = null;

    [SerializeField]
    protected LoginBonusObject fireFlower = null;

    #endregion

    #region Args

    /// <summary>
    /// Current scroll position in box units, where 0 is the first present box and
    /// GetPositionRateMax is the last. Update adds velocity to it and clamps it every frame.
    /// </summary>
    private float m_basePositionRate = 0;
    /// <summary>
    /// Captured in Start so that AppearTVFrame can restore m_basePositionRate to this value before
    /// the scene is shown.
    /// </summary>
    private float m_startPositionRate = 0;

    /// <summary>
    /// Scale of the rendering plane, saved before AppearTVFrame squashes it and restored by
    /// RemoveLoginBonus.
    /// </summary>
    private Vector3 m_prevImageDefaultScale = Vector3.one;

    /// <summary>
    /// Velocity in box units per second. OnScrolling sets it from the drag, and Update reduces it
    /// every frame.
    /// </summary>
    private float m_scrollVelocity = 0;
    /// <summary>
    /// The previous drag position, which lets OnScrolling take the delta between successive calls.
    /// </summary>
    private Vector2 m_oldPosition = Vector2.zero;

    #endregion

    #region Setup

    protected void Awake()
    {
        m_bindingContext = GetComponent<President.Binders.BindingContext>();
        // Cached before Start flattens the sky plane, so that AppearTVFrame can scale the plane
        // back to this size.
        m_skyPlaneDefaultScale = skyPlane.transform.localScale;
        // Keeps the button hidden until the Idle callback in AppearFirst scales it up.
        closeButton.transform.localScale = Vector3.zero;
    }

    /// <summary>
    /// Must be called before Start, which dereferences m_viewModel. The binding context receives
    /// the same view model.
    /// </summary>
    public void Setup(President.ViewModels.LoginBonusViewModel vm)
    {
        m_viewModel = vm;
        m_bindingContext.SetViewModel(vm);
    }

    protected override void Start()
    {
        base.Start();

        // LoginBonusModel.i is truncated to int, so a value of 3.7 places the scene at 3. The
        // value is published to the static field before any scenery is created.
        m_startPositionRate = m_basePositionRate = (int)m_viewModel.LoginBonusModel.i;

        LoginBonusObject.basePositionRate = m_basePositionRate;

        int i = 0;
        // Creates one box per bonus entry, and the loop variable _ is the bonus passed to that
        // box. The first Setup argument is true for indexes below the truncated i, so with i = 2
        // boxes 0 and 1 get true. The second argument is the one-based number.
        foreach (President.Models.LoginBonusModel.Bonus _ in m_viewModel.LoginBonusModel.bonusList)
        {
            LoginBonusPresentBox e = ((GameObject)Instantiate(presentBox)).GetComponent<LoginBonusPresentBox>();
            e.name = "Present" + i.ToString("00");
            e.transform.parent = objectRoot.transform;
            e.Setup(i < (int)m_viewModel.LoginBonusModel.i, i + 1, _, i);
            e.depth = -10f;
            m_presentBoxies.Add(e);
            ++i;
        }

        // The character starts one unit behind the base position and its endMoveRate is the base,
        // so its walk covers one unit. Calling OnUpdateMoveRate with 0 here matches the 0 that the
        // walk tween in AppearFirst starts from.
        m_penny = ((GameObject)Instantiate(pennyObj)).GetComponent<LoginBonusPenny>();
        m_penny.transform.parent = objectRoot.transform;
        m_penny.Setup(m_basePositionRate - 1.0f, -95f, Vector3.one);
        m_penny.depth = -25f;
        m_penny.isFirst = (int)m_viewModel.LoginBonusModel.i == 0;
        m_penny.endMoveRate = m_basePositionRate;
        m_penny.OnUpdateMoveRate(0);

        // Places twenty clouds at random positions running from 5 units before the first box to 5
        // units after the last, each with a random height and scale.
        for (int j = 0; j < 20; ++j)
        {
            LoginBonusCloud cloudObj = ((GameObject)Instantiate(cloud.gameObject)).GetComponent<LoginBonusCloud>();
            cloudObj.transform.parent = objectRoot.transform;
            float scale = UnityEngine.Random.Range(0.2f, 0.75f);
            cloudObj.Setup(UnityEngine.Random.Range(-5f, m_presentBoxies.Count + 5f), UnityEngine.Random.Range(45f, 200f), new Vector3(scale, scale, 1f));
            cloudObj.depth = 5f;
            m_clouds.Add(cloudObj);
        }

        // Buildings cycle through the prefabs using j % building.Count and sit halfway between
        // whole positions. With 7 boxes, 10 buildings go at -1.5, -0.5 up to 8.5. The Count check
        // prevents a modulo by zero.
        if (building.Count > 0)
        {
            int length = m_presentBoxies.Count;

            for (int j = 0; j < length + 3; ++j)
            {
                LoginBonusObject buildingObj = ((GameObject)Instantiate(building[j % building.Count].gameObject)).GetComponent<LoginBonusObject>();
                buildingObj.transform.parent = objectRoot.transform;
                buildingObj.Setup(j - 1.5f, -67, Vector3.one);
                buildingObj.depth = 2f;
                m_buildings.Add(buildingObj);
            }
        }

        // Trees cycle through their prefabs the same way, with Count + 2 of them at whole
        // positions starting from -1. With 7 boxes that gives 9 trees, at -1 through 7.
        if (treeObjs.Count > 0)
        {
            int length = m_presentBoxies.Count;

            for (int j = 0; j < length + 2; ++j)
            {
                LoginBonusObject treeObj = ((GameObject)Instantiate(treeObjs[j % treeObjs.Count].gameObject)).GetComponent<LoginBonusObject>();
                treeObj.transform.parent = objectRoot.transform;
                treeObj.Setup(j - 1f, -66, Vector3.one);
                m_trees.Add(treeObj);
            }
        }

        // Far weeds are twenty copies at random positions and heights, spread over the same span
        // as the clouds.
        for (int j = 0; j < 20; ++j)
        {
            LoginBonusObject weedObj = ((GameObject)Instantiate(weed.gameObject)).GetComponent<LoginBonusObject>();
            weedObj.transform.parent = objectRoot.transform;
            float scale = UnityEngine.Random.Range(0.3f, 0.5f);
            weedObj.Setup(UnityEngine.Random.Range(-5f, m_presentBoxies.Count + 5f), UnityEngine.Random.Range(-70f, -67f), new Vector3(scale, scale, 1f));
            weedObj.depth = -5f;
            m_farWeeds.Add(weedObj);
        }

        // Near weeds are placed every two units starting at -2. With 7 boxes j runs 0, 2 up to 10,
        // which gives six weeds at -2, 0 up to 8.
        for (int j = 0; j < m_presentBoxies.Count + 4; j += 2)
        {
            LoginBonusObject weedObj = ((GameObject)Instantiate(weed.gameObject)).GetComponent<LoginBonusObject>();
            weedObj.transform.parent = objectRoot.transform;
            weedObj.Setup(-2 + j, -185f, new Vector3(1.0f, 1.0f, 1f));
            weedObj.depth = -80f;
            m_nearWeeds.Add(weedObj);
        }

        m_roundBoard = ((GameObject)Instantiate(roundBoardObj.gameObject)).GetComponent<LoginBonusRoundBoard>();
        m_roundBoard.transform.parent = objectRoot.transform;
        // The round board sits half a unit before the base position and receives the truncated
        // round value.
        m_roundBoard.Setup((int)m_viewModel.LoginBonusModel.round, m_basePositionRate - 0.5f, -82.5f, new Vector3(0.75f, 0.75f, 1f));
        m_roundBoard.depth = -10f;

        // The scenery root and the ground start 250 units down, and the sky plane starts with zero
        // height. AppearFirst and AppearTVFrame tween them back to their resting state.
        objectRoot.transform.localPosition = new Vector3(0, -250f, -50f);
        archGround.transform.localPosition = new Vector3(0, -250f, -50f);
        skyPlane.transform.localScale = new Vector3(m_skyPlaneDefaultScale.x, 0, m_skyPlaneDefaultScale.z);

        // The fireworks object sits at the last box, and UpdateColor fades it in as the scroll
        // nears that box.
        fireFlower.positionRate = GetPositionRateMax();

        StartCoroutine(AppearTVFrame());
    }

    /// <summary>
    /// The highest allowed scroll position, which is the index of the last box.
    /// </summary>
    private float GetPositionRateMax()
    {
        return m_presentBoxies.Count - 1;
    }

    /// <summary>
    /// Order matters in this coroutine. The rendering plane's scale is saved first, then the plane
    /// is squashed, and it is deactivated only after its 0.25 s tween. The 1 s monitor frame tween
    /// runs alongside the steps that follow.
    /// </summary>
    private IEnumerator AppearTVFrame()
    {
        // TV Frame を徐々に展開する
        GridCamera.Instance.ScreenEffect.SetDepthFront();
        GridCamera.Instance.ScreenEffect.MonitorFramePlane.SetActive(true);

        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 0f,
            "to", 1f,
            "time", 1f,
            "easetype", iTween.EaseType.easeInOutQuad,
            "onupdate", "OnUpdateTVFrameAppear"));

        m_prevImageDefaultScale = GridCamera.Instance.ScreenEffect.RenderingPlane.transform.localScale;

        iTween.ScaleTo(GridCamera.Instance.ScreenEffect.RenderingPlane.gameObject, iTween.Hash(
            "scale", new Vector3(10, 0f, 1f),
            "time", 0.25f,
            "easetype", iTween.EaseType.easeInOutQuad));

        yield return new WaitForSeconds(0.25f);

        GridCamera.Instance.ScreenEffect.RenderingPlane.SetActive(false);

        // Puts the position back to the start value, undoing any per-frame clamp that Update
        // applied, before the scene is revealed.
        m_basePositionRate = m_startPositionRate;

        iTween.ScaleTo(skyPlane, iTween.Hash(
            "scale", m_skyPlaneDefaultScale,
            "time", 0.25f,
            "easetype", iTween.EaseType.easeInOutQuad));

        yield return new WaitForSeconds(0.25f);

        dailyBonusRoot.SetActive(true);

        // The ribbon grows from zero width to 1.1 over 0.5 s. The characters wait that same 0.5
        // before they pop in.
        dailyBonusRibbon.transform.localScale = new Vector3(0f, 1f, 1f);
        iTween.ScaleTo(dailyBonusRibbon, iTween.Hash(
            "scale", new Vector3(1.1f, 1f, 1f),
            "time", 0.5f,
            "easetype", iTween.EaseType.easeInOutQuad));

        foreach (GameObject character in dailyBonusCharacters)
        {
            character.transform.localScale = new Vector3(0f, 0f, 1f);
            // Each character gets its own tween and passes itself as the oncomplete parameter, so
            // OnCompleteAppearCharacter knows which character to pulse.
            iTween.ScaleTo(character, iTween.Hash(
                        "scale", Vector3.one,
                        "time", 0.25f,
                        "delay", 0.5f,
                        "easetype", iTween.EaseType.easeInOutQuad,
                        "oncomplete", "OnCompleteAppearCharacter",
                        "oncompletetarget", gameObject,
                        "oncompleteparams", character));
        }

        // AppearFirst is started without a yield, so this coroutine ends here while the characters
        // are still scaling.
        StartCoroutine(AppearFirst());
    }

    /// <summary>
    /// iTween ValueTo callback whose value runs from 0 to 1. The frame shrinks from 1.5 times the
    /// plane scale down to 1, and its tint alpha rises from 0 to 0.5. At a value of 0.5 the scale
    /// is 1.25 and the alpha is 0.25.
    /// </summary>
    protected void OnUpdateTVFrameAppear(float value)
    {
        GameObject tvPlane = GridCamera.Instance.ScreenEffect.MonitorFramePlane;

        Vector2 defaultScale = GridCamera.Instance.ScreenEffect.GetPlaneScale();
        tvPlane.transform.localScale = new Vector3(
            Mathf.Lerp(defaultScale.x * 1.5f, defaultScale.x, value),
            Mathf.Lerp(defaultScale.y * 1.5f, defaultScale.y, value),
            1f
        );

        tvPlane.renderer.material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, 0.5f * value));
    }

    /// <summary>
    /// The ping-pong loop keeps each character pulsing between scale 1 and 1.2, and no code here
    /// stops it.
    /// </summary>
    protected void OnCompleteAppearCharacter(GameObject c)
    {
        iTween.ScaleTo(c, iTween.Hash(
            "scale", Vector3.one * 1.2f,
            "time", 0.5f,
            "easetype", iTween.EaseType.easeOutQuad,
            "looptype", iTween.LoopType.pingPong));
    }

    /// <summary>
    /// Raises the scene over 0.3 s, then fades in each scenery group with a 0.3 s ValueTo that
    /// sends OnUpdateAppear to each object. After that it walks the character and opens the current
    /// present.
    /// </summary>
    private IEnumerator AppearFirst()
    {
        iTween.MoveTo(objectRoot.gameObject, iTween.Hash(
            "y", 0,
            "islocal", true,
            "time", 0.3f,
            "easetype", iTween.EaseType.easeOutBack
        ));

        iTween.MoveTo(archGround.gameObject, iTween.Hash(
            "y", 0,
            "islocal", true,
            "time", 0.3f,
            "easetype", iTween.EaseType.easeOutBack
        ));

        yield return new WaitForSeconds(0.3f);

        foreach (LoginBonusObject nw in m_nearWeeds)
        {
            iTween.ValueTo(nw.gameObject, iTween.Hash(
                "from", 0f,
                "to", 1f,
                "time", 0.3f,
                "easetype", iTween.EaseType.easeOutQuad,
                "onupdate", "OnUpdateAppear"));
        }

        iTween.ValueTo(m_roundBoard.gameObject, iTween.Hash(
                "from", 0f,
                "to", 1f,
                "time", 0.3f,
                "easetype", iTween.EaseType.easeOutQuad,
                "onupdate", "OnUpdateAppear"));

        foreach (LoginBonusObject fw in m_farWeeds)
        {
            iTween.ValueTo(fw.gameObject, iTween.Hash(
                "from", 0f,
                "to", 1f,
                "time", 0.3f,
                "easetype", iTween.EaseType.easeOutQuad,
                "onupdate", "OnUpdateAppear"));
        }

        foreach (LoginBonusObject tr in m_trees)
        {
            iTween.ValueTo(tr.gameObject, iTween.Hash(
                "from", 0f,
                "to", 1f,
                "time", 0.3f,
                "easetype", iTween.EaseType.easeOutQuad,
                "onupdate", "OnUpdateAppear"));
        }

        foreach (LoginBonusObject bd in m_buildings)
        {
            iTween.ValueTo(bd.gameObject, iTween.Hash(
                "from", 0f,
                "to", 1f,
                "time", 0.3f,
                "easetype", iTween.EaseType.easeOutQuad,
                "onupdate", "OnUpdateAppear"));
        }

        foreach (LoginBonusCloud cl in m_clouds)
        {
            iTween.ValueTo(cl.gameObject, iTween.Hash(
                "from", 0f,
                "to", 1f,
                "time", 0.3f,
                "easetype", iTween.EaseType.easeOutQuad,
                "onupdate", "OnUpdateAppear"));
        }

        SoundManager.Instance.PlaySE("001_tap_ok");

        yield return new WaitForSeconds(0.1f);

        // While the step is Walk, OnScrolling and OnClose still refuse input. The walk tween sends
        // OnUpdateMoveRate to the character with values from 0 to 1 over 1 s, yet the present
        // opens after only 0.5 s.
        m_step = Step.Walk;
        m_penny.Walk(m_basePositionRate);
        iTween.ValueTo(m_penny.gameObject, iTween.Hash(
            "from", 0f,
            "to", 1f,
            "time", 1f,
            "onupdate", "OnUpdateMoveRate",
            "oncompletetarget", gameObject));

        yield return new WaitForSeconds(0.5f);

        // プレゼントを空ける
        m_step = Step.Get;
        // Opens the box at the truncated i. The first callback makes the character jump, and the
        // second ends the sequence. m_step reaches Idle only in that second callback, so both
        // scrolling and closing depend on it running.
        m_presentBoxies[(int)m_viewModel.LoginBonusModel.i].PlayOpen(
            () =>
            {
                // ジャンプ
                m_penny.Jump();
                SoundManager.Instance.PlaySE("054_e_build_comp");
            },
            () =>
            {
                // 終了
                m_step = Step.Idle;
                m_penny.EndIdle();

                iTween.ScaleTo(closeButton, iTween.Hash(
                    "scale", Vector3.one,
                    "time", 0.5f,
                    "easetype", iTween.EaseType.easeOutBack));

                dailyBonusRoot.transform.parent = this.transform;
            });
    }

    protected void OnUpdateFirstRotate(float value)
    {
        m_basePositionRate = value;
    }

    #endregion

    /// <summary>
    /// Each frame adds velocity to the position, reduces the velocity, clamps the position to 0
    /// through GetPositionRateMax and publishes it. The ground rotation and the colors are then
    /// derived from the result.
    /// </summary>
    protected override void Update()
    {
        base.Update();

        // 位置計算
        m_basePositionRate += m_scrollVelocity * Time.deltaTime;
        if (Mathf.Abs(m_scrollVelocity) > 0f)
        {
            // The decay is applied per frame rather than per second, so a velocity of 2 becomes
            // 1.7 and then 1.445.
            m_scrollVelocity *= 0.85f;
        }
        if (m_basePositionRate < 0f)
        {
            m_basePositionRate = 0f;
        }
        if (m_basePositionRate > GetPositionRateMax())
        {
            m_basePositionRate = GetPositionRateMax();
        }

        LoginBonusObject.basePositionRate = m_basePositionRate;

        // The ground shader takes radians, so the rotation is devidedDegree degrees per box unit
        // converted with π/180.
        archGroundSprite.renderer.material.SetFloat("_Rotation", LoginBonusObject.devidedDegree * m_basePositionRate * Mathf.PI / 180f);

        // This normalizes the position to 0–1. With 7 boxes the maximum is 6, so a base of 3 gives
        // 0.5.
        UpdateColor(m_basePositionRate / (GetPositionRateMax()));

        // The fireworks sound keeps playing while the position is more than two units below
        // nothing but past max - 2, for example above 4 with 7 boxes. Otherwise it is stopped,
        // with 0.1 passed to StopSE.
        if (m_basePositionRate > GetPositionRateMax() - 2)
        {
            if (!SoundManager.Instance.CheckPlay("014_e_hanabi"))
            {
                SoundManager.Instance.PlaySE("014_e_hanabi");
            }
        }
        else
        {
            if (SoundManager.Instance.CheckPlay("014_e_hanabi"))
            {
                SoundManager.Instance.StopSE("014_e_hanabi", 0.1f);
            }
        }
    }

    /// <summary>
    /// Uses three palettes with six slots each, in this order: ground center, ground edge, sky
    /// center, sky edge, cloud tint and tree tint.
    /// </summary>
    private void UpdateColor(float timeRate)
    {
        Color[] morningColors = new[]
        {
            Color.white,
            new Color(1f / 255f * 62f, 1f / 255f * 62f, 1f / 255f * 62f, 1f),
            new Color(1f / 255f * 166f, 1f / 255f * 247f, 1f, 1f),
            new Color(1f / 255f * 0f, 1f / 255f * 206f, 1f, 1f),
            Color.white,
            Color.white
        };

        Color[] eveningColors = new[]
        {
            new Color(1f / 255f * 238f, 1f / 255f * 64f, 0f / 255f, 1f),
            new Color(1f / 255f * 79f, 1f / 255f * 63f, 1f / 255f * 13f, 1f),
            new Color(1f / 255f * 240f, 1f / 255f * 204f, 1f / 255f * 0f, 1f),
            new Color(1f / 255f * 234f, 1f / 255f * 150f, 1f / 255f * 0f, 1f),
            Color.white,
            Color.white
        };

        Color[] nightColors = new[]
        {
            new Color(1f / 255f * 0f, 1f / 255f * 118f, 1f, 1f),
            new Color(1f / 255f * 26f, 1f / 255f * 28f, 1f / 255f * 68f, 1f),
            new Color(1f / 255f * 0f, 1f / 255f * 88f, 1f / 255f * 228f, 1f),
            new Color(1f / 255f * 0f, 1f / 255f * 28f, 1f / 255f * 168f, 1f),
            new Color(1f / 255f * 169f, 1f / 255f * 200f, 1f, 1f),
            new Color(1f / 255f * 98f, 1f / 255f * 138f, 1f, 1f)
        };

        // Below 0.5 the morning palette is applied unchanged, and the stars and fireworks stay
        // fully transparent.
        if (timeRate < 0.5f)
        {
            archGroundSprite.renderer.material.SetColor("_CenterColor", morningColors[0]);
            archGroundSprite.renderer.material.SetColor("_EdgeColor", morningColors[1]);

            skySprite.renderer.material.SetColor("_CenterColor", morningColors[2]);
            skySprite.renderer.material.SetColor("_EdgeColor", morningColors[3]);

            m_clouds.ForEach((c) => { c.Sprite.color = morningColors[4]; });
            m_trees.ForEach((c) => { c.Sprite.color = morningColors[5]; });

            SetAlphaStarFire(0f);
        }
        else if (timeRate < 0.75f)
        {
            // Blends from morning to evening over 0.5–0.7 and then holds evening until 0.75. At
            // 0.6 the blend is 0.5, and at 0.72 Clamp01 holds it at 1. Clouds and trees keep the
            // morning tint in this range.
            timeRate = Mathf.Clamp01((timeRate - 0.5f) / 0.2f);

            archGroundSprite.renderer.material.SetColor("_CenterColor", Color.Lerp(morningColors[0], eveningColors[0], timeRate));
            archGroundSprite.renderer.material.SetColor("_EdgeColor", Color.Lerp(morningColors[1], eveningColors[1], timeRate));

            skySprite.renderer.material.SetColor("_CenterColor", Color.Lerp(morningColors[2], eveningColors[2], timeRate));
            skySprite.renderer.material.SetColor("_EdgeColor", Color.Lerp(morningColors[3], eveningColors[3], timeRate));

            m_clouds.ForEach((c) => { c.Sprite.color = morningColors[4]; });
            m_trees.ForEach((c) => { c.Sprite.color = morningColors[5]; });

            SetAlphaStarFire(0f);
        }
        else
        {
            // Blends from evening to night over 0.75–1. With 7 boxes and a base of 5, timeRate is
            // 0.833, which gives a blend of 0.333. The same blend sets the opacity of the stars
            // and fireworks.
            timeRate = Mathf.Clamp01((timeRate - 0.75f) / 0.25f);

            archGroundSprite.renderer.material.SetColor("_CenterColor", Color.Lerp(eveningColors[0], nightColors[0], timeRate));
            archGroundSprite.renderer.material.SetColor("_EdgeColor", Color.Lerp(eveningColors[1], nightColors[1], timeRate));

            skySprite.renderer.material.SetColor("_CenterColor", Color.Lerp(eveningColors[2], nightColors[2], timeRate));
            skySprite.renderer.material.SetColor("_EdgeColor", Color.Lerp(eveningColors[3], nightColors[3], timeRate));

            m_clouds.ForEach((c) => { c.Sprite.color = Color.Lerp(eveningColors[4], nightColors[4], timeRate); });
            m_trees.ForEach((c) => { c.Sprite.color = Color.Lerp(eveningColors[5], nightColors[5], timeRate); });

            SetAlphaStarFire(timeRate);
        }
    }

    /// <summary>
    /// Maps a from 0–1 to a tint alpha of 0–0.5. This applies to the star particles and to every
    /// material of every renderer under the fireworks object.
    /// </summary>
    private void SetAlphaStarFire(float a)
    {
        star.renderer.material.SetColor("_TintColor", Color.Lerp(new Color(1f, 1f, 1f, 0f), new Color(1f, 1f, 1f, 0.5f), a));

        foreach (Renderer renderer in fireFlower.GetComponentsInChildren<Renderer>())
        {
            foreach (Material mat in renderer.materials)
            {
                mat.SetColor("_TintColor", new Color(1f, 1f, 1f, a * 0.5f));
            }
        }
    }

    /// <summary>
    /// Returns an empty string when any link from the view model down to the reward is null.
    /// Otherwise it returns the reward's own name.
    /// </summary>
    private string GetRewardName()
    {
        if (m_viewModel == null) return string.Empty;
        if (m_viewModel.LoginBonusModel == null) return string.Empty;
        if (m_viewModel.LoginBonusModel.bonus == null) return string.Empty;
        if (m_viewModel.LoginBonusModel.bonus.reward == null) return string.Empty;
        return m_viewModel.LoginBonusModel.bonus.reward.GetRewardName();
    }

    /// <summary>
    /// Ignored until Idle. Dragging left raises the position: a move from x 100 to x 60 gives a
    /// delta of 40 and a velocity of 2 box units per second. Update then applies that velocity and
    /// reduces it.
    /// </summary>
    public void OnScrolling(Vector2 beginPosition, Vector2 position)
    {
        if (m_step != Step.Idle) return;

        Vector2 v = m_oldPosition - position;
        m_scrollVelocity = v.x * 0.05f;
        m_oldPosition = position;
    }

    /// <summary>
    /// Resets the reference point, so the first OnScrolling delta is measured from where the drag
    /// began.
    /// </summary>
    public void OnScrollStart(Vector2 beginPosition)
    {
        m_oldPosition = beginPosition;
    }

    /// <summary>
    /// Setting Close at once and disabling the button collider stop a second tap from calling
    /// AddRewardToPresent again. The reward is sent from the current box's effect root.
    /// </summary>
    protected void OnClose()
    {
        if (m_step != Step.Idle) return;
        m_step = Step.Close;
        closeButton.collider.enabled = false;

        ExpStarController.Instance.AddRewardToPresent(
            m_presentBoxies[(int)m_viewModel.LoginBonusModel.i].effectRoot.transform,
            m_viewModel.LoginBonusModel.bonus.reward
            );

        StartCoroutine(RemoveLoginBonus());
    }

    /// <summary>
    /// Reverses the opening sequence. It hides the stars and fireworks, shrinks the banner, button
    /// and scene, and restores the rendering plane to the scale saved in AppearTVFrame. It then
    /// resets the screen depth, removes the frame and calls Hide, with each wait keeping a step
    /// after the one it follows.
    /// </summary>
    private IEnumerator RemoveLoginBonus()
    {
        star.gameObject.SetActive(false);
        fireFlower.gameObject.SetActive(false);

        iTween.ScaleTo(dailyBonusRoot, iTween.Hash(
            "scale", Vector3.zero,
            "time", 0.5f,
            "easetype", iTween.EaseType.easeInBack));

        iTween.ScaleTo(closeButton, iTween.Hash(
            "scale", Vector3.zero,
            "time", 0.25f,
            "easetype", iTween.EaseType.easeInBack));

        iTween.ScaleTo(imageRoot, iTween.Hash(
            "scale", new Vector3(1f, 0f, 1f),
            "time", 0.25f,
            "easetype", iTween.EaseType.easeOutQuad));

        yield return new WaitForSeconds(0.25f);

        GridCamera.Instance.ScreenEffect.RenderingPlane.SetActive(true);
        GridCamera.Instance.ScreenEffect.RenderingPlane.transform.localScale = new Vector3(10, 0f, 1f);

        iTween.ScaleTo(GridCamera.Instance.ScreenEffect.RenderingPlane, iTween.Hash(
            "scale", m_prevImageDefaultScale,
            "time", 0.25f,
            "easetype", iTween.EaseType.easeInQuad));

        yield return new WaitForSeconds(0.25f);

        GridCamera.Instance.ScreenEffect.SetDepthDefault();

        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 0f,
            "to", 1f,
            "time", 0.2f,
            "easetype", iTween.EaseType.easeInOutQuad,
            "onupdate", "OnUpdateTVFrameRemove"));

        yield return new WaitForSeconds(0.2f);

        Hide();
    }

    /// <summary>
    /// Mirror of OnUpdateTVFrameAppear. As value runs from 0 to 1, the frame grows from 1 to 1.5
    /// times the plane scale and its tint alpha fades from 0.5 to 0.
    /// </summary>
    protected void OnUpdateTVFrameRemove(float value)
    {
        GameObject tvPlane = GridCamera.Instance.ScreenEffect.MonitorFramePlane;

        Vector2 defaultScale = GridCamera.Instance.ScreenEffect.GetPlaneScale();
        tvPlane.transform.localScale = new Vector3(
            Mathf.Lerp(defaultScale.x, defaultScale.x * 1.5f, value),
            Mathf.Lerp(defaultScale.y, defaultScale.y * 1.5f, value),
            1f
        );

        tvPlane.renderer.material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, 0.5f * (1f - value)));
    }
}
