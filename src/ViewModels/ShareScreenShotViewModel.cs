/*
 * Backs the screenshot sharing drawer. It holds up to two rewards, whether the share follows a
 * level-up or a capture, and whether the reward was already received. Each reward property reads
 * as empty, null or 0 when its reward is absent. Amounts are resolved against the current session
 * user. Availability of each share target comes from the session's share model. The share text
 * depends on the already-received and level-up flags.
 */
using System.Collections.Generic;
using President.Models;
using Defs = President.Models.Defs;

namespace President.ViewModels
{
	/// <summary>
	/// カメラ共有ドロワー
	/// </summary>
	public class ShareScreenShotViewModel : BasicViewModel
	{
		/// <summary>
		/// もらえるもの モデル
		/// </summary>
		private Reward m_reward;

		private Reward m_reward2;

		private bool m_isLevelUp;

		private bool m_isAlready;

		public Command OnTwitter = () => { };

		public Command OnFacebook = () => { };

		public ShareScreenShotViewModel(List<Reward> reward, bool levelUp, bool already)
		{
			// The list must hold at least one entry. Only the first two entries are used.
			m_reward = reward[0];
			if( reward.Count > 1 )
			{
				m_reward2 = reward[1];
			}

			m_isAlready = already;
			m_isLevelUp = levelUp;
		}
		
		/// <summary>
		/// もらえるものの名前
		/// </summary>
		public string presentName
		{
			get
			{
				return m_reward == null ? string.Empty : m_reward.GetRewardName();
			}
		}

		public SpriteRepresentation presentIcon
		{
			get
			{
				return m_reward == null ? null : m_reward.GetIcon();
			}
		}
		
		public int presentCount
		{
			get
			{
				return m_reward == null ? 0 : m_reward.GetAmount(Session.current.user);
			}
		}
		
		public bool present2Exist
		{
			get
			{
				// True only when the constructor received two or more rewards.
				return m_reward2 == null ? false : true;
			}
		}

		public string present2Name
		{
			get
			{
				return m_reward2 == null ? string.Empty : m_reward2.GetRewardName();
			}
		}

		public SpriteRepresentation present2Icon
		{
			get
			{
				return m_reward2 == null ? null : m_reward2.GetIcon();
			}
		}

		public int present2Count
		{
			get
			{
				return m_reward2 == null ? 0 : m_reward2.GetAmount(Session.current.user);
			}
		}
		
		public bool isLevelUp
		{
			get
			{
				return m_isLevelUp;
			}
		}
		
		public bool isCapture
		{
			get
			{
				// Always the inverse of isLevelUp, so every drawer is either a level-up or a
				// capture share.
				return !m_isLevelUp;
			}
		}

		public bool isAlreadyGet
		{
			get
			{
				return m_isAlready;
			}
		}
		
		public bool enableFacebook
		{
			get
			{
				return Session.current.shareScreenShotModel.enableFacebook;
			}
		}
		
		public bool enableTWitter
		{
			get
			{
				return Session.current.shareScreenShotModel.enableTwitter;
			}
		}

		public string shareText
		{
			get
			{
				var str = string.Empty;

				// The already-received message takes priority. Otherwise exactly one of the next
				// two branches applies, and both pick the same string. For example, already=false
				// with levelUp=true yields SHARE_PRESENT_GET.
				if( isAlreadyGet )
				{
					str = Defs.ConstantsDef.Instance.sharePresentGetAlreadyMessage;
				}
				else if( isLevelUp )
				{
					str = GameString.GetString(Message.Common_msg.SHARE_PRESENT_GET);
				}
				else if( isCapture )
				{
					str = GameString.GetString(Message.Common_msg.SHARE_PRESENT_GET);
				}

				return str;
			}
		}

		public string alreadyGetText
		{
			get
			{
				return Defs.ConstantsDef.Instance.sharePresentGetAlreadyMessage;
			}
		}

	}
}
