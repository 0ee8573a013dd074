/*
 * Drives a chat panel. It binds a FriendMessageLogViewModel to a binding context and takes input
 * from the touch keyboard, from emoticon icons or from a slide-in template panel. Every send goes
 * through Session.current.user.SendMessageToFriend. SetSession rebuilds both view models from a
 * session and subscribes to the icon and tab events. Each frame, Update feeds the social state
 * into the log, polls the keyboard, and closes the template panel on a touch outside it. Incoming
 * messages and typing placeholders resize the window, and the scroll tween starts three frames
 * later and drives SetScroll.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Text;
using President.ViewModels;
using President.Views;
using President.Models;
using President.Models.Defs;
using Message;

public class FriendMessageLog : MonoBehaviour {
    /// <summary>
    /// OnTextChange cuts longer keyboard text to this many characters and writes the cut text back
    /// into the keyboard.
    /// </summary>
    const int MAX_TEXTLENGTH = 100;

    [SerializeField]
    TextMesh m_inputTextMesh;

    [SerializeField]
    protected GameObject m_trans;

    [SerializeField]
    protected President.Binders.BindingContext m_messageLog;

    /// <summary>
    /// Awake gives this an empty model; SetSession replaces it and is the only place that
    /// subscribes to its tap and tab events.
    /// </summary>
    FriendMessageLogViewModel m_viewModel;

    [SerializeField]
    protected Scroller m_scroller;

    [SerializeField]
    protected iTween.EaseType m_moveEaseType;

    [SerializeField]
    protected float m_moveSpeed;

    public FriendMessageLogViewModel viewModel { get { return m_viewModel; } }

    [SerializeField]
    protected GameObject m_chatTemplete;

    [SerializeField]
    protected President.Binders.BindingContext m_chatTemplateContext;

    /// <summary>
    /// This is null until OnEnable or SetSession creates it, so GetChat depends on one of them
    /// having run first.
    /// </summary>
    ChatTemplateViewModel m_chatTemplateViewModel;

    /// <summary>
    /// Set only by OpenTemplate and cleared only by CloseTemplate. While it is true, Update checks
    /// touches, and _OnTemplate accepts selections only while it is true.
    /// </summary>
    bool isChatTemplateOpened;

    /// <summary>
    /// Non-null only between OnInputMessage opening a keyboard and HideKeyboard dropping it; Update
    /// polls it while set.
    /// </summary>
    TouchScreenKeyboard m_keyboard;

    [SerializeField]
    tk2dSlicedSprite bg;

    [SerializeField]
    tk2dSlicedSprite inputButton;

    [SerializeField]
    tk2dUIMask upMask;

    [SerializeField]
    tk2dUIMask bottomMask;

    [SerializeField]
    BoxCollider scrollCollider;

    /// <summary>
    /// Cached localized prompt. OnEnter treats input equal to it as empty, so the untouched prompt
    /// is never sent.
    /// </summary>
    string defaultMessage;

    /// <summary>
    /// Binds an empty model so the log has a context before any session is set.
    /// </summary>
    protected void Awake() {
        m_viewModel = new FriendMessageLogViewModel();
        m_messageLog.SetViewModel(m_viewModel);
    }

    public ChatDef GetChat() {
        return m_chatTemplateViewModel.template;
    }

    void OnEnable() {
        defaultMessage = GameString.GetString(Common_msg.CHAT_REQUEST_INPUT);
        m_inputTextMesh.text = defaultMessage;

        m_chatTemplateViewModel = new ChatTemplateViewModel(false);
        m_chatTemplateContext.SetViewModel(m_chatTemplateViewModel);
    }

    void OnDisable() {
        HideKeyboard();
    }

    /// <summary>
    /// The template model is built with the session's multi flag, and the message list comes from
    /// the session argument.
    /// </summary>
    public void SetSession(Session session) {
        m_chatTemplateViewModel = new ChatTemplateViewModel(session.isMulti);
        m_chatTemplateContext.SetViewModel(m_chatTemplateViewModel);

        // The team check reads Session.current, not the argument. In team multiplay it keeps only
        // messages whose sender is the local user or on the same team.
        if (Session.current.isTeamMulti) {
            var messages = session.chatMessages
                .Where(x => Session.current.user.IsSameUserOrTeam(x.user))
                .ToList();

            m_viewModel = new FriendMessageLogViewModel(messages);
        }
        else {
            m_viewModel = new FriendMessageLogViewModel(session.chatMessages);
        }
        
        m_viewModel.OnTapIcon += _OnTapIcon;
        
        m_viewModel.OnOpenTab += OnOpenTab;
        m_viewModel.OnCloseTab += OnCloseTab;

        m_messageLog.SetViewModel(m_viewModel);
    }

    /// <summary>
    /// Tab opened: CloseTemplate(false) leaves isActive true, so the panel settles at y 0.
    /// </summary>
    void OnOpenTab() {
        if (Session.current.isMulti && Session.current.areaSetting.useChat) {
            CloseTemplate(false);
        }
    }

    /// <summary>
    /// Tab closed: forceHide makes isActive false, so the panel moves to y -120.
    /// </summary>
    void OnCloseTab()
    {
        if (Session.current.isMulti && Session.current.areaSetting.useChat) {
            CloseTemplate(true);
        }
    }

    /// <summary>
    /// Sends an emoticon tag named after the tapped object straight away, skipping the keyboard and
    /// the prompt check in OnEnter.
    /// </summary>
    void _OnTapIcon(object obj) {
        var gameObject = (GameObject)obj;
        var name       = gameObject.name;
        
        m_inputTextMesh.SetText("<emoticon name=" + name + "/>");

        SendMessage();

        StretchWindowSize();

    }
    
    public void OnChatInput() { }

    protected void Update() {

        if(m_viewModel != null) {
            m_viewModel.Update(Session.current.social);
            m_viewModel.CleanUpPlaceholder();
        }
        
        if (m_keyboard != null) {
            if (m_keyboard.active) {
                // OnTextChange can reach OnEnter and then HideKeyboard, which nulls the field; the
                // next check stops the code from touching the dropped keyboard.
                OnTextChange(m_keyboard.text);

                if (m_keyboard == null) {
                    return;
                }
            }

            // OnEnter only hides the keyboard when it sends, so an empty "done" leaves the
            // keyboard set.
            if (m_keyboard.done) {
                OnEnter();
                return;
            }

            if (m_keyboard.wasCanceled) {
                HideKeyboard();
            }
        }

        if (isChatTemplateOpened) {
            var touches = President.InputManager.Instance.GetTouches();
            
            if (touches.Length > 0) {
                var touch = touches[0];
                if (touch.phase == TouchPhase.Began) {
                    var ray = UICamera.Instance.mainCamera.camera.ScreenPointToRay(touch.position.ToVector3());
                    
                    var hit = new RaycastHit();

                    // The raycast goes from the UI camera. A hit on a ChatTemplateButton-tagged
                    // collider or on the "Input Form" object keeps the panel open; any other hit,
                    // or no hit at all, closes it.
                    if (Physics.Raycast(ray, out hit)) {
                        if (hit.collider.tag != "ChatTemplateButton" &&
                            hit.collider.gameObject.name != "Input Form")
                        {
                            CloseTemplate();
                        }
                    }
                    else {
                        CloseTemplate();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sizes the background to the screen height in its own local units minus 100. It then places
    /// the button 15 below the top edge, the upper mask 75 below it and the lower mask 5 above the
    /// bottom, and fits the scroll collider between the masks. With scale.y 1 and a screen height
    /// of 900, the height is 800 and the half-height 400. That gives button 385, upMask 325,
    /// bottomMask -395, and a collider with center -35 and size 720.
    /// </summary>
    void StretchWindowSize() {
        var cam = GameUI.Instance.GUICamera.GetComponent<tk2dCamera>();

        var setting = cam.CameraSettings;
        var orthographicSize = setting.orthographicSize;
        
        // background 스케일로 보정한다.
        bg.dimensions = new Vector2(bg.dimensions.x, cam.ScreenExtents.height/ bg.scale.y - 100);


        // 버튼 위치 조정
        var iBtnY = bg.dimensions.y * bg.scale.y / 2f - 15;
        inputButton.transform.localPosition = new Vector3(inputButton.transform.localPosition.x, iBtnY, inputButton.transform.localPosition.z);

        // 마스크 겨우 계산
        var targetY = bg.dimensions.y * bg.scale.y / 2f - 75;
        upMask.transform.localPosition = new Vector3(upMask.transform.localPosition.x, targetY, upMask.transform.localPosition.z);
        var bottonY = -(bg.dimensions.y * bg.scale.y / 2f - 5);
        bottomMask.transform.localPosition = new Vector3(bottomMask.transform.localPosition.x, bottonY, bottomMask.transform.localPosition.z);
        scrollCollider.center = new Vector3(scrollCollider.center.x, (targetY - bottonY) * 0.5f + bottonY, scrollCollider.center.z);
        scrollCollider.size = new Vector3(scrollCollider.size.x, Mathf.Abs(targetY - bottonY), scrollCollider.size.z);
    }

    /// <summary>
    /// Empty input, or input still showing the prompt, just restores the prompt. Anything else is
    /// sent and closes the keyboard.
    /// </summary>
    protected void OnEnter() {
        if (string.IsNullOrEmpty(m_inputTextMesh.text) || m_inputTextMesh.text.Equals(defaultMessage)) {
            m_inputTextMesh.SetText(defaultMessage);
        }
        else {
            SendMessage();

            HideKeyboard();
        }
    }

    /// <summary>
    /// Sends whatever the text mesh holds, so callers must set the text first. Clearing afterwards
    /// stops a repeat send.
    /// </summary>
    void SendMessage()
    {
        Session.current.user.SendMessageToFriend(m_inputTextMesh.text, false);
        m_inputTextMesh.SetText(string.Empty);
    }

    /// <summary>
    /// Checks whether the view is within 50 of the last item before adding anything, and only
    /// scrolls when that was so. This way a user reading older messages is not pulled away.
    /// </summary>
    public void UpdateMessage(string pName, string message, bool self, President.Grid.Visitor visitor, bool system)
    {
        m_scroller.Reposition();
        var bottom = m_scroller.IsPositionNearLast(50);

        // The single message is wrapped in a fresh model at index 0 and fed through the same
        // Update path used every frame.
        var model = new FriendSocialModel();
        model.messages.Insert(0, new FriendMessageModel(pName, message, self, visitor, false, system));
        
        m_viewModel.Update(model);

        if (bottom && m_scroller.ObjectCount > 0)
            MoveScrollToTop();

        StretchWindowSize();

    }

    /// <summary>
    /// Typing indicator: a "...." entry with the placeholder flag set. EndWriteMessage removes it
    /// by id.
    /// </summary>
    public void BeginWriteMessage(string pName, President.Grid.Visitor visitor)
    {
        var model = new FriendMessageModel(pName, "....", false, visitor, true, false);

        m_viewModel.AppendPlaceholder(model);

        StretchWindowSize();

    }

    public void EndWriteMessage(int id)
    {
        m_viewModel.RemovePlaceholder(id);

        StretchWindowSize();

    }

    public void Clear() {
        if (m_viewModel != null) {
            m_viewModel.Clear();
        }
    }

    delegate float GetTargetPositionDelegate();

    /// <summary>
    /// Waits three frames, then reads the current offset and clamps the target through the
    /// scroller. The tween starts only after that wait.
    /// </summary>
    IEnumerator MoveScrollDelayed(GetTargetPositionDelegate func)
    {
        yield return null;
        yield return null;
        yield return null;

        var from = m_scroller.ScrollTarget.transform.localPosition.y;
        var to = m_scroller.ScrollPositionClamp(func(), 0f);

        // Stops any running tween on this object so that two scroll tweens never fight. Each step
        // calls SetScroll by name through onupdate.
        iTween.Stop(gameObject);
        iTween.ValueTo(gameObject, iTween.Hash(
                "from", from,
                "to", to,
                "onupdate", "SetScroll",
                "speed", m_moveSpeed,
                "easetype", m_moveEaseType));
    }

    void MoveScrollToTop()
    {
        StartCoroutine(MoveScrollDelayed(() => { return (0); }));
    }

    protected void SetScroll(float value) {
        m_scroller.ScrollTarget.transform.SetLocalY(value);
    }

    /// <summary>
    /// Signals the start of writing first. Template-only users get the template panel; everyone
    /// else gets an empty default keyboard.
    /// </summary>
    protected void OnInputMessage()
    {
        Session.current.user.NotifyBeginWriteMessage();

        if (Session.current.user.birth.isOnlyTemplate) {
            OpenTemplate();
        }
        else {
            m_keyboard = TouchScreenKeyboard.Open(string.Empty, TouchScreenKeyboardType.Default, false, false, false, false);
        }
    }

    void OnTextChange(string text)
    {
        // Truncation is written back into the keyboard so its own text stays within MAX_TEXTLENGTH
        // on later frames.
        if (MAX_TEXTLENGTH < text.Length) {
            text = text.Substring(0, MAX_TEXTLENGTH);
            m_keyboard.text = text;
        }
        
        // A typed newline counts as Enter: all newlines are stripped, the rest is shown, and then
        // it is submitted. For example, "hi" plus a newline shows and sends "hi".
        bool isEnter = text.IndexOf(System.Environment.NewLine) >= 0;

        if (isEnter) {
            text = text.Replace(System.Environment.NewLine, string.Empty);
        }

        m_inputTextMesh.SetText(text);

        if (isEnter) {
            OnEnter();
        }
    }

    /// <summary>
    /// String.Trim removes only leading and trailing whitespace; inner spaces stay.
    /// </summary>
    public static string ChatTextTrim(string text) {
        return text.Trim();
    }

    /// <summary>
    /// Always signals the end of writing. Text that is empty after trimming restores the prompt.
    /// Any other result besides SUCCESS or CANCELED leaves the text mesh as it was.
    /// </summary>
    void OnKeyboardResult(Keyboard.RESULT result, string text) {
        text = ChatTextTrim(text);

        Session.current.user.NotifyEndWriteMessage();

        if (string.IsNullOrEmpty(text)) {
            m_inputTextMesh.SetText(GameString.GetString(Common_msg.CHAT_REQUEST_INPUT));
        }

        // 성공한 경우는 텍스트를 표시해준후에 자동으로 보내기한다.
        else if (result == Keyboard.RESULT.SUCCESS) {
            // The trimmed text is shown first because SendMessage reads the text mesh.
            m_inputTextMesh.SetText(text);
            SendMessage();
        }
        // 키보드에서 취소버튼을 눌러서 결과 자체가 실패인 경우는, 그냥 비워준다.
        else if (result == Keyboard.RESULT.CANCELED) {
            m_inputTextMesh.SetText(string.Empty);
        }
    }

    /// <summary>
    /// (n + 2) / 3 is integer division, so it rounds the row count up for three templates per row.
    /// Each row adds 54.2 and there is a base of 32. For example, 7 templates give 3 rows and a
    /// height of 194.6.
    /// </summary>
    void OpenTemplate()
    {
        float height = 54.2f*((m_chatTemplateViewModel.GetNumTemplates() + 2) / 3) + 32;

        if(isChatTemplateOpened) {
            return;
        }

        isChatTemplateOpened = true;

        iTween.Stop(m_chatTemplete);
        iTween.MoveTo(m_chatTemplete, iTween.Hash(
            "y", height,
            "time", 0.25f,
            "islocal", true,
            "easetype", iTween.EaseType.easeOutQuad));
    }

    /// <summary>
    /// Always signals the end of writing and clears the open flag. The panel rests at 0 while chat
    /// is usable and not forced hidden, and at -120 otherwise.
    /// </summary>
    void CloseTemplate(bool forceHide = false) {
        bool isActive = Session.current.isMulti &&
                        Session.current.areaSetting.useChat &&
                        !forceHide;

        Session.current.user.NotifyEndWriteMessage();

        isChatTemplateOpened = false;

        iTween.Stop(m_chatTemplete);
        float height = isActive ? 0f : -120f;
        iTween.MoveTo(m_chatTemplete, iTween.Hash(
            "y", height,
            "time", 0.25f,
            "islocal", true,
            "easetype", iTween.EaseType.easeInQuad));
    }

    /// <summary>
    /// The button's name is the template number. int.TryParse sets num to 0 on a non-numeric name,
    /// so such a button sends template 0.
    /// </summary>
    void OnTemplate(Button button) {
        int num = 0;
        int.TryParse(button.name, out num);

        _OnTemplate(num);
    }

    void _OnTemplate(int num) {
        if(!isChatTemplateOpened) {
            return;
        }

        // Templates are sent as "/t" followed by the number. Selections made while the panel is
        // closed are ignored above.
        m_inputTextMesh.SetText("/t" + num);
        SendMessage();

        CloseTemplate(false);
    }

    /// <summary>
    /// The knob toggles the panel. It does nothing when the session is not multiplay or the area
    /// has chat disabled.
    /// </summary>
    void OnKnob()
    {
        if(!Session.current.isMulti || !Session.current.areaSetting.useChat) {
            return;
        }

        if(isChatTemplateOpened) {
            CloseTemplate();
        }
        else {
            OpenTemplate();
        }
    }

    /// <summary>
    /// This runs from OnDisable as well, so the end-of-writing notice is skipped during reboot or
    /// when there is no session or user to notify.
    /// </summary>
    void HideKeyboard() {
        if (m_keyboard != null) {
            m_keyboard.active = false;

            m_keyboard = null;
        }

        if (!President.App.Main.rebooting 
            && Session.current != null
            && Session.current.user != null) {

            Session.current.user.NotifyEndWriteMessage();
        }
    }

}
