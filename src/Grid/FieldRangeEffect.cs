/*
 * Coloured area effect on the grid. It owns a FieldRange parented under itself, an outline object
 * that shares the range's mesh, a pooled particle prefab for GOOD or BAD, and an edge drawer when
 * one is present. Setup builds or rebuilds all of these for a rectangle. UpdateRect resizes them
 * and lists the cells that emit particles, and Update emits toward those cells every two seconds.
 * ColorTo tweens the area from white to a target colour, then runs a callback and destroys the
 * object.
 */
#pragma warning disable 0219
#pragma warning disable 0414

using UnityEngine;
using System.Collections.Generic;
using President.Models;
using System.Linq;

namespace President.Grid {
/// <summary>
/// 範囲指定エフェクト
/// </summary>
public class FieldRangeEffect : Element
{
	public enum Type {
		GOOD,
		BAD,
		NEUTRAL,
	}
	
	[SerializeField]
	protected Shader areaShader;
	
	/// <summary>
    /// エリア上に歩く火サマのエフェクト
    /// Prefab参照してKunを配置してください
    /// </summary>
    [SerializeField]
    protected GameObject fieldUpEffect;
    [SerializeField]
    protected GameObject fieldDownEffect;

    FieldRange m_range;
    GameObject m_effect;
    /// <summary>
    /// 雄(軽め)と雌(重め)のエフレクト
    /// 設置されたエリアによって設定されます
    /// </summary>
    public Type EffectType;
	
	private Vector2 m_pos;
	private System.Action m_onComplete;
	private AreaDrawer<AreaEdgeEffect> m_edgeDrawer;
	
	public Color MainColor
	{
		get {
			return m_mainColor;
		}
	}
	
	/// @note
	/// Elementクラス内に持たせております
    public override GridLayer layer
    {
        get { return GridLayer.GROUND_EFFECT_2; }
    }

    public override Vector2 pos
    {
        get { return m_pos; }
    }
    
    public override float zOffset
    {
        get { return 0.2f; }
    }
        
    public void Setup(RectArea rect, Color col, Type type)
    {
        var shape = new Vector2(rect.width, rect.height);
        // A range made by an earlier Setup is reused and re-initialised instead of created again.
        if(m_range == null) {
            m_range = GridFacade.Instance.CreateFieldRange(Vector2.zero, shape);
        } else {
            m_range.InitializeWithoutBuilding(Vector2.zero, shape);
        }
        // NEUTRAL falls through to the good material.
        m_range.Range.SetMaterial(type == Type.BAD ? GridFacade.Instance.effects.AreaEffectBadMaterial : GridFacade.Instance.effects.AreaEffectGoodMaterial);
        // The previous particle object goes back to PrefabCache before a new one is taken.
        if (m_effect != null)
        {
            PrefabCache.Instance.Release(m_effect);
        }
        // NEUTRAL gets no particle object, which makes Update return at once.
        m_effect = type == Type.GOOD ? (GameObject)Singleton<PrefabCache>.Instance.Acquire(fieldUpEffect) :
            (type == Type.BAD ? (GameObject)Singleton<PrefabCache>.Instance.Acquire(fieldDownEffect) : null);
        if (m_effect != null) {
            m_effect.transform.parent = this.transform;
        }
        m_mainColor = col;
        m_range.Range.renderer.material.color = col;

		// The outline is destroyed and rebuilt on each Setup. It shares the range's mesh so its
		// outline matches the area, and it takes the plane size in cells.
		if (rectLine != null)
		{
			Destroy(rectLine);
            rectLine = null;
		}
		rectLine = Instantiate(SingletonBehaviour<GridFacade>.Instance.effects.FieldRegionLine) as GameObject;
        rectLine.GetComponent<MeshFilter>().sharedMesh = m_range.Range.GetComponent<MeshFilter>().sharedMesh;
		rectLine.transform.parent = m_range.Range.transform;
        rectLine.transform.localPosition = Vector3.zero;
        rectLine.transform.localRotation = Quaternion.identity;
        rectLine.transform.localScale = Vector3.one;
		rectLine.renderer.material.color = m_range.Range.renderer.material.color;
		rectLine.renderer.material.SetVector("_PlaneSize", new Vector4(shape.x, shape.y, 0, 0));
		
        transform.parent = SingletonBehaviour<GridFacade>.Instance.effects.Root.transform;
        m_pos = rect.pos;
        Reposition();
        
        // The range is reset to its local origin under this object, so this object's position
        // carries rect.pos.
        m_range.transform.parent = transform;
        m_range.transform.localPosition = Vector3.zero;
        if(m_edgeDrawer != null) {
        	m_edgeDrawer.SetAreas(rect.Split());
        	m_edgeDrawer.SetColor(col);
        	m_edgeDrawer.SetReverse(type == Type.BAD);
        }
    }

	/// <summary>
	/// The edge drawer is switched on and off together with this object.
	/// </summary>
	protected void OnEnable()
	{
		if(m_edgeDrawer != null) {
			m_edgeDrawer.SetActive(true);
		}
	}

	protected void OnDisable()
	{
		if(m_edgeDrawer != null) {
			m_edgeDrawer.SetActive(false);
		}
	}

	public GameObject rectLine = null;
	private List<Vector2> m_areas = new List<Vector2>();

    float m_lastEmitTime = 0.0f;
    public float m_elapsed = 0.0f;
    float emitInterval = 2.0f;

	private Color m_mainColor = Color.white;
	private Color m_endColor = Color.white;
	protected void Update()
	{
		if(m_effect == null)
		{
			return;
		}
        // m_lastEmitTime starts at 0, so the first burst comes once Time.time passes 2 seconds.
        // m_areas is only filled by UpdateRect, so Setup alone emits nothing.
        if ((Time.time - m_lastEmitTime) > emitInterval )
        {
            m_lastEmitTime = Time.time;                      
            var effect = m_effect.GetComponentInChildren<ParticleSystem>();
            foreach (var area in m_areas)
            {
                Vector3 dir = GridFacade.GridToWorld(area) - this.transform.position;
                // The offset from this object to each cell's world point is passed as the particle
                // position, with zero velocity, size 25, and a 2-second lifetime matching the
                // interval.
                effect.Emit(dir, Vector3.zero, 25.0f, (2.0f), Color.white);
            }
            
        }
	}
	
	/// <summary>
	/// 色変更アニメーション
	/// </summary>
	public void ColorTo(float time, Color end, System.Action comp)
	{
		// iTween drives OnUpdateColor with a value from 0 to 1 over time, and OnCompleteColor runs
		// when it ends; both are found by their names.
		m_endColor = end;
		m_onComplete = comp;
        iTween.ValueTo(this.gameObject, iTween.Hash(
            "from", 0.0f,
            "to", 1.0f,
            "time", time,
            "onupdate", "OnUpdateColor",
            "oncomplete", "OnCompleteColor"
        ));
	}

	public void UpdateRect(RectArea rect, RectArea noEffectRect)
    {
		// m_range must already exist, so Setup has to run before this.
		m_range.InitializeWithoutBuilding(Vector2.zero, new Vector2(rect.width, rect.height));
		m_range.transform.parent = this.transform;
        m_range.transform.localPosition = Vector3.zero;
		m_pos = rect.pos;
		if (rectLine != null)
		{
			rectLine.renderer.material.SetVector("_PlaneSize", new Vector4(rect.width, rect.height, 0, 0));
		}
        Reposition();
        if(m_edgeDrawer != null) {
        	m_edgeDrawer.SetAreas(rect.Split());
        	m_edgeDrawer.SetColor(m_mainColor);
        }
		// Cells in both rectangles are left out: for rect cells (0,0) and (1,0) with (1,0) in
		// noEffectRect, only (0,0) emits.
		m_areas = (from x in rect where noEffectRect.All(n => n != x) select x).ToList();
	}
	
	protected void OnUpdateColor(float value)
	{
		// The blend always starts from white, not from the colour given to Setup.
		m_range.color = Color.Lerp(Color.white, m_endColor, value);		
	}
	
	protected void OnCompleteColor()
	{
		if(m_onComplete != null)
		{
			// The callback runs before the object is destroyed.
			m_onComplete();
		}
		Destroy(gameObject);
	}
	
	protected void OnDestroy()
	{
		if(m_edgeDrawer != null) {
			m_edgeDrawer.Dispose();
		}
        if (m_range != null)
        {
            Destroy(m_range.gameObject);
            m_range = null;
        }
        if (m_effect != null)
        {
            m_effect.transform.parent = this.transform;
        }
    }

    public void SetBadEffect(bool isBad)
    {
        if(m_edgeDrawer != null)
        {
            m_edgeDrawer.SetReverse(isBad);
        }
    }    
}

} // President.Grid
