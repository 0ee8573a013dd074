/*
 * Switches a BoxCollider between the center and size it had at Awake and a configured alternative
 * shape, based on a boolean read at a target path. Refresh applies m_setCenter and m_setSize when
 * the value is true. It restores the captured defaults when the value is false or no path is set.
 */
using System.Collections.Generic;
using UnityEngine;
namespace President.Binders;

[RequireComponent(typeof(BoxCollider))]
public class BoxColliderBinder : Binder
{
    [SerializeField]
    protected string m_targetPath;
    [SerializeField]
    protected Vector3 m_setCenter;
    [SerializeField]
    protected Vector3 m_setSize;

    protected Vector3 defaultCenter;
    protected Vector3 defaultSize;
    private BoxCollider m_boxCollider;

    protected override void Awake()
    {
        base.Awake();
        m_boxCollider = GetComponent<BoxCollider>();
        if (m_boxCollider == null)
        {
            return;
        }
        // Snapshot the authored shape before any Refresh changes it, so later restores return to
        // these values rather than to the last override.
        defaultCenter = m_boxCollider.center;
        defaultSize = m_boxCollider.size;
    }

    public override IEnumerable<string> GetTargets()
    {
        yield return m_targetPath;
    }

    public override void Refresh()
    {
        if (m_boxCollider == null)
        {
            return;
        }
        // With no path there is no value to read, so the collider falls back to its default shape.
        if (string.IsNullOrEmpty(m_targetPath))
        {
            m_boxCollider.center = defaultCenter;
            m_boxCollider.size = defaultSize;
        }
        else if (this.GetValue<bool>(m_targetPath))
        {
            m_boxCollider.center = m_setCenter;
            m_boxCollider.size = m_setSize;
        }
        else
        {
            m_boxCollider.center = defaultCenter;
            m_boxCollider.size = defaultSize;
        }
    }
}
