/*
 * Takes a screenshot from the main grid camera on entry, shows it in a share panel with Twitter
 * and Facebook buttons, and returns to InGameState on close. Each share button checks that the app
 * is installed, then sends the screenshot-share request, whose callback stores the response model.
 * The native share-finished event starts a coroutine that waits for that model before showing a
 * result dialog and replacing the session's share model. Set must be called before entering,
 * because EnterImpl and the handlers read the reward, level-up and model fields. Leaving
 * unsubscribes from the native event and destroys the screenshot texture.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using President.Models;
using President.Models.Apis;
using President.Models.Defs;
using President.ViewModels;
using System.Text;
using President.Views;

namespace President.App.MainStates
{
	public class ShareScreenShotState : PlayingState
	{
		/// <summary>
		/// PlayerPrefs key that both reward callbacks set to "false" once a share response arrives.
		/// </summary>
		public const string SHARE_SNS_SEND_KEY = "SHARE_SEND";
		/// <summary>
		/// PlayerPrefs key that holds the model's lastSwitchDate, written on entry when a reward
		/// can be received.
		/// </summary>
		public const string SHARE_ID_KEY = "SHARE_ID";
		/// <summary>
		/// Set only by ShareRewardCallbackNoDialog; showSharePostDialog polls it until it is
		/// non-null.
		/// </summary>
		private ShareScreenShotModel m_responseModel;

		private ShareScreenShotViewModel m_viewModel;
		private Texture2D m_texture;

		/// <summary>
		/// When non-null, SendShare sends the level-up share instead of the screenshot share.
		/// </summary>
		private Def<LevelDef>.Ref m_levelUp;
        private ShareScreenShotModel m_model;
        private List<Reward> m_reward;

		public ShareScreenShotState ()
		{
			
		}

        /// <summary>
        /// Call before entering; m_reward is also indexed directly in LevelUpCallback.
        /// </summary>
        public void Set(List<Reward> reward, Def<LevelDef>.Ref levelUp, ShareScreenShotModel shareModel)
		{
			m_reward = reward;
			m_levelUp = levelUp;
            m_model = shareModel;
        }

		protected override void EnterImpl ()
		{
			// Opening the screen clears the user's SNS notice count and marks the user as changed.
			Session.current.user.snsNotice = 0;
			Session.current.user.SetDirty ();
			// This state owns the texture until LeaveImpl destroys it.
			m_texture = Camera.main.GetComponent<Grid.GridCamera>().TakeScreensShotTexture2D();
            // The last argument is true only when a model exists and its reward cannot be
            // received.
            m_viewModel = new ShareScreenShotViewModel(m_reward, false, m_model != null && !m_model.canReceive);
			m_viewModel.OnRequestClose += Close;
			m_viewModel.OnTwitter += OnTwitter;
			m_viewModel.OnFacebook += OnFacebook;
			m_basePanel = panels.Show<PanelShareScreenShot>("ShareScreenShotPanel", m_viewModel);
			(m_basePanel as PanelShareScreenShot).SetTexture (m_texture);

			// Native share completion arrives through this event, which LeaveImpl removes again.
			SingletonBehaviour<NativeReceiver>.Instance.OnScreenShotShareSNS += OnShareSNS;
            if (m_model.canReceive)
            {
                // Stores the switch date and saves the prefs at once.
                PlayerPrefs.SetString(SHARE_ID_KEY, m_model.lastSwitchDate);
                PlayerPrefs.Save();
            }
			return;
		}

		protected override void LeaveImpl ()
		{
			SingletonBehaviour<NativeReceiver>.Instance.OnScreenShotShareSNS -= OnShareSNS;
			// The texture is detached from the panel before it is destroyed, and the field is
			// cleared so a second leave skips this block.
			if (m_texture != null) {
				(m_basePanel as PanelShareScreenShot).RemoveTexture ();
				UnityEngine.Object.Destroy (m_texture);
				m_texture = null;
			}
		}

		public override void OnBack()
		{
			// Back closes this state only when ViewPanelsHide returns false.
			if(!ViewPanelsHide ()) {
				Close ();
			}
		}

		void OnTwitter()
		{
            //共通処理
            currentUser.TwitterSend();

			// Without the Twitter package, a notice is shown and no request, mission update or
			// share happens.
			if (!Native.Instance.isInstallPackage ("com.twitter.android")) {
				gameUI.ShowAlertDialog (GameString.GetString (Message.Common_msg.NOTICE_TWITTER_INSTALL), () => {
					//何もなし
				});
				return;
			}
            // Sent before the native share, so m_responseModel can be set by the time
            // showSharePostDialog waits for it.
            Singleton<HttpManager>.I.ShareScreenShot(m_model.lastSwitchDate, ShareRewardCallbackNoDialog);
			// The share counts toward the landscape-share mission only when missions are loaded.
			if (Session.current.missions != null) {
				Session.current.SetFlgShareLandscape ();
				Session.current.missions.CheckCondition<ShareLandscapeCondition> (null); // 収集
				//トロフィーは対応無しで暗黙のProgressSender.Sendにより送信するため、明示的に送信を実装する必要は無い
			}
			// The message format receives the user's name as its argument, and the screenshot is
			// sent as PNG bytes.
			Native.Instance.shareTwitter(string.Format(ConstantsDef.Instance.photoShareMessage, currentUser.name), m_texture.EncodeToPNG());
		}

		void OnFacebook()
		{
			if (!Native.Instance.isInstallPackage ("com.facebook.katana")) {
				gameUI.ShowAlertDialog (GameString.GetString (Message.Common_msg.NOTICE_FACEBOOK_INSTALL), () => {
					//何もなし
				});
				return;
			}
			// Unlike OnTwitter, this path does not call TwitterSend or update missions.
			Singleton<HttpManager>.I.ShareScreenShot(m_model.lastSwitchDate, ShareRewardCallbackNoDialog);
			Native.Instance.shareFacebook(string.Format(ConstantsDef.Instance.photoShareMessage, currentUser.name), m_texture.EncodeToPNG());
		}

		void OnShareSNS(bool success)
		{
			// Started by name so that the coroutine receives the success flag.
			StartCoroutine ("showSharePostDialog", success);
		}

		void SendShare()
		{
			// Chooses the level-up or screenshot request, and both paths then update the mission.
			if (m_levelUp != null) {
				HttpManager.I.ShareLevelUp (m_levelUp.id, LevelUpCallback);
			} else {
                Singleton<HttpManager>.I.ShareScreenShot(m_model.lastSwitchDate, ShareRewardCallback);
            }

			if (Session.current.missions != null) {
				Session.current.SetFlgShareLandscape ();
				Session.current.missions.CheckCondition<ShareLandscapeCondition> (null); // 収集
				//トロフィーは対応無しで暗黙のProgressSender.Sendにより送信するため、明示的に送信を実装する必要は無い
			}
		}

		void ShareRewardCallback(ShareRewardResponse response)
		{
            // The notice count goes up only when the reward can be received.
            if (m_model.canReceive)
            {
                //snsNoticeAPIで減らない様にnotice直接加算
                currentUser.notice += 1;
            }
            // The session model is replaced and the state closed only when the dialog is
            // dismissed.
            gameUI.ShowAlertDialog(GameString.GetString(Message.Common_msg.SHARE_POST_SUCCESS), () =>
            {
                //一旦変数受渡しが煩雑なので、currentのモデルを置き換える
                Session.current.shareScreenShotModel = response.model;
                Close();
            });
            PlayerPrefs.SetString(SHARE_SNS_SEND_KEY, "false");
		}

        void ShareRewardCallbackNoDialog(ShareRewardResponse response)
        {
            if (m_model.canReceive)
            {
                //snsNoticeAPIで減らない様にnotice直接加算
                currentUser.notice += 1;
            }
            m_responseModel = response.model;
            PlayerPrefs.SetString(SHARE_SNS_SEND_KEY, "false");
        }

        /// <summary>
        /// Waits a frame at a time until the reward response is stored, then one more frame, then
        /// shows the present or success message depending on canReceive.
        /// </summary>
        IEnumerator showSharePostDialog(bool success)
        {
            //RewardCBが来るまで待つ
            while (m_responseModel == null)
                yield return 0;

            yield return 0;
            if (m_model.canReceive)
            {
                gameUI.ShowAlertDialog(GameString.GetString(Message.Common_msg.SHARE_POST_PRESENT), () =>
                {
                    //一旦変数受渡しが煩雑なので、currentのモデルを置き換える
                    Session.current.shareScreenShotModel = m_responseModel;
                    Close();
                });
            }
            else
            {
                gameUI.ShowAlertDialog(GameString.GetString(Message.Common_msg.SHARE_POST_SUCCESS), () =>
                {
                    //一旦変数受渡しが煩雑なので、currentのモデルを置き換える
                    Session.current.shareScreenShotModel = m_responseModel;
                    Close();
                });
            }
        }       

        void LevelUpCallback(None none)
		{
			// The first reward is always applied and the second only if present, so m_reward needs
			// at least one entry.
			m_reward [0].Apply (currentUser);
			if (m_reward.Count > 1) {
				m_reward [1].Apply (currentUser);
			}
			gameUI.ShowAlertDialog ("Level投稿成功(テストメッセージ)", () => {
				Close ();
			});
		}

		void Close()
		{
			this.Enter<InGameState>();
		}
	}
}
