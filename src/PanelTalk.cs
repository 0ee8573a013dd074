/*
 * Runs a scripted conversation. On showing, it loads TalkEventParam "Talk/TalkEvent" plus
 * m_TalkEventNo and the shared TalkEventConfig from Resources, then each execEvent call runs the
 * next entry of EventArray. An event moves, scales, fades or shakes the left or right character
 * slot, shows a line of dialogue, or closes the panel. MOVE, SCALE, FADE and VIBRATE read their
 * numbers from a config list indexed by the event's Param. IsNext gates player taps: each
 * animation starter clears it, and AnimationComplete sets it and runs the next event, either at
 * once for non-waiting events or from the tween's completion callback for waiting ones.
 */
using System;
using System.Collections;
using President.App;
using President.Models;
using President.Models.Defs;
using President.Models.Apis;
using President.Views;

using UnityEngine;
using President;
using President.Tweening;
using President.TalkChara;
using President.Grid;

/// <summary>
/// トーク画面
/// </summary>
public class PanelTalk : Panel, ITalkCharacterContainer
{
	public GameObject m_BtnBack;
	public GameObject m_BtnOK;
	public GameObject m_CharaL;
	public GameObject m_CharaR;
	public GameObject m_CharaBaseL;
	public GameObject m_CharaBaseR;
	public GameObject m_Window; //ウインドウ
	public TextMesh m_Message; //メッセージ
	public TextSpeech m_TextSpeech; //メッセージ描画用
	public TextMesh m_NameLabel;
	public TalkEventParam m_EventParam;
	public TalkEventConfig m_EventConfig;
	/// <summary>
	/// Selects which TalkEvent resource OnPanelShowing loads, so it must be set before the panel is
	/// shown.
	/// </summary>
	public int m_TalkEventNo;
	public GameObject m_SpriteRoot;
	public MissionModel m_MissionModel;
	public bool m_MissionComplete;

	// すべてのアニメーションに於いて変数として使いまわす
	private tk2dBaseSprite tmpSprite;

	// 現在再生しているイベント 初期値-1
	private int currentEvent = -1;

	/// <summary>
	/// False while an animation owns the sequence; Next only advances when this is true and the
	/// text has finished.
	/// </summary>
	private bool IsNext = true;

	/// <summary>
	/// The slots' base objects give the world x edges that ITalkCharacterContainer reports.
	/// </summary>
	float ITalkCharacterContainer.GetRightEdge()
	{
		return CharaBaseR.transform.position.x;
	}

	float ITalkCharacterContainer.GetLeftEdge()
	{
		return CharaBaseL.transform.position.x;
	}

	public GameObject CharaBaseL
	{
		get
		{
			return m_CharaBaseL;
		}
	}

	public GameObject CharaBaseR
	{
		get
		{
			return m_CharaBaseR;
		}
	}

	/// <summary>
	/// Characters are moved to the sprite root's depth so they draw in the same layer as it.
	/// </summary>
	private float CHARAZ
	{
		get
		{
			return m_SpriteRoot.transform.position.z;
		}
	}

	/// <summary>
	/// Raises the panel showing event.
	/// </summary>
	protected override void OnPanelShowing()
	{
		InitData();
		// Reset before loading because execEvent increments first; -1 makes the first call run
		// index 0.
		currentEvent = -1;
		m_EventParam = UnityEngine.Resources.Load("Talk/TalkEvent" + m_TalkEventNo, typeof(TalkEventParam)) as TalkEventParam;
		m_EventConfig = UnityEngine.Resources.Load("Talk/TalkEventConfig", typeof(TalkEventConfig)) as TalkEventConfig;
	}

	protected override void OnPanelShowed()
	{
		// The first event runs only after the panel has finished showing.
		execEvent();
	}

	/// <summary>
	/// 次のイベントを実行する
	/// </summary>
	public void Next()
	{
		// A tap while text is still being typed completes the text instead of advancing.
		if (!m_TextSpeech.IsSpeech)
		{
			if(IsNext){
				execEvent();
			}
		}else
		{
			m_TextSpeech.SkipSpeech();
		}
	}

	/// <summary>
	/// トーク中のイベントを実行する
	/// </summary>
	private void execEvent()
	{
		currentEvent++;
		// Past the last entry nothing happens and the panel stays open; only an END event closes
		// it.
		if(m_EventParam.EventArray.Count <= currentEvent)
		{
			return;
		}
		var tmpEvent = m_EventParam.EventArray[currentEvent];
		switch (tmpEvent.ActionType)
		{
			case ACTION.MOVE:
				if (tmpEvent.Position ==  POSITION.L)
				{
					SetMove(tmpEvent,m_CharaL);
				}
				else if (tmpEvent.Position == POSITION.R)
				{
					SetMove(tmpEvent,m_CharaR);
				}
			break;
	
			case ACTION.TALK:
				if (tmpEvent.Position ==  POSITION.L)
				{
					SetCharacter(tmpEvent,m_CharaL);
					// The speaker grows to scale 1 and a visible other slot shrinks to 0.8, each
					// from its current x scale; these calls pass no completion callback, so the
					// sequence does not chain on.
					ScaleCharaAnimation(m_CharaL,m_CharaL.transform.localScale.x,1f,0.2f,0,iTween.EaseType.easeInOutBounce,false,true);
					if (m_CharaR.activeSelf)
					{
						ScaleCharaAnimation(m_CharaR,m_CharaR.transform.localScale.x,0.8f,0.2f,0,iTween.EaseType.easeInOutBounce,false,true);
					}
				}
				else if (tmpEvent.Position == POSITION.R)
				{
					SetCharacter(tmpEvent,m_CharaR);
					ScaleCharaAnimation(m_CharaR,m_CharaR.transform.localScale.x,1f,0.2f,0,iTween.EaseType.easeInOutBounce,false,true);
					if (m_CharaL.activeSelf)
					{
						ScaleCharaAnimation(m_CharaL,m_CharaL.transform.localScale.x,0.8f,0.2f,0,iTween.EaseType.easeInOutBounce,false,true);
					}
				}
				// Set after the scale calls, which cleared it, so a dialogue line always waits for
				// the player's tap.
				IsNext = true;
				InitData();
				m_Message.SetText(tmpEvent.Talk.Message);
				m_TextSpeech.LoadMessage();
			break;
	
			case ACTION.SCALE:
				TalkEventConfig.Scale ScaleData = m_EventConfig.ScaleList[tmpEvent.Param];
				// IsWait 1 means the next event runs when this animation finishes; any other value
				// chains it at once.
				bool ScaleWait = tmpEvent.IsWait == 1 ? true:false;
				if (tmpEvent.Position ==  POSITION.L)
				{
					ScaleCharaAnimation(m_CharaL,ScaleData.Start,ScaleData.End,ScaleData.Time,ScaleData.Delay,ScaleData.EaseType,true,ScaleWait);
				}
				else if (tmpEvent.Position == POSITION.R)
				{
					ScaleCharaAnimation(m_CharaR,ScaleData.Start,ScaleData.End,ScaleData.Time,ScaleData.Delay,ScaleData.EaseType,true,ScaleWait);
				}
			break;
	
			case ACTION.FADE:
				TalkEventConfig.Fade FadeData = m_EventConfig.FadeList[tmpEvent.Param];
				bool FadeWait = tmpEvent.IsWait == 1 ? true:false;
				if (tmpEvent.Position ==  POSITION.L)
				{
					FadeAnimation(m_CharaL,FadeData.Start,FadeData.End,FadeData.Time,FadeData.Delay,FadeData.EaseType,FadeWait);
				}
				else if (tmpEvent.Position == POSITION.R)
				{
					FadeAnimation(m_CharaR,FadeData.Start,FadeData.End,FadeData.Time,FadeData.Delay,FadeData.EaseType,FadeWait);
				}
			break;
	
			case ACTION.VIBRATE:
				TalkEventConfig.Vibrate VibrateData = m_EventConfig.VibrateList[tmpEvent.Param];
				bool VibrateWait = tmpEvent.IsWait == 1 ? true:false;
				bool VibrateDirection = VibrateData.IsVertical == 1 ? true:false;
				if (tmpEvent.Position ==  POSITION.L)
				{
					VibrateArimation(m_CharaL,VibrateDirection,VibrateData.Range,VibrateData.Time,VibrateData.Delay,VibrateWait);
				}
				else if (tmpEvent.Position == POSITION.R)
				{
					VibrateArimation(m_CharaR,VibrateDirection,VibrateData.Range,VibrateData.Time,VibrateData.Delay,VibrateWait);
				}
			break;
			
			case ACTION.END:
				InitData();
				this.Close(); //閉じる
			break;
		}
		
	}

	/// <summary>
	/// 次のセリフの前に古いセリフの文字列を削除するだけ。必要かは分からないが、用件により用意する。
	/// </summary>
	private void InitData()
	{
		m_Message.SetText(string.Empty);
	}
	
	/// <summary>
	/// デフォルトキャラクター読み込み
	/// </summary>
	private void SetCharacter(TalkEventParam.TalkEvent talkEvent,GameObject chara)
	{
		// Only the name label comes from TalkingCharacterId; the same named character prefab is
		// loaded for every speaker.
		m_NameLabel.SetText(m_EventParam.Header.Characters[talkEvent.Talk.TalkingCharacterId].Name);

		// 以前読み込んだキャラがいるなら消す
		Character oldCharacter = chara.GetComponentInChildren<Character>();
		if(oldCharacter != null)
		{
			Destroy(oldCharacter.gameObject);
		}

		Character character = Character.Load("Elizabeth_test");
		character.transform.parent = chara.transform;
		character.transform.localPosition = Vector3.zero;

		chara.SetActive(true);
		character.SetScale(1.5f);
		// The left slot offsets the character to negative x and any other slot to positive x.
		if (chara == m_CharaL)
		{
			character.SetPosition(new Vector2(-0.6f, -1f));
		}
		else 
		{
			character.SetPosition(new Vector2(0.6f, -1f));
		}
	}

	/// <summary>
	/// キャラを移動させる
	/// </summary>
	/// <param name="talkEvent">Talk event.</param>
	/// <param name="chara">Chara.</param>
	private void SetMove(TalkEventParam.TalkEvent talkEvent,GameObject chara)
	{
		SetCharacter(talkEvent,chara);
		// Start and end take x and y from the MoveList entry; z is replaced later with CHARAZ.
		Vector3 startPos = new Vector3(m_EventConfig.MoveList[talkEvent.Param].StartX,m_EventConfig.MoveList[talkEvent.Param].StartY,0f);
		Vector3 endPos = new Vector3(m_EventConfig.MoveList[talkEvent.Param].EndX,m_EventConfig.MoveList[talkEvent.Param].EndY,0f);
		var MovePlanData = m_EventConfig.MoveList[talkEvent.Param];
		bool isWait = talkEvent.IsWait == 1 ? true:false;
		MoveCharaAnimation(chara,
						   startPos,
						   endPos,
						   MovePlanData.Time,MovePlanData.Delay,
						   MovePlanData.EaseType,
						   isWait);
	}

	/// <summary>
	/// セリフ設定
	/// </summary>
	private void SetTalk()
	{
	}

	/// <summary>
	/// キャラを変化させる
	/// </summary>
	private void SetScale()
	{
		
	}

	/// <summary>
	/// フェードさせる
	/// </summary>
	private void SetFade()
	{
		
	}

	/// <summary>
	/// キャラ移動アニメーション開始
	/// </summary>
	/// <param name="chara">Chara.</param>
	private void MoveCharaAnimation(GameObject chara,Vector3 start,Vector3 end,float time,float delay,iTween.EaseType easeType,bool isWait)
	{
		IsNext = false;

		// The slot object jumps to the start point, while the tween moves the Character inside it
		// by calling SetPosition.
		chara.transform.position = new Vector3(start.x,start.y,CHARAZ);
		end = new Vector3(end.x,end.y,CHARAZ);

		chara.SetActive(true);
		var character = chara.GetComponentInChildren<Character>();
		// Time and delay come from the config entry, but the curve is always easeInQuad.
		this.Tween01()
			.Duration(time).Delay(delay).Curve(Methods.easeInQuad)
			.OnUpdate(x => character.SetPosition(Vector3.Lerp(start, end, x)))
			.OnComplete(x => AnimationComplete(isWait))
			.Invoke();
		// Calling AnimationComplete with true advances right away; the tween's later completion
		// then passes false and does nothing.
		if (!isWait)
		{
			AnimationComplete(!isWait);
		}
	}

	/// <summary>
	/// アニメーション完了時の処理
	/// </summary>
	/// <param name="isWait">Is wait.</param>
	private void AnimationComplete(bool isWait)
	{
		// Every animation starter and completion callback routes through here; true resumes the
		// sequence, false is ignored.
		if (isWait)
		{
			IsNext = true;
			execEvent();
		}
	}

	/// <summary>
	/// キャラ変化アニメーション開始
	/// </summary>
	/// <param name="start">Start.</param>
	/// <param name="end">End.</param>
	/// <param name="time">Time.</param>
	/// <param name="delay">Delay.</param>
	/// <param name="chara">Chara.</param>
	/// <param name="easeType">Ease type.</param>
	private void ScaleCharaAnimation(GameObject chara,float start,float end,float time,float delay,iTween.EaseType easeType,bool isComplete,bool isWait)
	{

		IsNext = false;

		Hashtable param = new Hashtable();
		param["x"] = end;
		param["y"] = end;
		param["time"] = time;
		param["delay"] = delay;
		param["easetype"] = easeType;
		if (isComplete)
		{
			// iTween calls this method by name on this GameObject, so renaming AnimationComplete
			// breaks the chain silently.
			param["oncomplete"] = "AnimationComplete";
			param["oncompletetarget"] = this.gameObject;
			param["oncompleteparams"] = isWait;
		}
		// Scale is forced to the start value first, so a SCALE event always begins from its
		// configured size.
		chara.transform.localScale = new Vector3(start,start,1);
		iTween.ScaleTo(chara,param);

		if (!isWait)
		{
			AnimationComplete(!isWait);
		}
	}

	/// <summary>
	/// フェードアニメーション開始
	/// </summary>
	/// <param name="start">Start.</param>
	/// <param name="end">End.</param>
	/// <param name="time">Time.</param>
	/// <param name="delay">Delay.</param>
	/// <param name="chara">Chara.</param>
	/// <param name="easeType">Ease type.</param>
	private void FadeAnimation(GameObject chara,float start,float end,float time,float delay,iTween.EaseType easeType,bool isWait)
	{
		IsNext = false;
		// Stored in the shared field because iTween's valueupdate callback needs the sprite; it
		// always targets the sprite of the most recent fade.
		tmpSprite =  chara.GetComponent<tk2dBaseSprite>();
		tmpSprite.color = new Color(tmpSprite.color.r,tmpSprite.color.g,tmpSprite.color.b,start);
		// The tween passes each intermediate alpha to valueupdate, called by name on this
		// GameObject.
		iTween.ValueTo(chara,iTween.Hash("from", tmpSprite.color.a,
		                                     "to", end,
		                                     "onupdate", "valueupdate",
		                                     "onupdatetarget",this.gameObject,
		                                     "time", time,
		                                     "delay", delay,
		                                     "oncomplete","AnimationComplete",
		                                     "oncompletetarget",this.gameObject,
			"oncompleteparams",isWait
		                                     ));

		if (!isWait)
		{
			AnimationComplete(!isWait);
		}
	}

	/// <summary>
	/// フェードの透明度変更
	/// </summary>
	/// <param name="value">Value.</param>
	private void valueupdate(float value)
	{
		// Only alpha changes; the sprite's colour channels are kept.
		Color tmpTextSpriteColor = tmpSprite.color;
		tmpTextSpriteColor.a = value;
		tmpSprite.color = tmpTextSpriteColor;
	}

	/// <summary>
	/// キャラの振動アニメーション開始
	/// </summary>
	/// <param name="chara">Chara.</param>
	/// <param name="isVertical">If set to <c>true</c> is vertical.</param>
	/// <param name="range">Range.</param>
	/// <param name="time">Time.</param>
	/// <param name="delay">Delay.</param>
	private void VibrateArimation(GameObject chara,bool isVertical,float range,float time,float delay,bool isWait)
	{
		IsNext = false;
		float X;
		float Y;
		// The shake runs along one axis only; the range goes to y when vertical and to x
		// otherwise.
		if (isVertical)
		{
			X = 0;
			Y = range;
		}else
		{
			X = range;
			Y = 0;
		}

		iTween.ShakePosition(chara,iTween.Hash("x",X,"y",Y,"time"
		                            ,time,"delay",delay,"oncomplete","AnimationComplete"
		                                       ,"oncompletetarget",this.gameObject,
			                                   "oncompleteparams",isWait));
		if (!isWait)
		{
			AnimationComplete(!isWait);
		}
	}

	/// <summary>
	/// close this instance.
	/// </summary>
	public void Close()
	{
		// UnityUtils.UnloadUnusedAssets is called before Hide.
		UnityUtils.UnloadUnusedAssets();
		Hide();

	}
}
