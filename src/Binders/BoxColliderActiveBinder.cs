/*
 * Turns a BoxCollider on or off from a boolean read at a target path, optionally inverted. Refresh
 * disables the collider when no path is set and otherwise applies GetFlag. Once Merge has run,
 * Refresh no longer touches the collider.
 */
using System.Collections.Generic;
using UnityEngine;
namespace President.Binders;

[RequireComponent(typeof(BoxCollider))]
public class BoxColliderActiveBinder : Binder
{
    [SerializeField]
    protected string m_targetPath;
    [SerializeField]
    protected bool m_reverse;

    private bool merged;
    private BoxCollider m_boxCollider;

    protected override void Awake()
    {
        base.Awake();
        m_boxCollider = GetComponent<BoxCollider>();
    }

    public void Merge()
    {
        // The flag is never cleared, so the collider keeps whatever enabled state it had at this
        // moment.
        merged = true;
    }

    public override IEnumerable<string> GetTargets()
    {
        yield return m_targetPath;
    }

    public void Set(string path, bool reverse)
    {
        m_targetPath = path;
        m_reverse = reverse;
    }

    public override void Refresh()
    {
        if (merged || m_boxCollider == null)
        {
            return;
        }
        if (string.IsNullOrEmpty(m_targetPath))
        {
            m_boxCollider.enabled = false;
        }
        else
        {
            m_boxCollider.enabled = GetFlag();
        }
    }

    public bool GetFlag()
    {
        // XOR with m_reverse inverts the read value: true read with m_reverse true yields false.
        return this.GetValue<bool>(m_targetPath) ^ m_reverse;
    }
}
