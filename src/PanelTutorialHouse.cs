using UnityEngine;

/// <summary>
/// チュートリアル用住居パネル
/// </summary>
public class PanelTutorialHouse : Panel
{
    /// <summary>
    /// Adds nothing to Panel beyond being its own type.
    /// </summary>
    public PanelTutorialHouse()
    {
    }
}
