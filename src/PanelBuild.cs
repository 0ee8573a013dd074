/*
 * Builds a store panel that shows a spinner menu of category groups and fills a scrolling list
 * with tabs for the chosen group: buildings, event items, stock items, gold items, trains, gacha,
 * or purchase products in exchange mode. BuildShow picks one enumerator per category type and
 * stores it in m_buildShowEnum; Update steps it every frame within a short time budget, and
 * ShowBuilding(category) can step it at once. Static fields keep the menu index, scroll position
 * and picked gacha across panel instances, so reopening the panel restores them. Purchases pass
 * through CheckCanPurchase before the product's Purchase runs, and OnBuyItem refreshes the user's
 * gold once the native side reports a purchase. Tutorial lock methods disable the panel's
 * colliders and limit which item Select accepts.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.President.ViewModels;
using President;
using President.Binders;
using President.Grid;
using President.Models;
using President.Models.Apis;
using President.Models.Defs;
using President.Models.WebPage;
using President.Tutorial;
using President.Tweening;
using President.ViewModels;
using President.Views;

[UnselectGrid]
[HideOthers]
public class PanelBuild : Panel
{
	// === 追加
	// Gachaの位置
	public GameObject GachaContext;
	/// <summary>
	/// Captured in Awake only when both the lock scene and its people condition are found;
	/// otherwise it keeps its zero default. BuildShowGacha uses it when no single gacha was picked
	/// from the list.
	/// </summary>
	Vector3 GachaContextPositionOrigin;
	/// <summary>
	/// Position BuildShowGacha uses instead when s_gachaModel holds a gacha picked from the list.
	/// </summary>
	Vector3 GachaContextPositionNew = new Vector3(-67f, 0f, 0f);
	
	public GameObject BuildingMenu;        // メニュータブ
	public GameObject BuildingContext;     // 建物タブ
	public Scroller BuildingList;
	/// <summary>
	/// Width and offset passed to the scroller for every building, stock and purchase tab.
	/// </summary>
	public float BuildingTabWidth = 170f;  // 建物タブの幅
	public Vector3 BuildingTabOffset = new Vector3(40f, 0f, 0f);  // タブのオフセット
	/// <summary>
	/// Event tabs get a wider slot and their own offset, and gacha list tabs use the next pair.
	/// </summary>
	public float EventTabWidth = 420f;
	public Vector3 EventTabOffset = new Vector3(-85f, 0f, 0f);
	public float GachaTabWidth = 350f;
	public Vector3 GachaTabOffset = new Vector3(-200f, 0f, 0f);

	// === 資料請求
	public GameObject ExchangeContext;     // 交換タブ
	/// <summary>
	/// Filled by BuildShowExchange through AddPurchaseTab; cleared whenever exchange mode is
	/// entered.
	/// </summary>
	public Scroller ExchangeList;          // 交換リスト

	public UIAnimationParameter Animation;

	/// <summary>
	/// Static so it outlives the panel: when set, BuildShow in the GACHAEVENT group (new UI) jumps
	/// straight to this gacha instead of listing all of them. SelectGacha sets it; Close and
	/// CloseExchange clear it.
	/// </summary>
	private static GachaModel s_gachaModel;
    public event Action OnSelect;
    public event Action OnSelectGacha;
    public event Action OnGoldTos;
    public event Action OnTerm;
    public event Action OnComTrans;
    public event Action OnPayment;
    public event Action<int> OnGachaRule;
    public event Action<StoreCategoryGroupDef> OnChangeCategory;

    public event Action<string> OnShowNews;

    /// <summary>
    /// Prefab loaded lazily on the first AddBuildingTab show callback and reused afterwards.
    /// </summary>
    GameObject m_buildingTab;
    GameObject m_chargeTab;

    StoreViewModel m_model;
    /// <summary>
    /// The build currently running. Assigning a new enumerator drops the old one unfinished, so
    /// switching menus mid-build stops adding the old category's tabs.
    /// </summary>
    IEnumerator m_buildShowEnum;

    /// <summary>
    /// Index into m_model.menuCategoryGroups; static, so it survives reopening the panel. BuildShow
    /// resets it to 0 when it is past the end.
    /// </summary>
    static int s_menuIndex;
    /// <summary>
    /// Saved in OnPanelHided and passed back to the list on the next show when it is nonzero and
    /// the saved menu index is above 0.
    /// </summary>
    static float s_scroll;
    static float s_scrollSize;

    PanelWebView m_panelWebView;

    /// <summary>
    /// ビルドをクリックしたら設定されます
    /// </summary>
    public StoreItemViewModel selectedItem { get; private set; }

    /// <summary>
    /// ガシャをクリックしたら設定されます
    /// </summary>
    public GachaViewModel selectedGacha
    {
        // Reads the model built in OnPanelShowing, so it has a value only after the panel was
        // shown and a gacha build bound one.
        get
        {
            return m_model.gacha;
        }
    }

	public ViewModel model
	{
		get
		{
			return m_model;
		}
	}

    /// <summary>
    /// True only when the lock scene exists, the user has not finished it, it is not the tutorial
    /// scene now running, and the OPEN_GACHA feature is available. While that tutorial scene itself
    /// runs, gacha stays open.
    /// </summary>
    public bool isGachaLocked
    {
        get
        {
            return
                m_gachaLockScene != null &&
                !m_gachaLockScene.IsFinish(SingletonBehaviour<GridFacade>.Instance.currentUser) &&
                !SingletonBehaviour<TutorialController>.Instance.IsCurrentScene(m_gachaLockScene) &&
                SingletonBehaviour<GridFacade>.Instance.features[FeatureType.OPEN_GACHA].isAvailable;
        }
    }

    /// <summary>
    /// People count read from the lock scene's PeopleCondition; gacha builds report it as
    /// m_itemOpenExp while gacha is locked.
    /// </summary>
    int m_gachaLockPeople;
    SceneDef m_gachaLockScene;

    /// <summary>
    /// Server gacha list cached for one showing: OnPanelShowing clears it, the first gacha build
    /// fetches it, and later gacha builds reuse it.
    /// </summary>
    GachaListModel m_gachaList;

    /// <summary>
    /// The scale tween running now; each scroll handler stops it before starting its own so two
    /// tweens never write the tab scales at once.
    /// </summary>
    TweeningContext<float> m_scrollAnimation = null;

    /// <summary>
    /// Collected once in Awake, so it holds only colliders found then; tutorialAllLocker disables
    /// exactly these.
    /// </summary>
    BoxCollider[] m_selfColliders;

    /// <summary>
    /// パネル初期化
    /// </summary>
    protected void Awake()
    {
        m_selfColliders = GetComponentsInChildren<BoxCollider>();

        BuildingList.OnStartScroll += OnStartScroll;
        BuildingList.OnEndScroll += OnEndScroll;
        // Removed again in OnDestroy, so the singleton keeps no handler for a destroyed panel.
        SingletonBehaviour<NativeReceiver>.Instance.OnBuyItem += this.OnBuyItem;

        // The lock scene is looked up by name. Either early return skips capturing
        // GachaContextPositionOrigin, and if the people condition is missing the scene is still
        // kept, so isGachaLocked can be true with m_gachaLockPeople at 0.
        if (m_gachaLockScene == null)
        {
            m_gachaLockScene = Def<SceneDef>.GetAll().FirstOrDefault(x => x.name == "TUTORIAL_ROULETTE_INSTRUCTION");

            if (m_gachaLockScene == null)
                return;

            var peopleCondition = m_gachaLockScene.conditions.OfType<PeopleCondition>().FirstOrDefault();


            if (peopleCondition == null)
                return;

            // The condition value is cast to int, dropping any fraction.
            m_gachaLockPeople = (int)peopleCondition.value;
            GachaContextPositionOrigin = GachaContext.transform.localPosition;
        }

    }

    protected void OnDestroy()
    {
        SingletonBehaviour<NativeReceiver>.Instance.OnBuyItem -= this.OnBuyItem;
    }

    /// <summary>
    /// 建物リストスクロール
    /// </summary>
	void OnStartScroll ()
	{
	    if (m_scrollAnimation != null)
	    {
	        m_scrollAnimation.Stop();
	    }

	    // Tweens x from 0 to 1 over 0.5 s and squeezes the x scale of every list object from 1
	    // toward 0.8, so at x = 0.5 the scale is (0.9, 1, 1). The easeOutBack curve can pass
	    // slightly beyond the end value before settling.
	    m_scrollAnimation = this.Tween01()
	        .Duration(0.5f)
	        .OnUpdate((x) =>
	        {
	            var scale = Vector3.Lerp(Vector3.one, new Vector3(0.8f, 1, 1), x);

	            foreach (var obj in this.BuildingList.GetObjects())
	            {
	                obj.transform.UpdateLocalScale(scale);
	            }
	        })
	        .Curve(Methods.easeOutBack)
	        .Invoke();
	}

    /// <summary>
    /// 建物リスト停止
    /// </summary>
	void OnEndScroll ()
	{
	    if (m_scrollAnimation != null)
	    {
            m_scrollAnimation.Stop();
	    }

	    // Mirror of OnStartScroll: restores the x scale from 0.8 to 1 over a slower 0.7 s.
	    m_scrollAnimation = this.Tween01()
	        .Duration(0.7f)
	        .OnUpdate((x) =>
	        {
	            var scale = Vector3.Lerp(new Vector3(0.8f, 1, 1), Vector3.one, x);
	            
	            foreach (var obj in this.BuildingList.GetObjects())
	            {
	                obj.transform.UpdateLocalScale(scale);
	            }
	        })
	        .Curve(Methods.easeOutBack)
	        .Invoke();
	}

    /// <summary>
    /// パネル破棄
    /// </summary>
	protected override void Discard ()
	{
	    // Releases the list's pooled content and the menu spinner binder when the panel is
	    // discarded.
	    BuildingList.Discard();
		BuildingMenu.GetComponent<SpinnerBinder>().Discard();
	}


    /// <summary>
    /// パネル表示開始
    /// </summary>
	protected override void OnPanelShowing()
	{
	    // A saved index of 0 or less also throws away the saved scroll. For example, hiding at
	    // menu 0 with scroll 300 starts the next show at scroll 0.
	    if (s_menuIndex <= 0)
	    {
	        s_menuIndex = 0;
            s_scroll = 0f;
	    }

        // Forces a fresh gacha list fetch once per showing.
        m_gachaList = null;

        // m_initExchange comes from ShowGold. In exchange mode the legal and rule links open web
        // views here; otherwise they are forwarded to this panel's public events. OnPanelHided
        // removes the OnOpenTerm handler chosen by the same flag, so the flag must not change
        // while the panel is shown.
        if (m_initExchange)
        {
            GetComponent<BindingContext>().SetViewModel(new WalletViewModel(SingletonBehaviour<GridFacade>.Instance.currentUser));
            m_model = new StoreViewModel(SingletonBehaviour<GridFacade>.Instance.currentUser, this);
            m_model.isShowTerms = true;
            GetComponent<BindingContext>().SetViewModel(m_model);
            m_model.OnGoldTos += () => ShowWebView(new GoldTOS());
            m_model.OnComTrans += () => ShowWebView(new CommercialTransactions());
            m_model.OnPayment += () => ShowWebView(new FundSettlement());
            m_model.OnGachaRule += () => ShowWebView(new GachaRule(m_model.gacha.model.id));
			SingletonBehaviour<NativeReceiver>.Instance.OnOpenTerm += OpenTerm;
        }
        else
        {
            // Puts the spinner back on the saved menu at once before the category is rebuilt.
            BuildingMenu.GetComponent<Spinner>().ScrollTo(s_menuIndex, true);

            m_model = new StoreViewModel(SingletonBehaviour<GridFacade>.Instance.currentUser, this);
            m_model.OnGoldTos = () => this.OnGoldTos.SafeInvoke();
            m_model.OnComTrans = () => this.OnComTrans.SafeInvoke();
            m_model.OnPayment = () => this.OnPayment.SafeInvoke();
            m_model.OnGachaRule = () => this.OnGachaRule.SafeInvoke(m_model.gacha.model.id);
			SingletonBehaviour<NativeReceiver>.Instance.OnOpenTerm += InvokeOpenTerm;

		    // A saved scroll of exactly 0 leaves the list at its default position.
		    if (Math.Abs(s_scroll) > 0f)
		    {
		        this.BuildingList.SetDefaultPos(s_scroll, s_scrollSize);
		    }

            GetComponent<BindingContext>().SetViewModel(m_model);
            // No tab is highlighted on a plain show; only ShowBuilding(IStoreDef) sets a highlight
            // target.
            m_highlightBuilding = null;
            BuildShow(null);
        }

        // Called last so the base panel logic runs after the view model is bound and the first
        // build is queued.
        base.OnPanelShowing();
    }

	public void OpenTerm()
	{
		ShowWebView(new TermsOfService());
	}

	public void InvokeOpenTerm()
	{
		this.OnTerm.SafeInvoke();
	}

    /// <summary>
    /// Close and back both destroy the web view and hide its panel. m_panelWebView always holds the
    /// most recent one, and the page setup runs only after that panel reports it is shown, with an
    /// empty message callback.
    /// </summary>
    void ShowWebView(IWebPage page)
    {
        var viewModel = new WebViewViewModel(page.title);
        viewModel.OnRequestClose += () =>
        {
            m_panelWebView.DestroyWebView();
            m_panelWebView.Hide();
        };
        viewModel.OnRequestBack += () =>
        {
            m_panelWebView.DestroyWebView();
            m_panelWebView.Hide();
        };

        m_panelWebView = SingletonBehaviour<PanelManager>.Instance.Show<PanelWebView>(page.panelPrefab, viewModel);

        m_panelWebView.PanelShowed += () =>
        {
            President.App.MainStates.SetUpStates.WebViewState.WebViewSetUp(m_panelWebView, page, msg => { });
        };
    }

    /// <summary>
    /// パネル表示終了
    /// </summary>
    protected override void OnPanelHided(bool temporary)
    {
        // Saves the list scroll for the next OnPanelShowing, even when the panel was in exchange
        // mode.
        s_scroll = this.BuildingList.ScrollPosition.x;
        s_scrollSize = this.BuildingList.ScrollSize;
        
        if (m_initExchange)
		{
			SingletonBehaviour<NativeReceiver>.Instance.OnOpenTerm -= OpenTerm;
		}
		else
		{
			SingletonBehaviour<NativeReceiver>.Instance.OnOpenTerm -= InvokeOpenTerm;
		}

        base.OnPanelHided(temporary);
    }

    /// <summary>
    /// パネルを閉じる
    /// </summary>
    protected void Close()
    {
        // Clearing s_gachaModel makes the next gacha visit start at the gacha list instead of the
        // last picked gacha.
        Debug.Log("Close");
        s_gachaModel = null;

        isDontRebootable = false;

		// The list is frozen before Hide, so OnPanelHided reads the scroll position from the
		// frozen list.
		BuildingList.Freeze();
        Hide();
    }

	/// <summary>
	/// リストを表示
	/// </summary>
	protected override void Update()
	{
		// Steps the build within a budget of about one frame at 60 fps. A ForceYield ends the
		// stepping for this frame, used while waiting on a server reply. A plain yield keeps
		// stepping while the timer lasts, so several tabs can be added in one frame.
		var timer = new DispatchingTimer(1f / 60f, 1);

        while (m_buildShowEnum != null && timer.IsValid)
        {
            bool iterated = m_buildShowEnum.MoveNext();
            if (!iterated)
                m_buildShowEnum = null;
            else if (m_buildShowEnum.Current is ForceYield)
                break;
        }

		base.Update();
	}

    protected LevelDef userLevel
    {
        get
        {
            UserModel user = GridFacade.Instance.currentUser;
            return user.effectiveLevel;
        }
    }

    #region Exchange

    // 資料請求
    IEnumerator BuildShowExchange(Action callback = null)
    {
        // Asks the server whether the normal set is in its sale period before listing products. On
        // an error inPeriod1 stays false, so that product is left out.
        bool completed = false;
		bool inPeriod1 = false;
		InPeriodPurchase.Type type;

		// jp.zalritro.nepoken.IOS-app.common.s-set01
		type = InPeriodPurchase.Type.NormalSet;
		Singleton<HttpManager>.I.InPeriodPurchase(type, (e, m) => {
			if (!e.hasError) {
				inPeriod1 = m.result;
			}
            completed = true;
        });
        // ForceYield makes Update stop stepping for the frame while the reply is pending.
        while (!completed) { yield return new ForceYield(); }

		// Every product in the purchase list gets a tab except the period-limited one when it is
		// out of period.
		foreach (PurchaseModel purchase in Singleton<PurchaseListManager>.I.purchaseList) {
			if (purchase.productId == "jp.zalritro.nepoken.IOS-app.common.s-set01") {
				if (!inPeriod1) {
					continue;
				}
			}

            AddPurchaseTab(purchase);

            yield return 0;
        }

        if (callback != null) { callback(); }
	}

    /// <summary>
    /// m_itemNum 0 means the category is closed (isCategoryClosed); builds set it to 1 or count
    /// shown items. m_itemOpenExp is the people count shown for when a closed category opens,
    /// defaulting to 1000.
    /// </summary>
    int m_itemNum = -1;
    long m_itemOpenExp = 1000;

    /// <summary>
    /// Passed to the birth date panel that CheckCanPurchase opens.
    /// </summary>
    Panels m_panels = new Panels();//ペアレンタルチェックで使用する

    public void AddPurchaseTab(PurchaseModel purchase)
    {
        if (m_chargeTab == null)
        {
            m_chargeTab = Resources.Load("Panels/ChargeTab") as GameObject;
        }

		var model = purchase;
		// Purchase tabs reuse the building tab width and offset.
		var tab = ExchangeList.AddObject(m_chargeTab, this.BuildingTabWidth, this.BuildingTabOffset);
		var exchange = tab.GetComponent<ExchangeTab>();
		exchange.Initialize(purchase);

		// 資料請求
		exchange.m_model.OnPurchase += () => {
			this.Lock();
			StartCoroutine(CheckCanPurchase(exchange.m_model.productId,
				(isEnabled) => {
					if (isEnabled) {
						model.Purchase("PanelBuild");
					} else {
						Close();
					}
					this.Unlock();
			}));
		};
    }

    /// <summary>
    /// 購入可能かどうかを確認する
    /// </summary>
    /// <param name="productId">商品ID</param>
    /// <param name="onComplete">購入可能ならtrueで呼ばれる</param>
    /// <returns></returns>
    public IEnumerator CheckCanPurchase(string productId, Action<bool> onComplete)
    {
        // Checks run in order: birth date input, the purchase flag on the birth data, the parental
        // password when security is on, then the server check. Each refusal ends the coroutine
        // with onComplete(false) after any dialog.
        bool canPurchase = false;
        bool completed = false;
        bool isOverUse = false; // オーバーユースフラグ

        //設定状態を確認して、ペアレンタルチェックを実行する
        var setting = SingletonBehaviour<President.App.Main>.Instance.settingModel;

        //生年データが未設定の場合は入力してもらう
        if (!Session.current.user.birth.isSetBirthday)
        {
            // The flag is cleared by OnBirthFinished, and the loop polls it once a frame.
            m_showingBirthPanel = true;
            GameUI.Instance.OnBirthFinished += OnBirthFinished;
            GameUI.Instance.ShowBirthDescriptionPanel(m_panels);

            while (m_showingBirthPanel) { yield return null; }

            GameUI.Instance.OnBirthFinished -= OnBirthFinished;

            //生年月日が設定されていない場合は機能を終了する
            if (!Session.current.user.birth.isSetBirthday)
            {
                this.Unlock();
                yield break;
            }
        }
        // Refused here before any parental or server check.
        if (!Session.current.user.birth.canPurchase)//購入不可フラグ
        {
            GameUI.Instance.ShowAlertDialog(GameString.GetString(Message.Common_msg.ERR_GOLD_CHARGE_IS_NOT_ENABLED),
                () => onComplete(false));

            yield break;
        }

        if (setting.enableSecurity)
        {
            bool parentCheckPanel = true;
            bool check = false;
            GameUI.Instance.ShowCheckParentPassword(
                (success) =>
                {
                    parentCheckPanel = false;
                    check = success;
                });
            // Waits once a frame until the password dialog reports its result.
            while (parentCheckPanel) { yield return null; }

            if (!check)
            {
                onComplete(false);
                yield break;
            }
        }

        // Shown when the server refuses with a reason the switch does not match.
        string reasonMsg = "Unknown Error";

        Singleton<HttpManager>.I.CanPurchase(productId, Native.GetMarketType(), (e, m) =>
        {
            if (!e.hasError)
            {
                // Only a result of exactly 1 allows the purchase.
                canPurchase = m.result == 1;

                if (!canPurchase)
                {
                    switch (m.reason)
                    {
                        //このユーザーでは購入機能が使えません
                        case "ERR_GOLD_CHARGE_IS_NOT_ENABLED":
                            reasonMsg = GameString.GetString(Message.Common_msg.ERR_GOLD_CHARGE_IS_NOT_ENABLED);
                            break;
                        //購入上限オーバー
                        case "ERR_GOLD_OVER_LIMIT_OF_CHARGE":
                            reasonMsg = GameString.GetString(Message.Common_msg.ERR_GOLD_OVER_LIMIT_OF_CHARGE);
                            break;
                        // Overuse is the one refusal the user can override; the flag turns the
                        // alert into a confirm panel below.
                        case "ERR_GOLD_OVER_LIMITTER_OVERUSE":
                            reasonMsg = GameString.GetString(Message.Common_msg.OVERUSE_STOPPER_ACTION);
                            isOverUse = true;
                            break;
                        //安全ロックパスワードではありません
                        case "ERR_GOLD_SAFETY_LOCK_PASSWORD_IS_NOT_VALID":
                            reasonMsg = GameString.GetString(Message.Common_msg.ERR_GOLD_SAFETY_LOCK_PASSWORD_IS_NOT_VALID);
                            break;
                        //期間外の購入だった
                        case "ERR_GOLD_OUT_PERIOD_PURCHASE":
                            reasonMsg = GameString.GetString(Message.Common_msg.OUT_PERIOD_PURCHASE);
                            break;
                        default:
                            break;
                    }
                }
            }
            else
            {
                // On a transport error the error's own message is shown, and canPurchase stays
                // false.
                reasonMsg = e.message;
            }
            completed = true;
        });

        // This coroutine runs under StartCoroutine, not Update, so each yield waits one frame.
        while (!completed) { yield return 0; }

        if (!canPurchase)
        {
            // Confirming the overuse message calls onComplete(true), so the purchase goes ahead;
            // cancelling calls onComplete(false).
            if (isOverUse)//オーバーユースの場合は購入可能かどうか選ばせる
            {
                GameUI.Instance.ShowConfirmPanel(reasonMsg,
                    () => onComplete(true),
                    () => onComplete(false));
            }
            else//そうでない場合はそのまま閉じる
            {
                GameUI.Instance.ShowAlertDialog(reasonMsg,
                    () => onComplete(false));
            }
        }
        else
        {
            onComplete(canPurchase);
        }
    }

    private bool m_showingBirthPanel = false;   //生年月日回答中フラグ

    private void OnBirthFinished()
    {
        m_showingBirthPanel = false;
    }

    /// <summary>
    /// ゴールド購入完了通知（サーバーから所持ゴールドを取得してUI更新）
    /// </summary>
	public void OnBuyItem(string productId)
	{
	    // Asks the server for the gold after the purchase of productId and sets it on the user.
	    // The success alert and view refresh happen only when the product is in the purchase list,
	    // but the panel closes on any successful reply. On an error nothing changes and the panel
	    // stays open.
	    var req = new CurrentGold();
	    req.productId = productId;
        req.Request((e, m) =>
        {
            if (!e.hasError)
            {
                var user = this.GetCurrentUser();
                user.SetGold(m);
                var item = Singleton<PurchaseListManager>.I.purchaseList.FirstOrDefault(p => p.productId == productId);
                if (item != null)
                {
                    GameUI.Instance.ShowAlertDialog(string.Format(GameString.GetString(Message.Common_msg.GOLD_PURCHASE),item.gold),() => { });

                    var bind = GetComponent<BindingContext>();
                    bind.viewModel.SetDirty();
                }
                this.Close();
            }
		});
	}
    #endregion

    #region Gacha

	/// <summary>
	/// Set only by ShowGold and not cleared here; OnPanelShowing and OnPanelHided branch on it.
	/// </summary>
	bool m_initExchange = false;

    /// <summary>
    /// 資料請求
    /// </summary>
    public void ShowExchangeCash()
    {
        // The reboot block is set even when the method returns early below.
        isDontRebootable = true;

        // Does nothing when the exchange view is already open or the USE_GOLD feature is
        // unavailable.
        if (this.ExchangeContext.activeSelf ||
            !SingletonBehaviour<GridFacade>.Instance.features[FeatureType.USE_GOLD].isAvailable
            )
        {
            return;
        }

        // Slides the menu to local x -521 over 1 s; CloseExchange moves it back to -290.
        iTween.MoveTo(BuildingMenu, iTween.Hash("x"   , -521,
                                              "time" , 1,
                                              "islocal", true));

        BuildingContext.SetActive(false);
        ExchangeContext.SetActive(true);
        ExchangeList.Clear();

        if (m_model != null)
        {
            m_model.gacha = null;
            m_model.isShowTerms = true;
            m_model.isBack = true;
            m_model.SetDirty();
        }

        // Update steps the new product build from the next frame.
        m_buildShowEnum = BuildShowExchange(null);
    }

    /// <summary>
    /// 資料請求閉じる
    /// </summary>
    protected void CloseExchange()
    {
        // 外に出す
        iTween.MoveTo(BuildingMenu, iTween.Hash("x"   , -290,
                                                "time" , 1,
                                                "islocal", true));

        // Leaves exchange view: clears the building list, resets the model flags, forgets the
        // picked gacha and rebuilds the current category.
        BuildingList.Clear();
        BuildingContext.SetActive(true);
        ExchangeContext.SetActive(false);

        if (m_model != null)
        {
            m_model.gacha = null;
            m_model.isShowTerms = false;
            m_model.isBack = false;
            m_model.SetDirty();
        }

        s_gachaModel = null;

        BuildShow(null);
    }

    /// <summary>
    /// Out-of-range indexes fall back to 0; for example with 5 groups a saved index of 7 shows
    /// group 0.
    /// </summary>
    void BuildShow(Action callback)
    {
        if (m_model.menuCategoryGroups.Count <= s_menuIndex)
        {
            s_menuIndex = 0;
        }

        var menu = m_model.menuCategoryGroups[s_menuIndex];

        if (menu.type == CategoryType.GACHA)    // ルーレット
        {
            m_buildShowEnum = BuildShowGacha(callback, GachaViewModel.GachaType.NORMAL);
        }
        else if (menu.type == CategoryType.GACHAEVENT)
        {
            // With the new gacha UI, the event gacha group opens the picked gacha directly when
            // one is stored, otherwise it lists all gachas.
            if (!GameUI.Instance.newGachaUI)
            {
                m_buildShowEnum = BuildShowGacha(callback, GachaViewModel.GachaType.EVENT);
            }
            else
            {
                if (s_gachaModel != null)
                {
                    this.SelectGacha(s_gachaModel);
                }
                else
                {
                    m_buildShowEnum = BuildShowGachaList(callback);
                }
            }
        }
        else if (menu.type == CategoryType.EVENT)
        {
            m_buildShowEnum = BuildShowEvent(callback);
        }
        else if (menu.type == CategoryType.GOLD)//資料請求
        {
			m_buildShowEnum = BuildShowGold(callback);
        }
        else if (menu.type == CategoryType.TRAIN)
        {
			m_buildShowEnum = BuildShowTrain(callback);
        }
        else if (menu.type == CategoryType.STOCK)
        {
			m_buildShowEnum = BuildShowStock(callback);
        }
        else
        {
            m_buildShowEnum = BuildShowCategory(callback);
        }

        // Fires right after the build is queued, before any tab has been added.
        if (OnChangeCategory != null)
        {
            OnChangeCategory(menu);
        }
    }

    /// <summary>
    /// Shows one gacha for the current group. When gacha is locked it sets m_itemNum to 0 so the
    /// category reads as closed, with the lock people count as its open value.
    /// </summary>
    IEnumerator BuildShowGacha(Action callback = null, GachaViewModel.GachaType type = GachaViewModel.GachaType.NORMAL)
    {
        bool completed = false;

        if (this.isGachaLocked)
        {
            this.m_itemNum = 0;
            this.m_itemOpenExp = this.m_gachaLockPeople;
            this.m_model.SetDirty();
            yield break;
        }

        this.m_itemNum = 1;
        this.m_model.SetDirty();

        // Fetches the list only if this showing has none cached yet.
        if (this.m_gachaList == null)
        {
            Singleton<HttpManager>.I.GachaList((e, m) =>
            {
                if (!e.hasError)
                {
                    this.m_gachaList = m;
                }
                else
                {
                    GameUI.Instance.ShowAlertDialog(e, () => { });
                }
                completed = true;
            });
            while (!completed) { yield return new ForceYield(); }
        }

        // If the fetch failed the build ends here and the callback is not called.
        if (this.m_gachaList == null)
        {
            yield break;
        }

        var menu = this.m_model.menuCategoryGroups[s_menuIndex];
        // Default choice: the gacha whose category group id matches the current menu group.
        var gacha = this.m_gachaList.gachas.FirstOrDefault(g => g.categoryGroupId == menu.id);

        // Replaces the stored gacha with the listed entry of the same id so its data is current;
        // if no entry matches, the stored one is used as it is.
        if (s_gachaModel != null)
        {
            // 最新のガチャ情報に差し替える
            foreach (var listed in this.m_gachaList.gachas)
            {
                if (s_gachaModel.id == listed.id)
                {
                    s_gachaModel = listed;
                }
            }
            gacha = s_gachaModel;
            GachaContext.transform.localPosition = GachaContextPositionNew;
        }
        else
        {
            GachaContext.transform.localPosition = GachaContextPositionOrigin;
        }

        // With no matching gacha no view model is bound, but the callback still runs.
        if (gacha != null)
        {
            this.m_model.gacha = new GachaViewModel(gacha, type, this.m_model);
            this.m_model.OnGacha = () => this.OnSelectGacha.SafeInvoke();
            this.m_model.SetDirty();
        }

        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Lists every gacha as a tab, with the same lock check and list fetch as BuildShowGacha.
    /// </summary>
    IEnumerator BuildShowGachaList(Action callback = null)
    {
        bool completed = false;

        if (this.isGachaLocked)
        {
            this.m_itemNum = 0;
            this.m_itemOpenExp = this.m_gachaLockPeople;
            this.m_model.SetDirty();
            yield break;
        }

        this.m_itemNum = 1;
        this.m_model.SetDirty();

        if (this.m_gachaList == null)
        {
            Singleton<HttpManager>.I.GachaList((e, m) =>
            {
                if (!e.hasError)
                {
                    this.m_gachaList = m;
                }
                else
                {
                    GameUI.Instance.ShowAlertDialog(e, () => { });
                }
                completed = true;
            });
            while (!completed) { yield return new ForceYield(); }
        }

        if (this.m_gachaList == null)
        {
            yield break;
        }

        // IDの降順にタブを並び替える
        this.m_gachaList.gachas.Sort((a, b) => b.id - a.id);

        foreach (GachaModel gacha in this.m_gachaList.gachas)
        {
            // Gacha id 1 never gets a tab in this list.
            if (gacha.id == 1) continue;	// ガチャ1(ルーレット)は除く
            AddGachaTab(gacha);
        }
    }

	void AddGachaTab (GachaModel gacha)
	{
		GameObject tab = null;

		var user = SingletonBehaviour<GridFacade>.Instance.currentUser;
		// The scroll content is created with the gacha as its context. The creation callback adds
		// an "animation" child; the show callback takes a pooled tab prefab and parents it under
		// the content's first child; the hide callback returns it to the cache. The shared tab
		// variable pairs each show with its hide.
		var dynamicContent = DynamicScrollContent.Acquire(
			(LayerMask)LayerMask.NameToLayer("GameUI"),
			"GachaTab",
			new Rect(-100, -100,200,200),
			gacha,
			new Action<GameObject>((tabGo) =>
			{
                var animation = new GameObject("animation");
                animation.transform.parent = tabGo.transform;
                animation.transform.localPosition = Vector3.zero;
            }),
			tabGo =>
			{
                var go = Resources.Load("Panels/GachaTab3") as GameObject;
                tab = (GameObject)Singleton<PrefabCache>.Instance.Acquire(go);
                //タブの表示物
				tab.SetActiveWeak(true);
				tab.transform.parent = tabGo.transform.GetChild (0);
				tab.transform.localPosition = Vector3.zero;
				tab.transform.localScale = Vector3.one;

				// Tabs bind an EVENT-type view model, and selecting one opens that gacha through
				// SelectGacha.
				var viewModel = new GachaViewModel(gacha, GachaViewModel.GachaType.EVENT,m_model);
				viewModel.OnSelect += () => this.SelectGacha(gacha);
				tab.GetComponent<BindingContext>().SetViewModel(viewModel);
			},
			tabGo =>
			{
                Singleton<PrefabCache>.Instance.Release(tab);
				tab.SetActiveWeak(false);
				tab.transform.parent = Singleton<PrefabCache>.Instance.invalidObjectRoot;
			},
			null);

		BuildingList.AddClonedObjectWithoutResetPosition(dynamicContent.gameObject, this.GachaTabWidth, this.GachaTabOffset);

		// Resets the content's first child and plays the panel's appear animation on it.
		var animationObject = dynamicContent.transform.GetChild(0);
		animationObject.transform.localPosition = Vector3.zero;
		var tabAnimation = Animation;
		tabAnimation.Play(animationObject.gameObject, 0, false, false, null);
	}

	/// <summary>
	/// Accepted when the item is the one the tutorial unlocked, when no tutorial lock is active, or
	/// when the item is land. Accepting also removes the item from the saved set of new store
	/// items. Stock tabs pass their own level; other tabs use the default 1.
	/// </summary>
	void Select(StoreItemViewModel vm, int level = 1)
	{
		if ((vm.item == m_unlockedItem) || !m_locked || (vm.item is StoreLandDef))  // m_unlockedItemはチュートリアル中のみ
		{
			this.selectedItem = vm;
			this.selectedItem.level = level;
			this.OnSelect.SafeInvoke();
			SingletonBehaviour<President.App.Main>.Instance.playerPrefsModel.newStoreItems.Remove(vm.item);
		}
	}

	/// <summary>
	/// Switches from the gacha list to one gacha: stores it in the static field so BuildShowGacha
	/// shows it at the alternate position, and clears the list first.
	/// </summary>
	void SelectGacha(GachaModel gacha)
	{
        isDontRebootable = true;

        iTween.MoveTo(BuildingMenu, iTween.Hash("x"   , -521,
                                              "time" , 1,
                                              "islocal", true));

        BuildingContext.SetActive(false);

        m_model.gacha = null;
        m_model.isShowTerms = false;
        m_model.isBack = true;
        m_model.SetDirty();

        BuildingList.Clear();

        s_gachaModel = gacha;

        m_buildShowEnum = BuildShowGacha(null, GachaViewModel.GachaType.EVENT);
	}

    #endregion

    #region BuildShow

	/// <summary>
	/// Gold items for the current group. The list is cleared only when the server returned data;
	/// each item's open condition text becomes the lock text and its description the time limit
	/// text.
	/// </summary>
	IEnumerator BuildShowGold(Action callback = null)
	{
		this.m_itemNum = 1;
		this.m_model.isShowTerms = true;
		this.m_model.SetDirty();

		var menu = this.m_model.menuCategoryGroups[s_menuIndex];
		bool completed = false;
		List<GoldStoreModel> stores = null;
		Singleton<HttpManager>.I.GetGoldStoreItems(menu.id, (m) =>
		{
			stores= m;
			completed = true;
		});
		while (!completed) { yield return new ForceYield(); }

		if (stores != null)
		{
			this.BuildingList.Clear();
			
			foreach (var store in stores)
			{
				AddBuildingTab(store.storeDef, store.openConditionText, store.description);
			}
		}

		if (callback != null)
		{
			callback();
		}
	}

    /// <summary>
    /// Stock items are requested for the session's current area id.
    /// </summary>
    IEnumerator BuildShowStock(Action callback = null)
    {
        this.m_itemNum = 1;
        this.m_model.SetDirty();

        bool completed = false;
        List<StockStoreModel> stores = null;
        Singleton<HttpManager>.I.GetStockStoreItems(Session.current.multiAreaId, (m) =>
        {
            stores = m;
            completed = true;
        });

        while (!completed) { yield return new ForceYield(); }

        foreach (var store in stores)
        {
            AddStockTab(store);
        }

        if (callback != null)
        {
            callback();
        }
    }

	/// <summary>
	/// Same pooled-tab pattern as AddGachaTab, binding a stock view model that selects with the
	/// item's level.
	/// </summary>
	void AddStockTab(StockStoreModel item)
	{
		GameObject tab = null;

		var user = SingletonBehaviour<GridFacade>.Instance.currentUser;
		var dynamicContent = DynamicScrollContent.Acquire(
			(LayerMask)LayerMask.NameToLayer("GameUI"),
			"EventTab",
			new Rect(-100, -100,200,200),
			item,
			new Action<GameObject>((tabGo) =>
			{
                var animation = new GameObject("animation");
                animation.transform.parent = tabGo.transform;
                animation.transform.localPosition = Vector3.zero;
            }),
			tabGo =>
			{
                var go = Resources.Load("Panels/StockTab") as GameObject;
                tab = (GameObject)Singleton<PrefabCache>.Instance.Acquire(go);
                //タブの表示物
				tab.SetActiveWeak(true);
				tab.transform.parent = tabGo.transform.GetChild (0);
				tab.transform.localPosition = Vector3.zero;
				tab.transform.localScale = Vector3.one;

                var ss = new StockStoreItemModel(item);

                var vm = new StockStoreItemViewModel(user, ss, SingletonBehaviour<GridFacade>.Instance.features);
                vm.OnSelect += () => this.Select(vm, ss.level);
				tab.GetComponent<BindingContext>().SetViewModel(vm);
			},
			tabGo =>
			{
                Singleton<PrefabCache>.Instance.Release(tab);
				tab.SetActiveWeak(false);
				tab.transform.parent = Singleton<PrefabCache>.Instance.invalidObjectRoot;
			},
			null);

		BuildingList.AddClonedObjectWithoutResetPosition(dynamicContent.gameObject, this.BuildingTabWidth, this.BuildingTabOffset);
	}

	/// <summary>
	/// 期間限定
	/// </summary>
	IEnumerator BuildShowEvent(Action callback = null)
	{
        this.m_itemNum = 1;
        this.m_model.SetDirty();

		StoreCategoryGroupDef menu = this.m_model.menuCategoryGroups[s_menuIndex];

        bool completed = false;

	    List<EventStoreModel> storeItems = null;

        Singleton<HttpManager>.I.GetEventStoreItems(menu.id, m =>
        {
            storeItems = m;
            completed = true;
        });

        while (!completed)
        {
            yield return new ForceYield();
        }
        
        foreach (var eventItem in storeItems)
        {
            GameObject tab = null;

            var user = SingletonBehaviour<GridFacade>.Instance.currentUser;
            var model = eventItem;
            var dynamicContent = DynamicScrollContent.Acquire(
                (LayerMask)LayerMask.NameToLayer("GameUI"),
                "EventTab",
                new Rect(-100, -100, 200, 200),
                eventItem,
                new Action<GameObject>((tabGo) =>
                {
                    var animation = new GameObject("animation");
                    animation.transform.parent = tabGo.transform;
                    animation.transform.localPosition = Vector3.zero;
                }),
                tabGo =>
                {
                    var go = Resources.Load("Panels/EventTab") as GameObject;
                    tab = (GameObject)Singleton<PrefabCache>.Instance.Acquire(go);
                    //タブの表示物
                    tab.SetActiveWeak(true);
                    tab.transform.parent = tabGo.transform.GetChild(0);
                    tab.transform.localPosition = Vector3.zero;
                    tab.transform.localScale = Vector3.one;

                    // The event tab's building data comes from the entry's first store item.
                    var buildingModel = eventItem.storeItems.First().storeDef as IBuildingStoreItem;
                    var vm = new EventStoreItemViewModel(user, eventItem, buildingModel, SingletonBehaviour<GridFacade>.Instance.features);
                    vm.OnSelect += () => this.Select(vm);
                    // Opening the announcement passes the entry's announcement URL to OnShowNews.
                    vm.OnSelectEventAnnouncement += () => this.OnShowNews.SafeInvoke(model.announcementUrl);
                    tab.GetComponent<BindingContext>().SetViewModel(vm);
                },
                tabGo =>
                {
                    Singleton<PrefabCache>.Instance.Release(tab);
                    tab.SetActiveWeak(false);
                    tab.transform.parent = Singleton<PrefabCache>.Instance.invalidObjectRoot;
                },
                null);

	        BuildingList.AddClonedObjectWithoutResetPosition(dynamicContent.gameObject, this.EventTabWidth, this.EventTabOffset);
	        // Starts at 1 because item 0 is already shown inside the event tab.
	        for (var i = 1; i < eventItem.storeItems.Count; i++)
	        {
	            var item = eventItem.storeItems[i];
                // Items not yet on sale are locked with their sale start time. On sale, an item is
                // locked with its open condition text only when its quantity is 0; for example
                // quantity 3 gives null and an unlocked tab.
                if (!item.storeDef.isSale)
                {
                    AddBuildingTab(item.storeDef, string.Format(GameString.GetString(Message.Common_msg.SALE_START_INFOMATION),item.storeDef.saleStartAt.FormatDateTime()));
                }
                else
                {
                    AddBuildingTab(item.storeDef, item.quantity != 0 ? null : item.openConditionText);
                }
            }
        }
        if (callback != null)
        {
            callback();
        }
	}

    /// <summary>
    /// Adds a tab for every StoreItemDef, one per step; SafeInvoke lets the callback be null.
    /// </summary>
    IEnumerator BuildShowTrain(Action callback = null)
    {
		IEnumerable<StoreItemDef> trains = Def<StoreItemDef>.GetAll();

        this.m_itemNum = 1;
        this.m_model.SetDirty();

        foreach (StoreItemDef train in trains)
        {
            AddBuildingTab(train);
            yield return 0;
        }

		// Calls the optional callback only when it was passed.
		callback.SafeInvoke();
    }

    /// <summary>
    /// Shows land and unblocked building stores of the current group whose required level is
    /// between 0 and the team's current level. Stores above that level only feed the lowest next
    /// level, stored in nextItem, and its people count becomes m_itemOpenExp. For example at level
    /// 5 with required levels 3, 7, 7 and 9, the level-3 store gets a tab, both level-7 stores go
    /// to nextItem, and the level-9 store is dropped.
    /// </summary>
    IEnumerator BuildShowCategory(Action callback = null)
    {
        this.m_itemNum = 0;

        LevelDef nextLevel = null;
        List<IStoreDef> nextItem = new List<IStoreDef>();
        List<IStoreDef> nextItem2 = new List<IStoreDef>();
        President.Range range = new President.Range(0, TeamModel.GetCurrentLevel(Session.current.user).value);
        
        StoreCategoryGroupDef menu = this.m_model.menuCategoryGroups[s_menuIndex];
        UserModel user = SingletonBehaviour<GridFacade>.Instance.currentUser;
		StoreLimitModel limit = SingletonBehaviour<GridFacade>.Instance.session.storeLimit;

		IEnumerable<IStoreDef> builds = Def<StoreBuildingDef>.GetAll()
				.Where((StoreBuildingDef b) => !limit.isBlocked(b))
				.Cast<IStoreDef>();
        IEnumerable<IStoreDef> stores = StoreLandDef.GetAll(user).Cast<IStoreDef>()
			.Concat(builds)
			.Where((IStoreDef store) => store.category.group.id == menu.id);

        foreach (var store in stores)
        {
            if (!range.Contains(store.requiredLevel.GetValue()))
            {
                if (nextLevel == null || nextLevel.value > store.requiredLevel.value)
                {
                    nextLevel = store.requiredLevel;
                    nextItem.Clear();
                    nextItem.Add(store);
                    this.m_itemOpenExp = nextLevel.people;
                }
                else if (nextLevel.value == store.requiredLevel.value)
                {
                    nextItem.Add(store);
                }
            }
            else
            {
                // The first in-range store switches the category from closed to open at once,
                // before its tab is added.
                if (++this.m_itemNum == 1)
                {
                    this.m_model.SetDirty();
                }

				var building = store as StoreBuildingDef;
				// A building the user can buy no more of is held back; its next buyable level
				// competes for the same nextLevel, and ties are gathered in nextItem2.
				if( building != null && user.GetBuyableNum(building.building, Session.current) <= 0 ) {
					LevelDef lv = LevelBuildingGroupDef.GetNextBuyableLevel(building.building, user, user.level);
					if( lv != null ) {
						if (nextLevel == null || nextLevel.value > lv.value)
						{
							nextLevel = lv;
							nextItem2.Clear();
							nextItem2.Add(store);

						    this.m_itemOpenExp = nextLevel.people;
						}
						else if (nextLevel.value == lv.value)
						{
							nextItem2.Add(store);
						}
					}
				} else {
                        AddBuildingTab(store);
                        yield return 0;
                    }
                }
			}

        // Next-level items are appended only when at least one store was in range; otherwise the
        // category shows closed with just the open value.
        if (this.m_itemNum > 0)
        {
            foreach (var item in nextItem)
            {
                AddBuildingTab(item);
            }
            foreach (var item in nextItem2)
            {
                AddBuildingTab(item);
            }
        }

        if (callback != null)
        {
            callback();
        }

        // Marks the model dirty at the end so the final item count and open value are shown.
        this.m_model.SetDirty();
    }

    /// <summary>
    /// True when the last build set m_itemNum to 0, either gacha locked or no store in range.
    /// </summary>
    public bool isCategoryClosed
    {
        get
        {
            return this.m_itemNum == 0;
        }
    }

    /// <summary>
    /// People count at which a closed category opens, as set by the last build.
    /// </summary>
    public long categoryOpenExp
    {
        get
        {
            return this.m_itemOpenExp;
        }
    }

    /// <summary>
    /// A non-null unlockCondition locks the tab with that text. Tabs are short while the current
    /// group is GOLD, and the tab matching m_highlightBuilding gets its highlight on.
    /// </summary>
    void AddBuildingTab(IStoreItem item, String unlockCondition = null, String timeLimitDesc = null)
    {
        Debug.Log(item.name);
        GameObject tab = null;

        var user = SingletonBehaviour<GridFacade>.Instance.currentUser;
        var dynamicContent = DynamicScrollContent.Acquire(
            (LayerMask)LayerMask.NameToLayer("GameUI"),
            "BuildingTab",
            new Rect(-100, -100,200,200),
            item,
            new Action<GameObject>((tabGo) =>
			{
                var animation = new GameObject("animation");
                animation.transform.parent = tabGo.transform;
                animation.transform.localPosition = Vector3.zero;
            }),
			tabGo =>
			{
                // Unity's object truth test, so a destroyed prefab reference is also reloaded.
                if (!m_buildingTab)
                {
                    m_buildingTab = Resources.Load("Panels/BuildingTab") as GameObject;
                }
                tab = (GameObject)Singleton<PrefabCache>.Instance.Acquire(m_buildingTab);
                //タブの表示物
				tab.SetActiveWeak(true);
				tab.transform.parent = tabGo.transform.GetChild (0);
				tab.transform.localPosition = Vector3.zero;
				tab.transform.localScale = Vector3.one;

                var building = tab.GetComponent<BuildingTab>();

				var vm = StoreItemViewModel.Create(user, item, SingletonBehaviour<GridFacade>.Instance.features);
				vm.timeLimitDesc = timeLimitDesc;
				vm.isShortTab = m_model.menuCategoryGroups[s_menuIndex].type == CategoryType.GOLD;
				vm.OnSelect += () => this.Select(vm);
				if (unlockCondition != null) {
					vm.Lock(unlockCondition);
				}
                building.GetComponent<BindingContext>().SetViewModel(vm);
                building.SetNamePosition(vm.isOther);
                building.SetHighlightActive(item == m_highlightBuilding);
                building.HighlightAnimator.GetComponent<ColorUpdate>().SetColor(Color.white);
            },
			tabGo =>
			{
                Singleton<PrefabCache>.Instance.Release(tab);
				tab.SetActiveWeak(false);
				tab.transform.parent = Singleton<PrefabCache>.Instance.invalidObjectRoot;
			},
			null);

		BuildingList.AddClonedObjectWithoutResetPosition(dynamicContent.gameObject, this.BuildingTabWidth, this.BuildingTabOffset);

		// Plays the same appear animation as the gacha tabs on the content's first child.
		var animationObject = dynamicContent.transform.GetChild(0);
		animationObject.transform.localPosition = Vector3.zero;
		var tabAnimation = Animation;
		tabAnimation.Play(animationObject.gameObject, 0, false, false, null);
	}

    #endregion

    #region Category/Menu/Gacha

    /// <summary>
    /// Ignored while a tutorial lock is on; otherwise it scrolls the spinner to the pressed item's
    /// index with animation.
    /// </summary>
    protected void OnMenu(Button b)
    {
        if (m_locked) return;

        Debug.Log("OnMenu " + b.name);
        var item = b.GetComponent<SpinnerItem>();
        var spinner = BuildingMenu.GetComponent<Spinner>();
        spinner.ScrollTo(item.index, false);
    }

    protected void Menu(int index)
    {
        Menu(index, null);
    }

    /// <summary>
    /// Saves the index, resets the gacha, terms and back flags, clears the list and starts the new
    /// category's build.
    /// </summary>
    void Menu(int index, Action callback)
    {
        Debug.Log("Menu " + index);

        s_menuIndex = index;
        m_model.gacha = null;
        m_model.isShowTerms = false;
        m_model.isBack = false;
        m_model.SetDirty();
        BuildingList.Clear();

        BuildShow(callback);
    }

    /// <summary>
    /// Same selection as ShowBuilding(category) but leaves the build entirely to Update.
    /// </summary>
    public void DontWaitShowCategory(StoreCategoryGroupDef category)
    {
        var index = m_model.menuCategoryGroups.FindIndex((x) => x.id == category.id);
		var spinner = BuildingMenu.GetComponent<Spinner>();
		spinner.ScrollTo(index, true);
		Menu(index, () => {
			return;
		});
    }

    /// <summary>
    /// Selects the category's menu entry at once and starts its build.
    /// </summary>
    public void ShowBuilding(StoreCategoryGroupDef category)
    {
        var index = m_model.menuCategoryGroups.FindIndex((x) => x.id == category.id);
		var spinner = BuildingMenu.GetComponent<Spinner>();
		spinner.ScrollTo(index, true);
		Menu(index, () => {
			return;
		});
		// Runs the build in this call until it finishes or waits for a server reply. A finished
		// enumerator is cleared so Update does not step it again; a waiting one is left to Update.
		while (m_buildShowEnum != null)
		{
			if (!m_buildShowEnum.MoveNext())
				m_buildShowEnum = null;
			else if (m_buildShowEnum.Current is ForceYield)
				break;
		}
    }

    /// <summary>
    /// Shows the category of the building's first store.
    /// </summary>
    public void ShowBuilding(BuildingDef building)
    {
        ShowBuilding(building.GetStores().First());
    }

    IStoreDef m_highlightBuilding;

    /// <summary>
    /// Highlights the given store and selects its group; once the build calls back, the list
    /// scrolls to the tab whose scroll content context is that store.
    /// </summary>
    public void ShowBuilding(IStoreDef item)
    {
        m_highlightBuilding = item;
        var index = m_model.menuCategoryGroups.FindIndex(x => x.id == m_highlightBuilding.category.group.id);
        var spinner = BuildingMenu.GetComponent<Spinner>();
        spinner.ScrollTo(index, true);
        var isBuilt = false;
        Menu(index, () =>
        {
            isBuilt = true;
        });

        if (m_highlightBuilding != null)
        {
            this.InvokeAfterCoroutine(
                this.WaitUntil(() => isBuilt),
                () =>
                {
                    var itemIndex = this.BuildingList.FindIndex(x => x.obj.GetDynamicScrollContext() == m_highlightBuilding);
                    this.BuildingList.ScrollTo(itemIndex, true);
                });
        }
    }

	/// <summary>
	/// Always opens the model's gacha category index.
	/// </summary>
	public void ShowGacha(int index = 1)
	{
		var spinner = BuildingMenu.GetComponent<Spinner>();
		int ind = m_model.gachaCategoryIndex;
		spinner.ScrollTo(ind, true);
		Menu(ind, null);
	}

	/// <summary>
	/// Scrolls the spinner and rebuilds for the given menu index with no callback.
	/// </summary>
	public void ShowIndex(int menuIndex)
	{
		var spinner = BuildingMenu.GetComponent<Spinner>();
		spinner.ScrollTo(menuIndex, true);
		Menu(menuIndex, null);
	}

    #endregion


	/// <summary>
	/// Enters exchange mode: hides the menu and building views, sets m_initExchange so the next
	/// showing binds the wallet and opens legal pages in web views, and queues the product build.
	/// </summary>
	public void ShowGold() {
		m_initExchange = true;
		isDontRebootable = true;
		BuildingMenu.SetActive(false);
		BuildingContext.SetActive(false);
		ExchangeContext.SetActive(true);
		ExchangeList.Clear();
		
		if (m_model != null) {
			m_model.gacha = null;
			m_model.isShowTerms = true;
			m_model.isBack = true;
			m_model.SetDirty();
		}
		
		m_buildShowEnum = BuildShowExchange(null);
	}

    #region チュートリアルロック

    /// <summary>
    /// Disables every panel collider and the "TutorialItem" marker's collider, and records the
    /// single item Select still accepts.
    /// </summary>
    public void tutorialLocker(IStoreItem item)
    {
        tutorialAllLocker();
        TransformMarker marker = TransformMarker.Retrieve("TutorialItem");
        marker.GetComponent<BoxCollider>().enabled = false;
        m_unlockedItem = item;
    }

    /// <summary>
    /// Same lock as tutorialLocker(item) but keeps the previously recorded unlocked item.
    /// </summary>
    public void tutorialInfoLocker(StoreBuildingDef item)
    {
        tutorialAllLocker();
        TransformMarker marker = TransformMarker.Retrieve("TutorialItem");
        marker.GetComponent<BoxCollider>().enabled = false;
    }

	public void tutorialLocker() {
		tutorialAllLocker();
		TransformMarker marker = TransformMarker.Retrieve("TutorialItem");
		marker.GetComponent<BoxCollider>().enabled = false;
	}

    /// <summary>
    /// Sets m_locked, which blocks OnMenu and restricts Select.
    /// </summary>
    void tutorialAllLocker()
    {
        foreach (var collider in m_selfColliders)
        {
            collider.enabled = false;
        }
        m_locked = true;
    }

    #endregion

    /// <summary>
    /// Compared by reference in Select; null unless a tutorial lock recorded an item.
    /// </summary>
    IStoreItem m_unlockedItem = null;
    bool m_locked = false;

    public void ClosePanel()
    {
        Close();
    }
}
