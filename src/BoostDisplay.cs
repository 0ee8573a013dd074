/*
 * Shows a boost as an icon, time label and two-layer bar: Setup sets values, fits the icon and
 * pulses the label, then Update grows the front bar from the old fill to the new and destroys the
 * object after m_destroy seconds.
 */
using System;
using President;
using President.Models;
using UnityEngine;

/// <summary>
/// ブースト演出用オブジェクト
/// </summary>
public class BoostDisplay : MonoBehaviour
{
    [SerializeField]
    float m_duration = 2.0f;
    [SerializeField]
    float m_delay = 2.0f;
    [SerializeField]
    public tk2dSprite m_iconSprite;
    [SerializeField]
    public Transform m_barBack;
    [SerializeField]
    public Transform m_barFront;
    [SerializeField]
    public tk2dTextMesh m_text;
    [SerializeField]
    float m_destroy = 5.0f;
    [SerializeField]
    Vector2 m_size = new Vector2(100, 100);

    float m_from;
    float m_to;
    TimeSpan m_boost;
    float m_current;


    /// <summary>
    /// ブーストの数値を更新して演出開始
    /// </summary>
    public void Setup(float from, float to, TimeSpan boost, SpriteRepresentation sprite)
    {
        // Each Setup adds another handler; it fits the sprite inside m_size keeping aspect, e.g.
        // bounds 200x50 in 100x100 give scale 0.5.
        m_iconSprite.SpriteChanged += (s) =>
        {
            var spriteDef = s.GetCurrentSpriteDef();
            var bounds = spriteDef.boundsData[1];
            var offset = spriteDef.boundsData[0];

            var scale = Mathf.Min(m_size.x / bounds.x, m_size.y / bounds.y);

            s.scale = new Vector3(scale, scale, 1);
            var localPos = -offset * scale;
            s.transform.localPosition = localPos;
        };

        m_iconSprite.SetSprite(sprite);
        m_from = from;
        m_to = to;
        m_boost = boost;
        // boost 量が微小だと・・
        if (m_to - m_from < 0.1f)
        {
            // Widen a gap under 0.1 by lowering from: 0.5 to 0.55 becomes 0.45.
            m_from = Mathf.Clamp01(m_to - 0.1f);
        }
        if (m_to - m_from < 0.1f)
        {
            // Needed when lowering clamps at 0: 0.02 to 0.05 gives 0, then to becomes 0.1.
            m_to = Mathf.Clamp01(m_from + 0.1f);
        }
        m_text.text = LanguageHelper.FormatTimeSpan(boost, 3);
        m_barBack.ScaleX(m_to);
        m_barFront.ScaleX(m_from);
        iTween.ScaleTo(m_text.gameObject, iTween.Hash("y", 1.6f, "delay", 1, "time", 0.2f, "easetype", iTween.EaseType.linear));
        iTween.ScaleTo(m_text.gameObject, iTween.Hash("y", 1.0f, "delay", 1.2f, "time", 0.2f, "easetype", iTween.EaseType.linear));
    }


    public void Update()
    {
        m_current += Time.deltaTime;
        // Front bar waits m_delay seconds, then reaches m_to after m_duration more; with defaults,
        // at 3 s the factor is 0.5.
        float barFactor = Mathf.Clamp01((m_current - m_delay) / m_duration);
        float barScale = Mathf.Lerp(m_from, m_to, barFactor);
        m_barFront.ScaleX(barScale);

        if (m_current > m_destroy)
        {
            Destroy(gameObject);
        }
    }
}
