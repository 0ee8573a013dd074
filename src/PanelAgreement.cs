/*
 * Shows a name-entry panel where the player must agree before OK becomes usable, then submits the
 * chosen name through a RenameManager attached to the input text object. Start shows the disabled
 * OK button and fills the field from the session user's name, and OnAgree swaps which OK button is
 * visible. OnOk either closes without a request (rename mode with an unchanged name), renames
 * directly when no gold is needed, or asks for gold confirmation first. ChangeName checks the
 * price can be paid, then locks the panel until the request succeeds or fails. Set isChangeFree
 * and freeCount before isNeedGold, because its setter reads them.
 */
using UnityEngine;
using System;
using President;
using President.App;
using President.Grid;
using President.Models;
using President.Views;

[HideOthers, UnselectGrid]
public class PanelAgreement : BasicPanel
{
	[SerializeField]
	Button	m_buttonOk;
	[SerializeField]
	Button	m_buttonDisabledOk;
	[SerializeField]
	TextMesh	m_inputText;
	[SerializeField]
	GameObject m_cursor;
	[SerializeField]
	GameObject m_DialogText1;
	[SerializeField]
	GameObject m_DialogText2;
	[SerializeField]
	GameObject m_DialogText3;
	
	[SerializeField]
	tk2dTextMesh m_userGold;
	[SerializeField]
	tk2dTextMesh m_needGold;
	private long m_needGoldl;
	[SerializeField]
	GameObject m_baseObject;
	[SerializeField]
	GameObject m_normalObject;
	[SerializeField]
	GameObject m_goldObject;
	private bool m_isNeedGold;
	private string m_inputName;
	private Panel m_goldConfirmPanel;
	private RenameManager	m_rename;
	private bool dontRequestSameName;
	private System.Action m_onHide;
	private bool m_isChangeFree = true;

	/////////////////////////////////////////////////////////////////////////
	// @event
	/////////////////////////////////////////////////////////////////////////
	public event System.Action OnHide
	{
		add
		{
			this.m_onHide += value;
		}
		remove
		{
			this.m_onHide -= value;
		}
	}


	/////////////////////////////////////////////////////////////////////////
	// @public
	/////////////////////////////////////////////////////////////////////////
	public long currentGold{
		// Write-only: formats the value with the same format string that needGold uses.
		set{
			string parsentText = string.Format(
				GameString.GetString(Message.Common_msg.BUILDING_INFO_REMAIN_FORMAT),
				value);
			m_userGold.SetText(parsentText);
		}
	}
	
	public long needGold {
		get
		{
			return m_needGoldl;
		}
		// The stored amount drives OnOk and ChangeName; zero or less skips the gold confirmation.
		set{
			m_needGoldl = value;
			string parsentText = string.Format(
				GameString.GetString(Message.Common_msg.BUILDING_INFO_REMAIN_FORMAT),
				value);
			m_needGold.SetText(parsentText);
		}
	}
	public bool isChangeFree {
		set {
			m_isChangeFree = value;
		}
	}
	public bool isNeedGold
	{
		// Shows either the normal or the gold object. Only in the non-gold case are the base moved
		// and the dialog texts chosen: text 2 when the change is free; otherwise text 3 if
		// m_freeCount is exactly 1, and text 1 for any other count, including the default -1.
		set
		{
			m_isNeedGold = value;
			
			if(m_normalObject != null){
				m_normalObject.SetActive(!m_isNeedGold);
			}
			if(m_goldObject != null){
				m_goldObject.SetActive(m_isNeedGold);
			}
			if(!m_isNeedGold && m_baseObject != null){
				m_baseObject.transform.localPosition = new Vector3(
						0,
						15f,
						0);
				
				if(m_DialogText2)
					m_DialogText2.SetActive(m_isChangeFree);
				
				if(m_DialogText1) {
					if(m_freeCount != 1 && !m_isChangeFree) {
						m_DialogText1.SetActive(true);
					} else {
						m_DialogText1.SetActive(false);
					}
				}
				
				if(m_DialogText3) {
					if(m_freeCount == 1 && !m_isChangeFree) {
						m_DialogText3.SetActive(true);
					} else {
						m_DialogText3.SetActive(false);
					}
				}
			}
		}
	}
	/// <summary>
	/// Stays -1 until freeCount is set, and is passed unchanged to RenameManager.Request.
	/// </summary>
	private int m_freeCount = -1;
	public int freeCount
	{
		set
		{
			m_freeCount = value;
		}
	}

	public Panel goldConfirmPanel
	{
		get { return m_goldConfirmPanel; }
	}

	/////////////////////////////////////////////////////////////////////////
	// @public
	/////////////////////////////////////////////////////////////////////////
	public void InitializeAsRename()
	{
		// Adds the component only if it is missing, so Start reuses one added here.
		if(!m_rename) {
			m_rename = m_inputText.gameObject.AddComponent<RenameManager>();
		}
		m_rename.InitializeAsRename();
		// Turns on the unchanged-name shortcut in OnOk.
		dontRequestSameName = true;
	}
	/////////////////////////////////////////////////////////////////////////
	// @private
	/////////////////////////////////////////////////////////////////////////

	//Start
	protected void Start()
	{
		// Begins in the not-agreed state until OnAgree(true) swaps the buttons.
		if (m_buttonOk) {
			m_buttonOk.gameObject.SetActive (false);
		}
		if (m_buttonDisabledOk) {
			m_buttonDisabledOk.gameObject.SetActive (true);
		}

        if(!m_rename) {
            m_rename = m_inputText.gameObject.AddComponent<RenameManager>();
        }
		// Goes through SetUserNameText, so control characters are stripped and an empty name falls
		// back to the grid user's name.
		SetUserNameText(President.Models.Session.current.user.name);
		base.Start ();
	}

	//同意時のコールバック
	protected void OnAgree(bool agree)
	{
		if (m_buttonOk) {
			m_buttonOk.gameObject.SetActive (agree);
		}
		if (m_buttonDisabledOk) {
			m_buttonDisabledOk.gameObject.SetActive (!agree);
		}
	}
	//リンククリック時のコールバック
	protected void OnTermsLink()
	{
		// The web view's completion callback enters InGameState rather than returning to this
		// panel.
		Main.Instance.State().Enter<President.App.MainStates.SetUpStates.WebViewState>(
	        state => state.Initialize(new President.Models.WebPage.TermsOfService(),
                delegate {	                    
                    Main.Instance.State().Enter<President.App.MainStates.InGameState>();
                }
            )
        );
	}
	//送信時のコールバック
	protected void OnDisabledOk()
	{
		GameUI.Instance.ShowAlertDialog(
			GameString.GetString(Message.Common_msg.AGREEMENT_FAILED),
			delegate {
				return;
			}
		);
	}
	
	//送信時のコールバック
	protected void OnOk()
	{
		// In rename mode an unchanged name closes the panel without a request, firing OnHide
		// before Hide.
		if (dontRequestSameName && 
		    !string.IsNullOrEmpty(m_inputName) &&
		    m_inputName == GridFacade.Instance.currentUser.name)
		{
			m_onHide.SafeInvoke();
			Hide();
		}
		else if (m_needGoldl <= 0)
		{
			ChangeName();
		}
		else
		{
			m_goldConfirmPanel = GameUI.Instance.ShowConfirmPanel(
				GameString.GetString(Message.Common_msg.CONFIRM_CONSUME_GOLD_COMMON), 
				delegate {ChangeName();},
				delegate {return;});
		}
	}
	private void ChangeName()
	{
		// The gold amount is cast to int and goes in the middle argument, e.g. m_needGoldl 100
		// gives PriceModel(0, 100, 0).
		var price = new President.Models.PriceModel(0, (int)m_needGoldl, 0);
		var payableResult = GridFacade.Instance.currentUser.IsPayable(price);
		if (!payableResult)
		{
			// The panel is not locked yet, so returning here leaves it usable.
			GameUI.Instance.ShowInsufficient(payableResult);
			return;
		}
		// Held until one of the two request callbacks calls Unlock.
		this.Lock();
		m_rename.Request (m_inputName, (int)m_needGoldl, m_freeCount,
		                  delegate {
			NetworkNative.publishInstallToFacebook();
			Native.SendIdfaOrAdidWithUid(Main.Instance.currentLoginModel.self.id.ToString(), false);
			// The agreement flag is written and saved only the first time.
			if (!Main.Instance.playerPrefsModel.agreement) {
				Main.Instance.playerPrefsModel.agreement = true;
				Main.Instance.playerPrefsModel.Save ();
			}
			this.m_onHide.SafeInvoke();
			Hide();
			this.Unlock();
		},
		delegate {
			this.Unlock();
		});
	}
	public void OnInputName()
	{	
		// Opens the keyboard with the current input, or the user's name if none; the result comes
		// back through SetUserNameText.
		var text = m_inputName;
		if (string.IsNullOrEmpty(text))
			text = GridFacade.Instance.currentUser.name;
		m_rename.KeyboardOpen(text, SetUserNameText);
	}
	
	private void SetUserNameText(string text)
	{
		text = TrimNameString(text);
		if (string.IsNullOrEmpty(text))
			m_inputName = GridFacade.Instance.currentUser.name;
		else
			m_inputName = text;
		m_inputText.SetText(m_inputName);
	}

	public static string TrimNameString(string name)
	{
		if (string.IsNullOrEmpty(name))
			return string.Empty;

		// Copies non-control characters into a buffer as long as the input, e.g. "Ab\tC" gives
		// "AbC" with iLength 3.
		char[] resultCharArray = new char[name.Length];
		int iLength = 0;
		foreach (var c in name)
		{
			if (char.IsControl(c))
				continue;
			resultCharArray[iLength++] = c;
		}
		return new string(resultCharArray, 0, iLength);
	}

	//Update
	protected override void Update()
	{
		// Keeps the cursor's x at the right edge of the text's rendered bounds, so it follows the
		// text as it grows.
		var cursorPos = m_cursor.transform.position;
		cursorPos.x = m_inputText.renderer.bounds.max.x;
		m_cursor.transform.position = cursorPos;
		
		base.Update();
	}
}
