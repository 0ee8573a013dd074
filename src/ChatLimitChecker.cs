/*
 * Gates the chat open button behind a confirmation and birthday step. While the signed-in user's
 * birth record lacks either the confirm-message flag or a birthday, the toggle is locked and a
 * click opens a yes/no panel instead. Accepting sends SetChatConfirmMessage, stores the returned
 * birth model on the session and passes it to the main app. After that it either shows the birth
 * description panel or re-evaluates the button. Re-evaluation also moves the owning UI object back
 * to its open position if it has drifted.
 */
using UnityEngine;
using President;
using President.Grid;
using President.Models;

public class ChatLimitChecker : MonoBehaviour
{
    [SerializeField]
    private GameObject m_ToggleObject;

    private ButtonToggle m_openButtonToggle;

    public ButtonToggle openButtonToggle
    {
        get
        {
            if (m_openButtonToggle == null)
            {
                m_openButtonToggle = m_ToggleObject.GetComponent<ButtonToggle>();
            }
            return m_openButtonToggle;
        }
    }

    private UIObject m_uiObject;
    /// <summary>
    /// Fetched from this same GameObject; the Unity bool test also treats a destroyed component as
    /// missing, so it is looked up again.
    /// </summary>
    public UIObject uiObject
    {
        get
        {
            if (!m_uiObject)
            {
                m_uiObject = GetComponent<UIObject>();
            }
            return m_uiObject;
        }
    }

    /// <summary>
    /// Handed to the birth description panel; each step hides it first so panels from an earlier
    /// step do not stay on screen.
    /// </summary>
    private Panels m_panels = new Panels();

    private void ShowBirthPanel()
    {
        m_panels.Hide();

        string message = "";
        // A user without a birthday gets the plain confirmation text; one who already set it gets
        // the finished-birthday variant.
        if (!Session.current.user.birth.isSetBirthday)
        {
            message = GameString.GetString(Message.Common_msg.CHAT_CONFIRM);
        }
        else
        {
            message = GameString.GetString(Message.Common_msg.CHAT_CONFIRM_BIRTH_FINISHED);
        }

        GameUI.Instance.ShowYesNoPanel(message, () =>
        {
            var request = new President.Models.Apis.SetChatConfirmMessage();
            // The returned birth model replaces the session copy before the main app is told, so
            // ChatConfirmed reads the updated flags.
            request.Request((e, model) =>
            {
                Session.current.user.birth = model;

                SingletonBehaviour<President.App.Main>.Instance.UpdateLoginUserModel(Session.current.user);

                ChatConfirmed();
            });
        }, () =>
        {
            m_panels.Hide();
        });
    }

    private void ChatConfirmed()
    {
        m_panels.Hide();

        // Subscribed before branching: if the description panel opens, finishing it re-runs
        // SetChatButton; otherwise OnBirthFinished removes the handler straight away.
        GameUI.Instance.OnBirthFinished += OnBirthFinished;

        if (!Session.current.user.birth.isSetBirthday)
        {
            GameUI.Instance.ShowBirthDescriptionPanel(m_panels);
            // Unlocks the toggle and detaches ShowBirthPanel, so clicks no longer open the
            // confirmation while the description panel is up.
            OnDisable();
            return;
        }

        OnBirthFinished();
    }

    private void OnBirthFinished()
    {
        GameUI.Instance.OnBirthFinished -= OnBirthFinished;

        SetChatButton();
    }

    public void OnEnable()
    {
        SetChatButton();
    }

    private void SetChatButton()
    {
        if ((Session.current == null) || (Session.current.user == null) || (Session.current.user.birth == null))
        {
            return;
        }

        // Both flags are required; missing either keeps the toggle locked and sends clicks to
        // ShowBirthPanel.
        if (!Session.current.user.birth.isSetConfirmMessage || !Session.current.user.birth.isSetBirthday)
        {
            openButtonToggle.canToggle = false;
            openButtonToggle.OnClicked += ShowBirthPanel;
        }
        else
        {
            openButtonToggle.canToggle = true;
            openButtonToggle.OnClicked -= ShowBirthPanel;
        }

        ButtonPositionCheck();
    }

    private void OnDisable()
    {
        if(openButtonToggle != null)
        {
            openButtonToggle.canToggle = true;
            openButtonToggle.OnClicked -= ShowBirthPanel;
            openButtonToggle.Toggle = false;
        }
    }

    private void ButtonPositionCheck()
    {
        if((uiObject != null) && uiObject.isOpened)
        {
            // A drift of more than one unit from the open target replays the open animation, e.g.
            // an offset of (0, 2, 0) has magnitude 2 and triggers it, (0, 0.5, 0) does not.
            if ((transform.localPosition - uiObject.OpenAnimation.Move.To).magnitude > 1f)
            {
                uiObject.ReAnimation(true, false);
            }
        }
    }
}
