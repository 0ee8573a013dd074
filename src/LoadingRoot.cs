/*
 * Fades a loading screen. On Awake every renderer under modelRoot is switched to an alpha-blended
 * particle shader and recorded. SetAlpha then applies one alpha to the label text, to each
 * recorded renderer's _TintColor and to the optional label background.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoadingRoot : MonoBehaviour
{
    [SerializeField]
    TextMesh m_label;
    public TextMesh Label { get { return m_label; } }

    [SerializeField]
    tk2dBaseSprite m_labelBg;

    [SerializeField]
    GameObject modelRoot;

    List<Renderer> renderers = new List<Renderer>();
    void Awake()
    {
        var shader = Shader.Find("Custom/Mobile/Particles/Alpha Blended");
        foreach (var r in modelRoot.GetComponentsInChildren<Renderer>())
        {
            // Reading r.material gives each renderer its own material instance, so the later tint
            // changes leave shared materials alone.
            r.material.shader = shader;
            renderers.Add(r);
        }
    }

    public void SetAlpha(float alpha)
    {
        {
            var col = m_label.color;
            m_label.color = new Color(col.r, col.g, col.b, alpha);
        }

        foreach (var r in renderers)
        {
            // The tint is fixed mid-grey and its alpha is halved, so alpha 1 gives 0.5 and alpha
            // 0.4 gives 0.2.
            r.material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, alpha * 0.5f));
        }
        // The background is optional and is skipped when it is not assigned.
        if (m_labelBg != null)
        {
            m_labelBg.color = new Color(0, 0, 0, 0.5f * alpha);
        }
    }
}
