/*
 * Web page descriptor with a path, a title, a panel prefab string and an activity flag.
 */
using UnityEngine;

namespace President.Models.WebPage
{
    public interface IWebPage
    {
        string path { get; }

        string title { get; }

        string panelPrefab { get; }

        bool activity { get; }
    }
}
