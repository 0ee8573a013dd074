/*
 * Base for the login states: OnLogin handles the server's login result and ends in the subclass's
 * Forward. On error it reboots for two specific codes and otherwise hands off to OnCompleteError.
 * On success it may register a push token, and it clears definitions and reboots when the server
 * asks. It then stores the login model and shows an update prompt, whose cancel continues.
 * LoginState<T> exposes the stored model as the subclass's own type.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using President.Models;
using President.Models.Defs;
using President.Networking;
using President.Models.Apis.SetUp;
using Debug = UnityEngine.Debug;
using President.Views;

namespace President.App.MainStates
{
	public abstract class LoginState : Base
	{
		#region -- 固有の定数定義

		const int ERROR_CODE_END_CREATE_USER = 146;
		const int ERROR_CODE_SERVICE_END     = 147;

		#endregion

		#region -- 固有のメソッド定義

		protected abstract void Forward();

		#endregion

		#region -- 基底クラスから継承したメソッド定義

		protected virtual void OnLogin(Error error, LoginModel model)
		{
			// These are reset before the error check, so a failed login also ends booting and
			// zeroes the error count.
			Main.isBooting = false;
			Main.errorCount = 0;

			// エラーがあったら中断
			if (error.hasError)
			{
				ProcessError(error, e =>
				{
					if (error.id == ERROR_CODE_END_CREATE_USER ||
					    error.id == ERROR_CODE_SERVICE_END)
					{
						SingletonBehaviour<Main>.Instance.Reboot();
						return;
					}

					OnCompleteError(true, error);
				}, Panel.Layer.FRONTMOST);

				return;
			}

			try
			{
				if (this.ShouldRegisterToken())
				{
					this.RegisterAndSendToken();
				}
			}
			catch (Exception e)
			{
				// 独自オブジェクトを返している場合は回避できないので、アドホックにチェックする
				ExceptionDebugger.DetectUnsupportedException(e);
				logger.Error("failed to get token");
			}

			// ClearDef and the reboot run without waiting for the DefCleared reply.
			if (model.defClear == true)
			{
				// defを削除して再起動
				HttpManager.I.DefCleared((None res) =>
				{
					   
				});
				ClearDef();

				Main.RebootImmediate();
				return;
			}

			// The model stored here is what loginModel in LoginState<T> reads later.
			manager.AcquireLoginModel(model);

			if (!string.IsNullOrEmpty(model.updateMessage))
			{
				var dialog = panels.Show<PanelGeneralConfirm>("GeneralConfirmPanel", null, Panel.Layer.FRONTMOST);
				// OK opens the store page; only cancel calls Forward.
				dialog.OnOk += () => UnityEngine.Application.OpenURL(Env.StoreUrl);
				dialog.OnCancel += () => Forward();
				dialog.message = model.updateMessage;
				dialog.dontHideAutomatically = true;
			}
			else
			{
				Forward();
			}
		}
		public override void Enter()
		{
			base.Enter();

			this.SetTimeAdjustMask();
			// The lock is skipped when there is no current session.
			if (Session.current != null)
				Session.current.Lock();
		}

		protected virtual void SetTimeAdjustMask()
		{
			SingletonBehaviour<ApiRequester>.Instance.ClearTimeAdjustMask();
		}
	  
		protected virtual bool ShouldRegisterToken()
		{
			return true;
		}

		protected virtual void OnCompleteError(bool flag, Error error)
		{
		}

		/// <summary>
		/// Marks definitions uninitialized and deletes the cache at every definition asset
		/// location.
		/// </summary>
		public static void ClearDef()
		{
			DefManager.MarkUninitialize();

			List<AssetLocation> locations = DefManager.GetLocations();
			var manager = Singleton<AssetVersionManager>.Instance;

			foreach (var location in locations)
			{
				manager.DeleteCache(location);
			}
		}

		public override void OnBack()
		{
			// 開始直後に戻るキーが押されると起動に失敗してしまうので何もしない。
		}

		#endregion

		#region -- 固有のメソッド定義

		private void RegisterAndSendToken()
		{
			// HandleRegistration unsubscribes itself on its first call, so each registration id
			// triggers one token request.
			SingletonBehaviour<NativeReceiver>.Instance.OnReceiveRegistrationId += HandleRegistration;
			NetworkNative.createRegistrationId();
		}

		private void HandleRegistration(string id)
		{
			SingletonBehaviour<NativeReceiver>.Instance.OnReceiveRegistrationId -= HandleRegistration;

			RegisterPushToken request = new RegisterPushToken(id);
			request.Request((Error e, string res) =>
			{
				if(e.hasError)
				{
					logger.Error("failed to register token");
				}
			});
		}

	#endregion
}
	public abstract class LoginState<T> : LoginState where T : LoginModel
	{
		#region -- 基底クラスから継承したプロパティ定義

		/// <summary>
		/// Null when the stored login model is not a T.
		/// </summary>
		protected T loginModel { get { return this.manager.currentLoginModel as T; } }

		#endregion
	}
}
