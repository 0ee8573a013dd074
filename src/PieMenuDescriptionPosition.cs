/*
 * Opens or closes the shared description panel at this object's position plus a serialized offset,
 * using a fixed serialized anchor.
 */
using UnityEngine;

using President.Models.Defs;

using System.Collections.Generic;

public class PieMenuDescriptionPosition : MonoBehaviour
{
    [SerializeField]
    protected Vector3 offset;

    [SerializeField]
    protected TextAnchor anchor;

    [SerializeField]
    protected PieMenuDescription description;

    public void Open(IList<NeedItemModel> items)
    {
        // The offset is added in world space, to the position this object has when Open is called.
        description.Open(transform.position + offset, anchor, items);
    }

    public void Close()
    {
        description.Close();
    }
}
