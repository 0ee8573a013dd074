/*
 * Places a visitor model in the profile panel. SetVisitor destroys any previous visitor and
 * parents the new one under m_visitorLocator with an identity local transform. VisitorLoadComplete
 * positions the loaded model, moves it to the GameUI layer and puts it in its idle state.
 */
using UnityEngine;
using President.App;
using President.Binders;
using President.Grid;
using President.Models;
using President.ViewModels;
using President.Views;
using President.App.MainStates;

[UnselectGrid]
public class PanelMyProfile : President.BasicPanel {

    [SerializeField]
    private Transform m_visitorLocator;

    private Visitor m_visitor;

    public void SetVisitor(Visitor visitor)
    {
        if (m_visitor != null)
        {
            Destroy(m_visitor.gameObject);
            m_visitor = null;
        }

        // visitor is dereferenced here, so it must not be null.
        var tm = visitor.transform;
        tm.parent = m_visitorLocator;
        tm.localPosition = UnityEngine.Vector3.zero;
        tm.localScale = UnityEngine.Vector3.one;
        tm.localRotation = UnityEngine.Quaternion.identity;

        m_visitor = visitor;
        // すでにモデルが読み込まれていたら直接呼ぶ
        if (m_visitor != null && m_visitor.modelObject != null)
        {
            VisitorLoadComplete();
        }
    }

    /// <summary>
    /// Called directly by SetVisitor when the model is already loaded; before loading finishes it
    /// does nothing.
    /// </summary>
    public void VisitorLoadComplete()
    {
        if (m_visitor && m_visitor.modelObject)
        {
            var tm = m_visitor.modelObject.transform;
            tm.localPosition = new UnityEngine.Vector3(0.0f, 0.0f, -10.0f);
            tm.localScale = UnityEngine.Vector3.one;
            m_visitor.gameObject.SetLayerRecursively(President.Grid.LayerManager.GameUI);
            m_visitor.stateManager.Enter<VisitorIdle>();
        }
    }
}
