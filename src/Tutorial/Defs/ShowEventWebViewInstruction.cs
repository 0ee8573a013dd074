/*
 * A tutorial step that looks up the information page URL of the first current shop event with an
 * information image, opens it in the web view state, and returns to the in-game state when the
 * page is closed.
 */
using System.Linq;
using President.App;
using President.App.MainStates;
using President.App.MainStates.SetUpStates;

namespace President.Tutorial.Defs
{
    /// <summary>
    /// 現在開催中のイベントパネルを表示する
    /// </summary>
    [SubClass(TutorialInstructionType.SHOW_EVENT_WEBVIEW)]
    [Describe("UI/現在開催中のイベントパネルを表示")]
    public class ShowEventWebViewInstruction : TutorialInstruction
    {
        public ShowEventWebViewInstruction()
        {
        }

        public override void Execute(TutorialController controller)
        {
            // Only shop events with an image count, and the first match wins; with no match the
            // result is null.
            var url = Models.Session.current.events.GetCurrentEvents()
                .OfType<Models.ShopEventModel>()
                .Where(e => e.infomationImage != null)
                .Select(e => e.infomationUrl)
                .FirstOrDefault();
            // With no URL the step does nothing and leaves the state unchanged.
            if (string.IsNullOrEmpty(url)) return;
            SingletonBehaviour<Main>.Instance.State().Enter<WebViewState>(s => {
                s.Initialize(new Models.WebPage.WebPage(url), () => {
                    // Re-entered when the web page is closed.
                    SingletonBehaviour<Main>.Instance.State().Enter<InGameState>();
                });
            });
        }
    }
}
