/*
 * Makes a pie-menu button that can be dragged onto a sink. A press opens the needed-items
 * description through the parent PieMenuDescriptionPosition, if the bound view model is a
 * ProductItemViewModel. While dragging, Base follows the pointer, with the screen delta converted
 * to world units, and the description closes once the drag leaves holdRadius. HoverIn and HoverOut
 * commands fire as Base enters or leaves sinkRadius of the sink. On release over the sink the drag
 * command runs; otherwise the drag ends with HoverOut. When not dragging, LateUpdate eases Base
 * back.
 */
using UnityEngine;

using President.Binders;
using President.ViewModels;

public class PieMenuItem : DragButton
{
    [SerializeField]
    protected string HoverInCommand;

    [SerializeField]
    protected string HoverOutCommand;

    private bool m_isHover = false;

    [SerializeField]
    protected Transform sinkObject;

    [SerializeField]
    protected float sinkRadius;

    [SerializeField]
    protected float holdTime;

    [SerializeField]
    protected float holdRadius;

    private bool m_descOpened;

    private PieMenuDescriptionPosition m_description;

    private Vector3 m_screenToWorldScale;

    protected override void Awake()
    {
        base.Awake();

        m_description = GetComponentInParent<PieMenuDescriptionPosition>();

        var camera = President.SingletonBehaviour<President.Views.UICamera>.Instance.mainCamera.camera;

        // This gives world units per screen pixel on each axis, measured once with the camera as
        // it stands at Awake.
        m_screenToWorldScale = camera.ScreenToWorldPoint(Vector3.one) - camera.ScreenToWorldPoint(Vector3.zero);
    }

    protected void OnEnable()
    {
        transform.localScale = Vector3.one;

        m_isDrag = false;
    }

    public override void OnPressed(Vector2 pos)
    {
        Singleton<SoundManager>.Instance.PlaySE("096_tap_compose");

        base.OnPressed(pos);

        OpenDesc();

        // Clearing the hover flag on press means the first move into the sink fires HoverIn.
        m_isHover = false;
    }

    public override void OnMove(Vector2 beginPosition, Vector2 position)
    {
        base.OnMove(beginPosition, position);

        if(!m_isDrag)
            return;

        m_moveSqr = (position - beginPosition).sqrMagnitude;

        // The check compares squared values; with holdRadius 10, a drag of (8,8) gives 128 > 100
        // and closes the description.
        if(m_moveSqr > holdRadius * holdRadius && m_descOpened)
        {
            m_description.Close();
            m_descOpened = false;
        }

        // Only x and y count, so the depth gap between Base and the sink does not affect hover.
        var toSink = (Vector2)sinkObject.position - (Vector2)Base.transform.position;

        var isHover = (toSink.sqrMagnitude < sinkRadius * sinkRadius);

        // Commands fire only on transitions, not on every move while inside or outside the sink.
        if(!m_isHover && isHover)
        {
            m_isHover = true;
            gameObject.GetComponentInParents<BindingContext>().Invoke(HoverInCommand, gameObject);
        }
        else if(m_isHover && !isHover)
        {
            m_isHover = false;
            gameObject.GetComponentInParents<BindingContext>().Invoke(HoverOutCommand, gameObject);
        }

        // For example, a 100-pixel drag with a scale of 0.01 moves Base by 1 world unit from its
        // default position.
        var localPos = Vector3.Scale((Vector3)(position - beginPosition), m_screenToWorldScale);

        Base.transform.localPosition = localPos + DefaultLocalPosition;
    }

    private void OpenDesc()
    {
        var bindingContext = GetComponentInParent<BindingContext>();

        var toolvm = bindingContext.viewModel as ProductItemViewModel;

        if(toolvm != null)
        {
            m_description.Open(toolvm.needItems);

            m_descOpened = true;
        }
    }

    protected void LateUpdate()
    {
        if(m_isDrag)
            return;

        // MoveTowards never overshoots, and it moves at most deltaTime times ReturnDuration each
        // frame.
        Base.transform.localPosition = Vector3.MoveTowards(Base.transform.localPosition, DefaultLocalPosition, Time.deltaTime * ReturnDuration);
    }

    public override void OnRelease(Vector2 pos)
    {
        // Both flags are read before they are cleared, because the branch below needs their values
        // from the drag.
        var drag = m_isDrag;
        var hover = m_isHover;

        m_isDrag = false;
        m_isHover = false;

        if(drag)
        {
            if(hover)
                _DragCommand(pos);
            else
                gameObject.GetComponentInParents<BindingContext>().Invoke(HoverOutCommand, gameObject);
        }
        else
        {
            _ResetPosition();
        }

        // The GameUI hold range is restored from m_gameUiSqr only when it currently holds
        // int.MaxValue.
        if(GameUI.Instance.HoldRangeSqr == int.MaxValue)
            GameUI.Instance.HoldRangeSqr = m_gameUiSqr;
    }
}
