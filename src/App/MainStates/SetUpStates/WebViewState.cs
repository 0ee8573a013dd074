/*
 * Hosts an in-app web page described by an IWebPage. Initialize must run, through Enter's setup
 * callback, before entry so that the page and close callback are set. Entering shows the page's
 * panel prefab. Once the panel reports it is shown, the native web view is created with cookies,
 * headers and a region-specific URL. Messages from the page arrive as prefixed strings in
 * OnWebViewEvent, which closes the view, opens external links, or maps goto: URIs onto other game
 * states. Leaving destroys the web view and unsubscribes the purchase callback that refreshes
 * gold.
 */
namespace President.App.MainStates.SetUpStates
{
    using UnityEngine;
    using System;
    using System.Collections.Generic;
    using President.Networking;
    using President.Models.WebPage;
    using President.ViewModels;
    using President.Models;
    using President.Models.Apis;
    using President.Views;

    public class WebViewState : Base
    {
        /// <summary>
        /// Cookie name under which the native app version is sent to the API host.
        /// </summary>
        private const string APV = "apv";

        private PanelWebView m_panel;
        private WebViewObject m_webViewObject = null;
        private Action m_onClose;
        /// <summary>
        /// Set only by Initialize. A null page or an empty path makes EnterImpl call the close
        /// callback at once without showing anything.
        /// </summary>
        private IWebPage m_pageInfo = null;

        private SpriteRepresentation WEBVIEW_RANKING_HEADER = SpriteRepresentation.Common("StarCoinRanking_Header");

        protected override void EnterImpl()
        {
            // This early exit hands control straight back to the caller, so m_onClose must be set
            // even when the page is invalid.
            if (m_pageInfo == null || string.IsNullOrEmpty(m_pageInfo.path))
            {
                m_onClose();
                return;
            }

            WebViewViewModel viewModel = new WebViewViewModel(m_pageInfo.title);
            viewModel.OnRequestClose += OnClose;
            viewModel.OnRequestBack += OnBack;

            m_panel = panels.Show<PanelWebView>(m_pageInfo.panelPrefab, viewModel);
            // Web view creation waits for PanelShowed, so m_webViewObject stays null until the
            // panel has shown.
            m_panel.PanelShowed += () =>
            {
                m_webViewObject = WebViewSetUp(m_panel, m_pageInfo, OnWebViewEvent);
            };

            // Subscribed on each entry and removed in LeaveImpl, so each purchase the native side
            // reports triggers one gold refresh while this state is active.
            NativeReceiver.Instance.OnBuyItem += ResumeItem;

            // The cast relies on the Ranking page being paired with the ranking prefab, whose
            // panel is a PanelWebViewRanking.
            if (m_pageInfo is Ranking)
            {
                ((PanelWebViewRanking)m_panel).SetTitle(WEBVIEW_RANKING_HEADER);
            }

            m_panel.transform.localPosition = new Vector3(0, 0, -500f);
        }

        public override void OnBack()
        {
            OnClose();
        }

        public void Initialize(IWebPage page, Action onClose)
        {
            m_pageInfo = page;
            m_onClose = onClose;
        }

        /// <summary>
        /// Destroys the native view before handing control to the caller's callback.
        /// </summary>
        private void OnClose()
        {
            DestroyWebview();
            m_onClose();
        }

        /// <summary>
        /// Static, so it can configure a web view on any PanelWebView. The app version reaches the
        /// page both as a JavaScript variable and as the apv cookie. A session cookie is added only
        /// when one exists. The token, region, dbno, bundle name and version headers are added only
        /// when a token is saved.
        /// </summary>
        public static WebViewObject WebViewSetUp(PanelWebView panel, IWebPage page, Action<string> webevent)
        {
            WebViewObject webViewObject = panel.InitWebView(webevent);

            webViewObject.SetWebViewActivivty("activity:", AndroidNative.packageName, AndroidNative.packageName + ".WebViewActivity");
            webViewObject.EvaluateJS("var appVersion='" + NetworkNative.getNativeVersionName() + "';");


            webViewObject.SetCookie(Credentials.Instance.apiHost, APV, NetworkNative.getNativeVersionName());
            if(CookieManager.HasCookie())
            {
                webViewObject.SetCookie(Credentials.Instance.apiHost, CookieManager.getPtCookieName(), CookieManager.GetPtCookieValue());
            }

            if (!string.IsNullOrEmpty(Main.Instance.playerPrefsModel.token))
            {
                PlayerPrefsModel prefs = Main.Instance.playerPrefsModel;

                webViewObject.AddHeader("X-BRAROVIK-PRESIDENT-TOKEN"     , prefs.token);
                webViewObject.AddHeader("X-BRAROVIK-PRESIDENT-REGION"    , prefs.region);
                webViewObject.AddHeader("X-BRAROVIK-PRESIDENT-DBNO"      , prefs.dbno);
                webViewObject.AddHeader("X-BRAROVIK-PRESIDENT-BUNDLENAME", HTTPEntry.GetPackageName());
                webViewObject.AddHeader("X-BRAROVIK-PRESIDENT-APV"       , NetworkNative.getNativeVersionName());
                webViewObject.AddHeader("X-BRAROVIK-PRESIDENT-ACV"       , Env.compatibilityVersion.ToString());
                webViewObject.AddHeader("X-BRAROVIK-PRESIDENT-AMV"       , Env.minorVersion.ToString());
            }

            // The host is prefixed with the region: with region "eu" and path "/help", the URL is
            // the http prefix followed by "eu." plus apiHost plus "/help". The STAGING_AWS20 host
            // type joins region and host with a hyphen instead of a dot.
            string url = Credentials.Instance.http + Main.Instance.playerPrefsModel.region + "." + Credentials.Instance.apiHost + page.path;
            if (Credentials.Instance.hostType == Networking.Credentials.HostType.STAGING_AWS20)
            {
                url = Credentials.Instance.http + Main.Instance.playerPrefsModel.region + "-" + Credentials.Instance.apiHost + page.path;
            }

            // Activity pages load with the same "activity:" prefix registered through
            // SetWebViewActivivty above, and the web view is kept hidden. Other pages load
            // directly and are made visible.
            if (page.activity)
            {
                webViewObject.LoadURL("activity:" + url);
                webViewObject.SetVisibility(false);
            }
            else
            {
                webViewObject.LoadURL(url);
                webViewObject.SetVisibility(true);
            }
            
            return webViewObject;
        }

        private void OnWebViewEvent(string msg)
        {
            if (string.IsNullOrEmpty(msg)) return;

            // A unity: prefix is stripped and the rest handled again, so "unity:close:" closes
            // just like "close:".
            if (msg.StartsWith("unity:"))
            {
                OnWebViewEvent(msg.Substring("unity:".Length));
                return;
            }

            if (msg.StartsWith("closewindow:") || msg.StartsWith("close:"))
            {
                OnClose();
                return;
            }

            // The link is reloaded whole, prefix included, in the same web view.
            if (msg.StartsWith("activity:"))
            {
                m_webViewObject.LoadURL(msg);
                return;
            }

            if (msg.StartsWith("mailto:"))
            {
                Application.OpenURL(msg);
                return;
            }

            if (msg.StartsWith("browser:"))
            {
                string url = msg.Substring("browser:".Length);
                Application.OpenURL(url);
                return;
            }

            if (msg.StartsWith("goto:"))
            {
                string param = msg.Substring("goto:".Length);
                GoTo(param);
                return;
            }

            // Anything other than exactly "1" after the prefix counts as no market error. For
            // example, "checkPurchase:1" passes true and "checkPurchase:0" passes false. Replace
            // removes every occurrence of the prefix, not only the leading one.
            if (msg.StartsWith("checkPurchase:"))
            {
                string error = msg.Replace("checkPurchase:", String.Empty);
                bool marketError = error.Equals("1");

                GoToPaymentConsume(marketError);
            }

            if (msg.StartsWith("postSNS:"))
            {
                // The remainder is parsed as JSON and mapped to PostSNSModel, whose package, url
                // and storeUrl go to the native share call.
                string postSns = msg.Replace("postSNS:", String.Empty);
                var json = MiniJSON.Json.Deserialize(postSns);
                PostSNSModel p = ObjSerializer.Deserialize<PostSNSModel>(new DeserializationRoot(json), null);

                Native.PostSNS(p.package,p.url, p.storeUrl);
                return;
            }
        }

        private void GoTo(string param)
        {
            // The goto payload is itself a URI whose scheme picks the destination, with its
            // LocalPath and query giving details. The Uri constructor throws on a string it cannot
            // parse.
            Uri n = new Uri(param);
            string query = n.Query.TrimStart(new char[]{'?'});

            Dictionary<string, string> paths = new Dictionary<string, string>();
            // Each &-separated part becomes a key: "a=1&flag&b=2=3" gives a→"1" and flag→"true".
            // "b=2=3" is skipped because it splits into three pieces, and a repeated key keeps its
            // last value.
            foreach (string s in query.Split(new char[] { '&' }))
            {
                string[] values = s.Split(new char[]{'='});
                if (values.Length == 1)
                {
                    if (!string.IsNullOrEmpty(values[0]))
                    {
                        paths[values[0]] = "true";
                    }
                }else if (values.Length == 2)
                {
                    paths[values[0]] = values[1];
                }
            }

            // Unknown schemes do nothing, and advance ignores both path and query.
            switch (n.Scheme)
            {
                case "shop"   : GoToShop(n.LocalPath, paths);           break;
                case "pvp"    : GoToPvP(n.LocalPath, paths);            break;
                case "social" : GoToSocial(n.LocalPath, paths);         break;
                case "serial" : GoToSerial(n.LocalPath, paths);         break;
                case "visit"  : GoToOfficialCity(n.LocalPath, paths);   break;
                case "advance": GoToAdvanceLoginSetting();              break;
            }
        }

        private void GoToAdvanceLoginSetting()
        {
            Enter<AccountMenuState>();
        }

        private void GoToPaymentConsume(bool error)
        {
            // Reloads preferences from storage and passes the token and host to the native layer
            // before asking it to restore purchased items with the market-error flag.
            PlayerPrefsModel prefs = PlayerPrefsModel.Load();
            NetworkNative.setSidToken(prefs.token);
            NetworkNative.setHost();
            Native.restorePurchasedItem(error);
        }

        private void ResumeItem(string productItem)
        {
            CurrentGold currentGold = new CurrentGold();

            // Only a successful reply updates the login user's gold; errors are dropped without
            // notice.
            currentGold.Request((error, gold) =>
            {
                if (!error.hasError)
                {
                    facade.loginUser.SetGold(gold);
                }
            });
        }

        private void GoToShop(string path, Dictionary<string, string> param)
        {
            // Paths are compared exactly, and an unmatched path does nothing. "gold" goes straight
            // to InGameState and opens the exchange screen. "building", "gacha" and "index"
            // schedule their target on GameUI and then enter ShopState. "category" only schedules.
            if (path == "gold")
            {
                Enter<InGameState>();
                GameUI.Instance.ShowExchangeCash();
                return;
            }

            if (path == "category")
            {
                string idString;
                int id;

                // Needs both a present id and a valid integer; otherwise nothing happens.
                if (param.TryGetValue(key: "id", value: out idString) && int.TryParse(idString, out id))
                {
                    Models.Defs.StoreCategoryGroupDef categoryDef = Def<Models.Defs.StoreCategoryGroupDef>.Get(id);
                    GameUI.Instance.ScheduleStoreCategory(categoryDef);
                }

                return;
            }

            if (path == "building")
            {
                string idString;
                int id;

                if (param.TryGetValue(key: "id", value: out idString) && int.TryParse(idString, out id))
                {
                    Models.Defs.BuildingDef buildingDef = Def<Models.Defs.BuildingDef>.Get(id);
                    GameUI.Instance.ScheduleShowBuilding(buildingDef);
                    Enter<ShopState>();
                }

                return;
            }
            
            if (path == "gacha")
            {
              	int    id      = 0;
                string idString;
                // Unlike the other paths, gacha always opens: a missing or non-numeric id falls
                // back to 0, so id=abc gives ScheduleShowGacha(0).
                if (!param.TryGetValue(key: "id", value: out idString)) idString = "0";
                if (!int.TryParse(idString, out id)) id = 0;

                GameUI.Instance.ScheduleShowGacha(id);
                Enter<ShopState>();
                
                return;
            }

            if (path == "index")
            {
                string idString;
                int id;

                if (param.TryGetValue(key: "id", value: out idString) && int.TryParse(idString, out id))
                {
                    GameUI.Instance.ScheduleShowIndex(id);
                    Enter<ShopState>();
                }

                return;
            }
        }

        private void GoToPvP(string path, Dictionary<string, string> param)
        {
            Enter<MatchingState>();
        }

        private void GoToSocial(string path, Dictionary<string, string> param)
        {
            Enter<FriendSelectState>();
        }

        private void GoToOfficialCity(string path, Dictionary<string, string> param)
        {
            LogUserModel user = new LogUserModel();
            
            string strVal;
            int intVal;

            // Each field is optional, and a non-numeric id leaves user.id at its default. official
            // defaults to true, but bool.TryParse sets its output to false when parsing fails, so
            // official=yes becomes false.
            if (param.TryGetValue(key: "id", value: out strVal))
                if (int.TryParse(strVal, out intVal)) user.id = intVal;
            
            if (param.TryGetValue(key: "region", value: out strVal))
                user.region = strVal;

            bool isOfficial = true;
            if (param.TryGetValue(key: "official", value: out strVal))
                bool.TryParse(strVal, out isOfficial);
            
            Enter<VisitFriendConnectionState>(setup: state => state.SetUserModel(user, isOfficial: isOfficial));
        }

        private void GoToSerial(string path, Dictionary<string, string> param)
        {
            // Same serial flow as in SetUpState, except that closing returns to InGameState.
            Enter<WebViewState>(setup: state => 
                state.Initialize(page:    new SerialCode(), 
                                 onClose: () =>
                                 {
                                     Enter<InGameState>();
                                     //通期ストアシリアルを入力後にお知らせ数をリクエストする
                                     new PresentCount().RequestWithRetry<NoticeModel>((error, model) =>
                                     {
                                         if (!error.hasError)
                                         {
                                             manager.loginUserModel.notice = model.notice;
                                         }
                                     },
                                     3,
                                     0);
                                 }));
        }

        #region Finalize

        private void DestroyWebview()
        {
            // Guarded for when no panel has been shown yet.
            if (m_panel != null) m_panel.DestroyWebView();
        }

        protected override void LeaveImpl()
        {
            DestroyWebview();
            NativeReceiver.Instance.OnBuyItem -= ResumeItem;
        }

        #endregion
    }
}
