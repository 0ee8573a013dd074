/*
 * Loads the game world after login, then passes control to the state that matches the login type.
 * Process locks panels, runs the setup coroutine for that type and waits for its completion
 * callback. It then clears the mining image cache and, when a stored flag asks for it,
 * pre-downloads building assets while showing progress. Single login also fetches the login bonus,
 * and _Forward waits for that reply before it unlocks panels, starts the grid, enters the next
 * state, starts music and reloads the purchase list. m_locked records whether the panel lock is
 * still held, so LeaveImpl releases it only if _Forward has not.
 */
using System;
using System.Collections;
using President.Assets;
using President.Grid;
using President.Models;
using President.Networking;
using President.ViewModels;
using President.Views;
using UnityEngine;

namespace President.App.MainStates
{
	using Message = Message.Common_msg;
public class StartingState : Base
{
	private bool m_locked;
	private bool m_dontDevide;
	private bool m_fade;
	private TemporaryVisitorList m_visitors;
	private bool m_loginBonusReceived;
	private Error m_loginBonusError;
	private LoginBonusModel m_loginBonus;

	public enum LoginType
	{
		Single,
		Multi,
		ShowUser,
		PseudoMulti,
		BetMulti
	}

	public LoginType Type
	{
		get;
		private set;
	}

	/// <summary>
	/// The second overload also stores the visitor list; _Forward needs that list when the type is
	/// ShowUser.
	/// </summary>
	public void Setup(LoginType type , bool dontDevide , bool fade)
	{
		Type = type;
		m_dontDevide = dontDevide;
		m_fade = fade;
	}

	public void Setup(LoginType type , TemporaryVisitorList visitors , bool fade)
	{
		m_visitors = visitors;
		Setup(type , false , fade);
	}

	protected override void EnterImpl()
	{
		LockerControllerExtensions.Lock(lockerControllers , GameUI.Instance.visibilityLocker);
		StartCoroutine(Process());
	}

	protected override void LeaveImpl()
	{
		SingletonBehaviour<GridCamera>.Instance.ScreenEffect.SetDepthDefault();
		if (m_locked)
		{
			SingletonBehaviour<PanelManager>.Instance.Unlock();
		}
	}

	public override void OnBack()
	{
	}

	private Func<Action, IEnumerator> GetSetupMethod(StartingState.LoginType type)
	{
		switch (type)
		{
			case LoginType.Multi:
				return manager.MultiSetup;
			case LoginType.Single:
				return manager.Setup;
			case LoginType.PseudoMulti:
				return manager.PseudoMultiSetup;
			case LoginType.ShowUser:
				return manager.ShowUserSetup;
			case LoginType.BetMulti:
				return manager.BetMultiSetup;
			// Every LoginType value has a case above, so this branch is reached only by a value
			// cast from outside the enum.
			default:
				throw new InvalidOperationException();
		}
	}

	private IEnumerator Process()
	{
        SingletonBehaviour<PanelManager>.Instance.Lock();
		m_locked = true;

		if(Singleton<LODManager>.Instance.isLowerDevice)
		{
			System.GC.Collect();
		}

		// Loading text and progress are set only when the fade plane is not already valid.
		if (!SingletonBehaviour<Fade>.Instance.IsPlaneValid)
		{
			SingletonBehaviour<Fade>.Instance.SetString(GameString.GetString(Message.LOADING_DATALOADING));
			SingletonBehaviour<Fade>.Instance.SetProgress(new GridLoadingContext());
		}
		bool isFinished = false;
		// The setup coroutine calls back when it is done; the callback sets isFinished, and the
		// loop below waits on it one frame at a time.
		manager.ProcessDevided
		(
			GetSetupMethod(Type)(() => { isFinished = true; })
			, m_dontDevide ?
				5f
				: 0.264f
		);
		while(!isFinished)
		{
			yield return 0;
		}
		
		Session.current.minings.PurgeMiningsImageCache();
		
		var model = Main.Instance.playerPrefsModel;
		// The flag is cleared and saved before the download begins, so the pre-download runs at
		// most once per time the flag is set.
		if (model.preloadCityBundles)
		{
			Main.Instance.CleanupMemory();

			model.preloadCityBundles = false;
			model.Save();

			AssetPreDownloader.PreDownloadBuildings(Session.current.buildings);
			SingletonBehaviour<Fade>.Instance.SetString(GameString.GetString(Message.LOADING_DOWNLOADING));
			SingletonBehaviour<Fade>.Instance.SetProgress(AssetPreDownloader.progresses);

			while (AssetPreDownloader.isLoading)
			{
				yield return null;
			}
			AssetPreDownloader.Reset();
		}

		Main.Instance.CleanupMemory();		// ここでも掃除しないとダメだってさ

		// Single login starts the login bonus request here, and _Forward waits for the reply;
		// m_dontDevide plays the grid's initialize effect before forwarding; otherwise an optional
		// fade-in comes first.
		if (Type == LoginType.Single)
		{
			PrefetchLoginBonus();
			Forward();
		}
		else if (m_dontDevide)
		{
			StartCoroutine(SingletonBehaviour<GridFacade>.Instance.StartInitializeEffect(Forward));
		}
		else
		{
			if(m_fade)
			{
				SingletonBehaviour<Fade>.Instance.In();
			}
			Forward();
		}
	}

	private void PrefetchLoginBonus()
	{
		HttpManager.I.LoginBonus((e, lb) =>
		{
			m_loginBonusReceived = true;
			m_loginBonusError = e;
			m_loginBonus = lb;
		});
	}

	private void Forward()
	{
		StartCoroutine(_Forward());
	}

	private IEnumerator _Forward()
	{
		// Only Single login waits here; the other types go on at once because they never request a
		// bonus.
		while (!m_loginBonusReceived && Type == LoginType.Single)
		{
			yield return null;
		}

		SingletonBehaviour<PanelManager>.Instance.Unlock();
		// Cleared so that LeaveImpl does not unlock the PanelManager a second time.
		m_locked = false;
		SingletonBehaviour<GridFacade>.Instance.StartNormal();
		Session.current.isUpdatePeople = true;
		GameUI.Instance.ResetPopulation();
		switch (Type)
		{
			case LoginType.BetMulti:
				manager.State<Main>().Enter<BetMultiState>();
				break;
			case LoginType.Single:
				// The initializer gives the next state the prefetched bonus and error, and locks
				// that state's lockers on the UI visibility locker.
				manager.State<Main>().Enter<LoginBonusState>(x =>
				{
					x.Setup(m_loginBonus , m_loginBonusError);
					LockerControllerExtensions.Lock(x.lockerControllers , GameUI.Instance.visibilityLocker);
				});
				break;
			case LoginType.Multi:
				manager.State<Main>().Enter<PvPStartState>();
				break;
			case LoginType.PseudoMulti:
				manager.State<Main>().Enter<PvPStartState>();
				break;
			case LoginType.ShowUser:
				// Only the second Setup overload sets m_visitors, so ShowUser relies on that
				// overload.
				m_visitors.ApplyVisitors();
				m_visitors.Discard();
				manager.State<Main>().Enter<InGameState>();
				break;
			default:
				manager.State<Main>().Enter<InGameState>();
				break;
		}
		ToggleFriendMessageLog();

		StartBGM();

		// 景品交換チェック
		PurchaseListManager.I.SetListData();
	}

	private void ToggleFriendMessageLog()
	{
		foreach (var v in UnityEngine.Object.FindObjectsOfType(typeof(FriendMessageLog)))
		{
			(v as FriendMessageLog).SetSession(Session.current);
		}
	}

	private void StartBGM()
	{
		SoundManager.I.StopAll(true);

		if (Type == LoginType.Single || Type == LoginType.ShowUser)
		{
			// Areas without their own tracks fall back to the two default BGM calls.
			if (currentUser.area.def.soundFileNames.IsNullOrEmpty())
			{
				SoundManager.I.PlayBGM("noize" , 1f);

				// 汚い・・・
				SoundManager.I.PlayBGM("bgm_ingame" , 1f);
			}
			else
			{
				foreach (var backGroundMusicFilename in currentUser.area.def.soundFileNames)
				{
					SoundManager.I.PlayBGM(backGroundMusicFilename , 1f);
				}
			}
		}
		else if (Type == LoginType.BetMulti
		         || Type == LoginType.Multi
		         || Type == LoginType.PseudoMulti)
		{
			// Team matches and other multiplayer matches each get their own battle track.
			if(Session.current.isTeamMulti)
			{
				SoundManager.I.PlayBGM("PvP_Battle_Team_BGM1" , 1f);
			}
			else{

				SoundManager.I.PlayBGM("PvP_Battle_02_NoPerc_take02" , 1f);
			}
		}
	}
}
}
