using UnityEngine;

using President.Models;
using President.Models.Defs;

namespace President.Views
{
    /// <summary>
    /// アイテムをもっているアイテムボックスを表示するパネル
    /// </summary>
    [UnselectGrid]
    [IgnoreWhenNotReady]
    public class PanelStorageItem : Panel
    {
       
    }
}
