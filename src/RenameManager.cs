/*
 * Drives setting the user's name. A Keyboard component added on Start collects the text, and
 * Request sends an AssignName call and applies the result to the session. KeyboardOpen and Request
 * are independent, so the caller has to pass the keyboard text into Request. On success the
 * callbacks in OnComplete run (in rename mode only after an alert) and the component removes
 * itself. On error OnError runs and the component stays.
 */
using System;
using UnityEngine;


namespace President
{
    using Models;
    using Models.Apis;
    using Views;
    using President.Views;

    public class RenameManager : MonoBehaviour
    {
        private string m_inputName;
        private int m_payGold;

        private Keyboard m_keyboard;
        private bool m_isRename;

        private Action<string> OnInput = (s) => { };
        public Action OnComplete = () => { };
        public Action OnError = () => { };

        public void InitializeAsRename()
        {
            m_isRename = true;
        }

        void Start()
        {
            EnterImpl();
        }

        public void Close()
        {
            LeaveImpl();
        }

        private void EnterImpl()
        {
            m_keyboard = gameObject.AddComponent<Keyboard>();
            m_keyboard.info = new Keyboard.OpenInfo();
            m_keyboard.info.text_length_max = 10;
        }

        private void LeaveImpl()
        {
            Destroy(m_keyboard);
            Destroy(this);
        }

        public void KeyboardOpen(string defaultName, Action<string> callback)
        {
            // Callbacks are appended. OnKeyboardResult passes the text to all of them and then
            // drops them, whatever RESULT value the keyboard reports.
            OnInput += callback;
            m_inputName = defaultName;

            m_keyboard.SetText(m_inputName);
            m_keyboard.Open(OnKeyboardResult);
        }

        private void OnKeyboardResult(Keyboard.RESULT result, string text)
        {
            OnInput(text);
            OnInput = null;
        }

        public void Request(string inputName, int gold, int freeCount, Action callback, Action onError = null)
        {
            m_inputName = inputName;
            m_payGold = gold;
            // Each Request appends to these delegates. OnComplete is cleared after any response,
            // OnError only after an error.
            OnComplete += callback;
            if (onError != null) OnError += onError;

            // This Acquire is paired with the Release at the top of OnResponse, on both the
            // success and error paths.
            ConnectingView.Instance.Acquire();
            new AssignName(m_inputName, gold, freeCount).Request(OnResponse);
        }

        private void OnResponse(Error error, AssignName.Response response)
        {
            ConnectingView.Instance.Release();
            if (!error.hasError)
            {

                Session.current.user.name = m_inputName;
                Session.current.user.Emit(UserModel.EventType.INITIALIZE);

                if (m_isRename)
                {
                    if (response != null)
                    {
                        Session.current.changeNameGold = response.gold;
                        Session.current.changeNameFreeCount = response.count;

                        // Deducts the gold amount passed to Request, not a value from the
                        // response, and only when a response body came back.
                        var price = new PriceModel(0, m_payGold);
                        Session.current.user.Pay(price);
                        Session.current.user.SetDirty();
                    }

                    PanelManager.Instance.Show<PanelGeneralAlert>("GeneralRenameAlertPanel", x =>
                    {
                        x.OnOk += () =>
                        {
                            OnComplete.SafeInvoke();
                            // Close destroys the keyboard and this component. Unity defers Destroy
                            // to the end of the frame, so the following line still runs.
                            Close();
                            OnComplete = null;
                        };
                    });

                }
                else
                {
                    OnComplete.SafeInvoke();
                    Close();
                    OnComplete = null;
                }
            }
            else
            {
                GameUI.Instance.ShowAlertDialog(error.message, () =>
                {
                    // The reboot waits until the dialog is dismissed, while the OnError callbacks
                    // below run at once.
                    if (error.type == ErrorType.CRITICAL)
                    {
                        App.Main.RebootImmediate();
                    }
                });

                OnComplete = null;

                OnError.SafeInvoke();
                OnError = null;
            }
        }

        void Update()
        {
        }
    }
}
