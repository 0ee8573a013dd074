/*
 * Exposes the game screen's state to the view as read-only properties, computed on each read from
 * the session and user passed in, the static Session.current and several singletons. The
 * constructor subscribes to session events, user events and GridInput events; any session or user
 * event only calls SetDirty, and grid input closes the people balloon. Dispose must be called to
 * remove those subscriptions. Multi-play timing follows a cycle: UpdateMultiState fetches a new
 * status once the current option has expired, and battleEventTime reports MaxValue until that
 * fetch returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using President.App;
using President.Grid;
using President.Models;
using President.Models.Apis;
using President.Models.Defs;
using President.Models.Future;
using President.Networking;
using President.Views;
using UnityEngine;

namespace President.ViewModels
{
	/// <summary>
	/// Constructed with the user model, which also goes to WalletViewModel; offsetCoin adds this
	/// class's coin offset to the inherited coin.
	/// </summary>
	public class GameViewModel : WalletViewModel
	{
		/// <summary>
		/// HandleProcessScroll compares the scroll value t against this: a t of 0.1 leaves the
		/// people balloon open, while 0.3 closes it.
		/// </summary>
		private const double UnselectThreshold = 0.2f;

		// 共通
		public event Command OnBattle;

		/// <summary>
		/// These Command events are only declared here, and no code in this class raises them; the
		/// one subscription made in this class is the constructor's OnShowPeople handler.
		/// </summary>
		public event Command OnMap;

		public event Command OnSetUp;

		public event Command OnSetUpLog;

		public event Command OnSetUpNews;

		public event Command OnSetUpHelp;

		public event Command OnSetUpHelpForTeamPvP;

		public event Command OnShowProgressForTeamPvP;

		public event Command OnAchievement;

		public event Command OnOpenPictureBook;

		public event Command OnFinishResult;

		public event Command OnHome;

		public event Command OnShop;

		public event Command OnMission;

		public event Command OnItem;

		public event Command OnUpgrade;

		public event Command OnLevelUp;

		public event Command OnView;

		public event Command OnFriend;

		public event Command OnAreaSelect;

		public event Command OnPresent;

		public event Command OnFollow;

		public event Command OnUnfollow;

		public event Command OnStorage;

		public event Command OnShowPeople;

		public event Command OnExtendArea;

		// 自分街
		public event Command OnEdit;

		public event Command OnEditCancel;

		public event Command OnEditSave;

		public event Command OnEditDeleteAll;

		public event Command OnEditDeleteMode;

		public event Command OnEditCopy;

		public event Command OnCamera;

		public event Command OnRanking;

		public event Command OnHomeArea;

		public event Command OnEventInfomation;

		public event Command OnPeopleRanking;

		/// <summary>
		/// Closes the balloon only when a building was actually selected; a null argument leaves
		/// the UI as it is.
		/// </summary>
		private void HandleSelectBuilding(Building b)
		{
			if (b != null)
				CloseMinorUI();
		}

		private void HandleSelectField(global::Grid b)
		{
			if (b != null)
				CloseMinorUI();
		}

		/// <summary>
		/// Any object interaction on the grid closes the balloon, with no condition.
		/// </summary>
		private void HandleProcessObject()
		{
			this.CloseMinorUI();
		}

		private void HandleProcessScroll(Vector2 p, float t)
		{
			if (t > UnselectThreshold)
				this.CloseMinorUI();
		}

		/// <summary>
		/// The optional flags choose friend or multi view, and both false means single view. The
		/// handlers added here stay on the session, the user and the GridInput singleton until
		/// Dispose removes them. Until then those objects hold references to this instance and keep
		/// calling it.
		/// </summary>
		public GameViewModel(Session session, UserModel user, bool isFriend = false, bool isMulti = false) : base(user)
		{
			m_session = session;
			m_user = user;
			m_session.OnEvent += HandleSessionEvent;
			m_user.OnEvent += HandleEvent;

			// Routes OnShowPeople to the balloon toggle.
			OnShowPeople += () => OnShowPeopleButton(); // 人数ボタンタッチ

			m_isFriendView = isFriend;
			m_isMultiView = isMulti;
			// Replaces the field initializer's default HuntingViewModel with one bound to this
			// session and the HuntEventHandler singleton.
			m_huntingContext = new HuntingViewModel(session, HuntEventHandler.Instance);

			GridInput.Instance.OnSelectBuilding += HandleSelectBuilding;
			GridInput.Instance.OnSelectField += HandleSelectField;
			GridInput.Instance.OnProcessObject += HandleProcessObject;
			GridInput.Instance.OnProcessScroll += HandleProcessScroll;

			SetDirty();
		}

		/// <summary>
		/// True only when neither the friend flag nor the multi flag was passed to the constructor.
		/// </summary>
		public bool isSingleView
		{
			get { return !isFriendView && !isMultiView; }
		}

		public bool isFriendView
		{
			get { return m_isFriendView; }
		}

		public bool isOfficialCity
		{
			get { return m_session.isOfficialCity; }
		}

		/// <summary>
		/// A friend view always counts as having a visitor; otherwise the session's visitor list
		/// must be non-null and non-empty.
		/// </summary>
		private bool isExistVisitor
		{
			get
			{
				if (isFriendView)
					return true;
				return m_session.visitors != null && m_session.visitors.Count > 0;
			}
		}

		/// <summary>
		/// Any one condition is enough: the message log is open, it has unread messages, a visitor
		/// exists, or the current area setting enables chat.
		/// </summary>
		public bool requireChat
		{
			get
			{
				FriendMessageLogViewModel messageLog = FriendSocialManager.Instance.friendMessageLog.viewModel;
				return messageLog.isOpened || messageLog.unreadMessageCount > 0 || isExistVisitor ||
				       President.Models.Session.current.areaSetting.useChat;
			}
		}

		public bool isMultiView
		{
			get { return m_isMultiView; }
		}

		public bool isView
		{
			get { return BackBuildingViewManager.Instance.isActive; }
		}

		public int goodCount
		{
			get { return m_user.good; }
		}

		/// <summary>
		/// A non-null isFollowedVisiable overrides the login model. When it is null, the result is
		/// false unless the current login model is a FriendLoginModel that is followed.
		/// </summary>
		public bool isFollowed
		{
			get
			{
				if(isFollowedVisiable.HasValue) return isFollowedVisiable.Value;
				
				var friendLoginModel = Main.Instance.currentLoginModel as FriendLoginModel;
				return friendLoginModel != null && friendLoginModel.isFollowed;
			}
		}

		public bool? isFollowedVisiable;

		public string userName
		{
			// A non-null TempUserName replaces the user's own name; setting it back to null
			// restores the original name.
			get { return TempUserName != null ? TempUserName : m_user.name; }
		}

		public string TempUserName;


		public bool isValidRateIcon
		{
			get
			{
				// The icon appears once the PvP unlock tutorial scene is finished for the
				// session's self, or in a pseudo multi session, or in a friend view.
				var isRate = SceneDef.Get("TUTORIAL_PVP_UNLOCK_INSTRUCTION").IsFinish(m_session.self);
				return isRate || (m_session.isPseudo && m_session.isMulti) || m_session.isFriendView;
			}
		}

		public string ownerName
		{
			get
			{
				// In another player's city the owner is the session's self. In the player's own
				// city it is userName, so TempUserName applies there.
				if (!m_session.isMyCity)
					return m_session.self.name;
				return userName;
			}
		}

		public long ownerPeople
		{
			get { return m_session.self.population.currentPeople; }
		}

		public bool isOnlineSelf
		{
			get { return m_session.isOnlineSelf; }
		}

		public int level
		{
			get { return Session.current.self.level.value; }
		}

		public long currentPeople
		{
			// Adds the visualization controller's peopleOffset to the stored population, so the
			// displayed count can differ from the model. The level progress properties below use
			// this adjusted figure.
			get { return m_user.population.currentPeople + PopulationVisualizationController.Instance.peopleOffset; }
		}

		public int currentSupportRate
		{
			// Multiplies by 100 and truncates toward zero: 0.756 becomes 75.
			get { return (int) (m_user.population.supportRateForDisplay*100); }
		}

		public long people
		{
			// Rounds the capacity up before the cast: 120.2 becomes 121.
			get { return (int) Mathf.Ceil(m_user.population.peopleCapacity); }
		}

		public string currentRank
		{
			get
			{
				// A rank of -1 means not ranked, and the join-ranking string is shown instead of a
				// number.
				return m_session.user.starCoinRank != -1
					? m_session.user.starCoinRank.ToString()
					: GameString.GetString(Message.Common_msg.RANKING_JOIN);
			}
		}

		public string currentPeopleRank
		{
			get
			{
				return m_session.user.peopleRank != -1
					? m_session.user.peopleRank.ToString()
					: GameString.GetString(Message.Common_msg.RANKING_JOIN);
			}
		}

		public long currentLevelRequire
		{
			get
			{
				// The span of the current level is the next threshold minus the current one. At
				// the top level both come from the same level, so the span is 0.
				long num = m_user.level.people;
				return this.nextLevelPeople - num;
			}
		}

		public int currentLevelProgress
		{
			get
			{
				// With thresholds 1000 and 1500 and 1200 current people, this returns 200. A
				// result below 0 or above the span of 500 is clamped.
				float num = currentPeople - m_user.level.people;
				num = Mathf.Clamp(num, 0, currentLevelRequire);
				return (int) num;
			}
		}

		public long nextLevelPeople
		{
			get
			{
				// Falls back to the current level when GetNextLevel returns null.
				var nextLevel = m_user.level.GetNextLevel() ?? m_user.level;
				return nextLevel.people;
			}
		}

		public float remainNextLevelPeople
		{
			// Returns 0 instead of a negative value once current people pass the next threshold.
			get { return Mathf.Max(0f, this.nextLevelPeople - this.currentPeople); }
		}

		public bool canUseStorage
		{
			get { return m_session.isPreparing; }
		}

		public bool isMultiPlay
		{
			get { return Session.current.isMulti; }
		}

		public bool isPseudo
		{
			get { return Session.current.isPseudo; }
		}

		public bool extendByCoin
		{
			get { return President.Models.Session.current.areaSetting.extendByCoin; }
		}

		public bool isTeamMulti
		{
			get { return Session.current.isTeamMulti; }
		}

		public bool isNpcMulti
		{
			get { return Session.current.isNpcMulti; }
		}

		public bool hasMultiHelp
		{
			get { return !string.IsNullOrEmpty(Session.current.teamPvPHelpPath); }
		}

		public bool is1On1
		{
			// A team match counts as one-on-one only when all teams together hold exactly two
			// users.
			get { return Session.current.isTeamMulti && Session.current.allUsers.Count() == 2; }
		}

		public bool hasProgress
		{
			get
			{
				// True once more than progressDuration has passed since the area start; a zero
				// duration keeps it false.
				var areaSetting = Session.current.areaSetting;
				var passed = TimeProvider.Instance.GetTime() - areaSetting.startAt;
				return areaSetting.progressDuration != TimeSpan.Zero && passed > areaSetting.progressDuration;
			}
		}

		public bool isBet
		{
			get { return Session.current.isBet; }
		}

		public string multiTitle
		{
			get
			{
				// Uses the name of the first NPC among the other users, or an empty string when
				// none is an NPC.
				var npc = Session.current.otherUsers.FirstOrDefault(u => u.isNpc);
				if (npc == null) return string.Empty;
				return npc.name;
			}
		}

		public IEnumerable<long> teamPopulations
		{
			// Reads each team's population from the team's first user through TeamModel. This
			// iterates teams, while the flag counts below iterate allTeams.
			get { return Session.current.teams.Select(t => TeamModel.GetCurrentPeople(t.users[0])); }
		}

		public IEnumerable<int> teamFlagCounts
		{
			get { return Session.current.allTeams.Select(t => TeamModel.GetFlagCount(t.users.ElementAtOrDefault(0))); }
		}

		public IEnumerable<string> userName1on1s
		{
			get
			{
				if (is1On1)
				{
					// In a one-on-one match, yields the first user's name for each team in
					// allTeams order.
					return Session.current.allTeams.Select(t => t.users.First().GetValue(Session.current).name);
				}

				// Outside a one-on-one match, returns exactly two empty strings.
				return new List<string>
				{
					string.Empty,
					string.Empty
				};
			}
		}

		public IEnumerable<bool> teamFlagCountOverThreshould
		{
			// True for a team when its flag count exceeds 5; a count of exactly 5 gives false.
			get { return teamFlagCounts.Select(c => c > 5); }
		}

		public IEnumerable<IEnumerable<ViewModel>> teamFlags
		{
			// Each inner sequence repeats one ViewModel instance c times, so it carries a count
			// rather than distinct items.
			get { return teamFlagCounts.Select(c => Enumerable.Repeat(new ViewModel(), c)); }
		}
 
		public long totalTeamPopulation
		{
			get { return teamPopulations.Sum(); }
		}

		public bool enablePicture
		{
			get
			{
				// True when any current event enables pictures, or when the source login model has
				// a non-null, non-empty finishedCaptures.
				bool isAnyPicture = Session.current.events.GetCurrentEvents().
				Where(x => x.enablePicture).Any();
				return isAnyPicture || (Session.current.sourceLoginModel.finishedCaptures != null &&
				( Session.current.sourceLoginModel.finishedCaptures.Any()));
			}
		}

		public bool enableLayout
		{
			get { return VersionContext.IsCompatibleWith(App.VersionNumber.Layout) && m_user.layout.isShowLayoutMenu; }
		}

		public bool noticeExchange
		{
			// The exchange notice appears only outside an inner area and only when the session has
			// an exchange request.
			get { return !Session.current.user.area.isInnerArea && Session.current.hasExchangeRequest; }
		}

		public Vector3 noticeExchangePosition
		{
			get
			{
				// Moves the notice one slot right for each of the log and picture notices shown:
				// neither gives x -130, one gives -57, and both give 20.
				if (this.haveLog && this.noticePicture)
					return new Vector3(20, -144, 0);
				if (this.haveLog || this.noticePicture)
					return new Vector3(-57, -144, 0);
				return new Vector3(-130, -144, 0);
			}
		}

		public bool noticePicture
		{
			get { return Session.current.events.GetCurrentEvents().Where(x => x.enablePicture).Any(); }
		}

		public Vector3 noticePicturePosition
		{
			// The same slot rule applies: the picture notice sits at -130 alone and at -57 when
			// the log notice is present.
			get { return !this.haveLog ? new Vector3(-130, -144, 0) : new Vector3(-57, -144, 0); }
		}

		public string prepareTimeRemainings
		{
			get
			{
				// Preparation ends PrepareCalculator.Duration after the area start. Once that time
				// has passed the span is negative, and it goes to the formatter unchanged.
				DateTime prepareFinishedAt = m_session.areaSetting.startAt + PrepareCalculator.Duration;
				TimeSpan restPrepareTime = prepareFinishedAt - TimeProvider.time;
				return TimeFormatter.FormatTimeSpanForGameUI(restPrepareTime);
			}
		}

		public string timeRemainings
		{
			get
			{
				// Returns an empty string when the current session has no area setting.
				if (Session.current.areaSetting == null) return string.Empty;
				TimeSpan restTime = Session.current.areaSetting.endAt - TimeProvider.time;
				return TimeFormatter.FormatTimeSpanForGameUI(restTime);
			}
		}

		public string rank
		{
			get { return string.Format("{0}", Session.current.self.rank); }
		}

		public SpriteRepresentation rateImage
		{
			get
			{
				if (Session.current.self.rating == null)
					return null;
				return SpriteRepresentation.Rate(Session.current.self.rating.def.fileName);
			}
		}

		public SpriteRepresentation rateImageLarge
		{
			get
			{
				if (Session.current.self.rating == null)
					return null;
				return SpriteRepresentation.Rate(Session.current.self.rating.def.fileNameBig);
			}
		}

		public string rateName
		{
			get { return Session.current.self.rating.def.name + Session.current.self.rating.def.className; }
		}

		public float rateCurProd
		{
			get
			{
				if (Session.current.self.rating == null)
					return 0f;
				// Places the rating point between the def's downPoint and upPoint as a fraction:
				// down 100, up 300 and point 250 give 150/200 = 0.75. rateMaxProd is fixed at 1 to
				// match.
				int maxPoint = Session.current.self.rating.def.upPoint - Session.current.self.rating.def.downPoint;
				int currentPoint = Session.current.self.rating.point - Session.current.self.rating.def.downPoint;
				return currentPoint / ((float) maxPoint);
			}
		}

		public float rateMaxProd
		{
			get { return 1f; }
		}

		public string rateCurrentPoint
		{
			get
			{
				if (Session.current.self.rating == null)
					return string.Empty;
				return Session.current.self.rating.point.ToString();
			}
		}

		public string rateNextPoint
		{
			get
			{
				if (Session.current.self.rating == null)
					return string.Empty;
				return Session.current.self.rating.def.upPoint.ToString();
			}
		}

		public string currentSupportIcon
		{
			get
			{
				// Shows the happy icon at a peopleRate of 0.5 or more and the sad icon below that.
				if (m_user.population.peopleRate >= 0.5f) return "CB_UI_Sign_Happines01_A_001";
				return "CB_UI_Sign_Sad01_A_001";
			}
		}

		public int storageNewCount
		{
			get { return Main.Instance.playerPrefsModel.newStorageItems.Count(); }
		}

		public int currentShopItemCount
		{
			get
			{
				var constants = ConstantsDef.Instance;
				var userValue = m_user.level.GetValue();
				var limit = GridFacade.Instance.session.storeLimit;
				// Keeps store-category defs that are outside the ignored badge groups, not blocked
				// by the store limit and unlocked at the user's level, then sums their buyable
				// numbers. Entries equal to int.MaxValue are dropped before the sum, so they add
				// nothing.
				return Def<StoreBuildingDef>.GetAll()
					.Where(s => s.category.group.type == CategoryType.STORE)
					.Where(s => !constants.ignoreBadgeCategoryGroupIdSet.Contains(s.category.group.id))
					.Where(s => !limit.isBlocked(s))
					.Where(s => s.requiredLevel.GetValue() <= userValue)
					.Select(s => m_user.GetBuyableNum(s.building, Session.current, null))
					.Where(x => x != int.MaxValue)
					.Sum();
			}
		}

		public int currentMissionCount
		{
			// Both mission counts are 0 while the user's name is null or empty.
			get { return (String.IsNullOrEmpty(m_user.name)) ? 0 : m_user.missions.GetVisibleMissionCount(); }
		}

		public int newMissionCheckedCount
		{
			get { return (String.IsNullOrEmpty(m_user.name)) ? 0 : m_user.missions.GetNewMissionCheckedCount(); }
		}

		public bool havePresent
		{
			get
			{
				// Presents, like the city log below, are hidden in multi view even when counts
				// exist.
				return m_user.notice > 0 && !isMultiView;
			}
		}

		public int presentUpdate
		{
			// Returns 1 while checkedNotice is below notice, and 0 otherwise.
			get { return m_user.checkedNotice >= m_user.notice ? 0 : 1; }
		}

		public int snsUpdate
		{
			get { return this.m_user.snsNotice; }
		}

		public bool haveLog
		{
			get { return m_user.citylog > 0 && !isMultiView; }
		}

		public int logCount
		{
			get { return m_user.citylog; }
		}

		public PvPEventInfoViewModel pvpEventInfo
		{
			// Created on first access and reused after that.
			get { return m_pvpEvent ?? (m_pvpEvent = new PvPEventInfoViewModel(m_session, m_user)); }
		}

		public HuntingViewModel huntingContext
		{
			get { return m_huntingContext; }
		}

		private PvPEventInfoViewModel m_pvpEvent;

		public long coinOffset
		{
			get { return m_coinOffset; }
			// Calls SetDirty so that offsetCoin is reread: a coin of 500 with an offset of -100
			// gives 400.
			set
			{
				m_coinOffset = value;
				SetDirty();
			}
		}

		public long offsetCoin
		{
			get { return coin + m_coinOffset; }
		}

		public bool isMovePriceChange
		{
			// True whenever the rate for this user is anything other than exactly 1.
			get { return !(m_session.abilities.GetMovePriceChangeRate(m_user) == 1); }
		}

		public int atom1
		{
			// atom1 to atom4 read counts for the first four entries of atomicItems, so that list
			// needs at least four entries.
			get { return m_user.items.GetCount(ConstantsDef.Instance.atomicItems[0]); }
		}

		public int atom2
		{
			get { return m_user.items.GetCount(ConstantsDef.Instance.atomicItems[1]); }
		}

		public int atom3
		{
			get { return m_user.items.GetCount(ConstantsDef.Instance.atomicItems[2]); }
		}

		public int atom4
		{
			get { return m_user.items.GetCount(ConstantsDef.Instance.atomicItems[3]); }
		}

		public SpriteRepresentation atomSprite1
		{
			// Icons for the same four atomicItems entries, in the same order as the counts.
			get { return ConstantsDef.Instance.atomicItems[0].icon; }
		}

		public SpriteRepresentation atomSprite2
		{
			get { return ConstantsDef.Instance.atomicItems[1].icon; }
		}

		public SpriteRepresentation atomSprite3
		{
			get { return ConstantsDef.Instance.atomicItems[2].icon; }
		}

		public SpriteRepresentation atomSprite4
		{
			get { return ConstantsDef.Instance.atomicItems[3].icon; }
		}

		/// <summary>
		/// These balance values are snapshots that only ReloadBalanceInfo sets, not live reads.
		/// </summary>
		public float balancePopulation { get; private set; }

		public float balanceBusiness { get; private set; }

		public float balanceEnvironment { get; private set; }

		public float balanceMax { get; private set; }

		public void ReloadBalanceInfo()
		{
			var balance = m_user.population.balance;
			// With a null balance the previous values stay, but SetDirty still runs.
			if (balance != null)
			{
				balancePopulation = balance.population;
				balanceBusiness = balance.business;
				balanceEnvironment = balance.environment;
				balanceMax = balance.max;
			}

			SetDirty();
		}

		public bool hasNextAreaGrowing
		{
			// Both next-growing members query the session with the same arguments. The text is the
			// people count followed by the localized unit, or empty when none exists.
			get { return Session.current.GetNextGrowing(m_user, true) != null; }
		}

		public string nextAreaGrowing
		{
			get
			{
				var nextGrowing = Session.current.GetNextGrowing(m_user, true);
				if (nextGrowing != null)
					return string.Format("{0}{1}", nextGrowing.people, GameString.GetString(Message.Common_msg.PEOPLE));
				return string.Empty;
			}
		}

		public bool isEventInfoImage
		{
			get
			{
				// Only shop events count here; the image is the first non-null one among them.
				return Session.current.events.GetCurrentEvents().OfType<ShopEventModel>().Any(e => e.infomationImage != null);
			}
		}

		public SpriteRepresentation eventInfomationImage
		{
			get
			{
				return Session.current.events.GetCurrentEvents()
					.OfType<ShopEventModel>()
					.Select(e => e.infomationImage)
					.FirstOrDefault(e => e != null);
			}
		}

		public bool isShopButtonImage
		{
			get { return Session.current.showEventShop; }
		}

		public SpriteRepresentation shopFrontImage
		{
			get
			{
				// The front image, back image and shop timer all pick the same first shop event
				// that shows the event shop and has either image, so one of the two images may
				// still be null.
				var eventInfo = Session.current.events.GetCurrentEvents().OfType<ShopEventModel>()
						.FirstOrDefault(e => e.showEventShop && (e.frontImage != null || e.backImage != null));
				return eventInfo == null ? null : eventInfo.frontImage;
			}
		}

		public SpriteRepresentation shopBackImage
		{
			get
			{
				var eventInfo = Session.current.events.GetCurrentEvents().OfType<ShopEventModel>()
						.FirstOrDefault(e => e.showEventShop && (e.frontImage != null || e.backImage != null));
				return eventInfo == null ? null : eventInfo.backImage;
			}
		}

		public TimeSpan shopEventTime
		{
			get
			{
				var eventInfo = Session.current.events.GetCurrentEvents().OfType<ShopEventModel>()
						.FirstOrDefault(e => e.showEventShop && (e.frontImage != null || e.backImage != null));
				// MaxValue means no such event exists; otherwise this is the time to its end plus
				// five seconds.
				if (eventInfo == null) return TimeSpan.MaxValue;
				return eventInfo.endAt - TimeProvider.time + new TimeSpan(0, 0, 5); // 5秒遅らせる
			}
		}

		public bool isBattleButtonImage
		{
			get
			{
				// No image while a battle is playing, has ended or is matching, or when the multi
				// status has no option.
				if (this.isBattleTime || this.isBattleEnd || this.isBattleEntry)
					return false;

				if (Session.current.multi == null || Session.current.multi.option == null)
					return false;

				return true;
			}
		}

		public SpriteRepresentation battleButtonImage
		{
			get
			{
				if (!this.isBattleButtonImage)
					return null;

				// Returns the image only once the option's start time has passed.
				if (Session.current.multi.option.startAt <= TimeProvider.time)
				{
					return Session.current.multi.option.buttonImage;
				}

				return null;
			}
		}

		public bool isBattleTime
		{
			get
			{
				if (Session.current.multi == null)
					return false;

				if (Session.current.multi.type != TournamentStatusType.PLAYING)
					return false;

				// Measured against the multi status's own GetCurrentTime, not TimeProvider.
				// Together with isBattleEnd, this splits the PLAYING state at endAt.
				if (Session.current.multi.endAt > Session.current.multi.GetCurrentTime())
					return true;

				return false;
			}
		}

		public TimeSpan battleTime
		{
			get
			{
				if (!this.isBattleTime)
					return TimeSpan.Zero;

				return Session.current.multi.endAt - Session.current.multi.GetCurrentTime();
			}
		}

		public TimeSpan battleEventTime
		{
			get
			{
				// Returns MaxValue while the button is hidden or while UpdateMultiState awaits its
				// response. Otherwise it gives the time until the option starts, or after the
				// start the time until it ends plus five seconds.
				if (!isBattleButtonImage)
					return TimeSpan.MaxValue;

				if (m_isMultiUpdating)
					return TimeSpan.MaxValue;

				if ((Session.current.multi.option.startAt <= TimeProvider.time))
				{
					return Session.current.multi.option.endAt - TimeProvider.time + new TimeSpan(0, 0, 5); // 5秒遅らせる
				}

				return Session.current.multi.option.startAt - TimeProvider.time;
			}
		}

		public void UpdateMultiState()
		{
			if (President.Models.Session.current.multi == null)
				return;

			// While the option is missing or still running, this only calls SetDirty. After its
			// endAt a new status is requested, and the callback replaces Session.current.multi and
			// clears the updating flag.
			if (Session.current.multi.option == null || Session.current.multi.option.endAt > TimeProvider.time)
			{
				SetDirty();
				return;
			}

			m_isMultiUpdating = true;

			Singleton<HttpManager>.I.GetMultiStatus((MultiPlayStatusModel multi) =>
				{
					President.Models.Session.current.multi = multi;
					m_isMultiUpdating = false;
					SetDirty();
				}
			);
		}

		public bool isBattleEnd
		{
			get
			{
				if (Session.current.multi == null)
					return false;

				if (Session.current.multi.type == TournamentStatusType.PLAYING &&
				    Session.current.multi.endAt <= Session.current.multi.GetCurrentTime())
					return true;

				return false;
			}
		}

		public bool isBattleEntry
		{
			get
			{
				if (Session.current.multi == null)
					return false;

				// Entry covers both the MATCHING and the NUMBER_MATCHING states.
				if (Session.current.multi.type == TournamentStatusType.MATCHING ||
				    Session.current.multi.type == TournamentStatusType.NUMBER_MATCHING)
					return true;

				return false;
			}
		}

		public bool isDeleteMode
		{
			get { return GridFacade.Instance.isStorageMode; }
		}

		public override void Dispose()
		{
			// Removes the handlers the constructor added; the session and user handlers are
			// skipped when those fields are null.
			if (m_session != null)
				m_session.OnEvent -= this.HandleSessionEvent;

			if (m_user != null)
				m_user.OnEvent -= this.HandleEvent;

			GridInput.Instance.OnSelectBuilding -= HandleSelectBuilding;

			GridInput.Instance.OnSelectField -= HandleSelectField;
			GridInput.Instance.OnProcessObject -= this.HandleProcessObject;
			GridInput.Instance.OnProcessScroll -= this.HandleProcessScroll;
		}

		private void HandleSessionEvent(Session.Event evt)
		{
			// Every session or user event, whatever its kind, only calls SetDirty; properties are
			// computed again when next read.
			SetDirty();
		}

		private void HandleEvent(UserModel.Event evt)
		{
			SetDirty();
		}

		protected void OnGood()
		{
			// The local good count changes only in the request's callback, through OnSetGood,
			// which adds one.
			Singleton<HttpManager>.I.Good(m_user.id,
				(m) =>
				{
					this.OnSetGood(m);
				}
			);
		}

		private void OnSetGood(UpdateModel m)
		{
			m_user.good += 1;
			SetDirty();
		}

		protected void OnShowPeopleButton()
		{
			// Opening the balloon also closes the game menu button; closing the balloon leaves the
			// menu as it is.
			showPeopleBalloon = !showPeopleBalloon;
			if (showPeopleBalloon)
			{
				GameUI.Instance.MenuButton.opened = false;
			}
			SetDirty();
		}

		public bool showPeopleBalloon { get; set; }


		public bool enableCameraButton
		{
			get
			{
				// Needs a share model that exists and is enabled, and a player preference that
				// does not hide the camera.
				return m_session.shareScreenShotModel != null && m_session.shareScreenShotModel.enable && !Main.Instance.playerPrefsModel.hideShareCamera;
			}
		}

		public void CloseMinorUI()
		{
			// Calls SetDirty only when the balloon was open, so repeated grid input on a closed
			// balloon changes nothing.
			if (showPeopleBalloon)
			{
				showPeopleBalloon = false;
				SetDirty();
			}
		}

		public BetViewModel bet
		{
			get { return m_bet; }
			set
			{
				m_bet = value;
				SetDirty();
			}
		}

		public bool enableRanking
		{
			get
			{
				// Ranking is off in multi sessions and when no open trigger is defined for the
				// ranking button; people ranking also needs a positive peopleRanking.
				return !Session.current.isMulti && OpenUITriggerDef.Get(GameUIElement.Behaviour.BTN_RANKING) != null;
			}
		}

		public bool enablePeopleRanking
		{
			get
			{
				return !Session.current.isMulti && OpenUITriggerDef.Get(GameUIElement.Behaviour.BTN_RANKING) != null &&
				      Session.current.peopleRanking > 0;
			}
		}

		public string areaName
		{
			get { return President.Models.Session.current.user.area.def.name; }
		}

		public string areaPeople
		{
			get { return President.Models.Session.current.user.area.people + "人"; }
		}

		public int areaIncreaseCoinPerMin
		{
			get
			{
				// Divides maxCoin by the increase time in minutes and rounds: 600 coins over 120
				// minutes gives 5. Math.Round rounds halves to even, so 2.5 gives 2. A zero or
				// negative duration returns 0 before any division.
				double totalMin = Session.current.user.area.increaseTime.TotalMinutes;
				if (totalMin <= 0) return 0;
				int incCoin = (int) Math.Round(Session.current.user.area.maxCoin/totalMin);
				return incCoin;
			}
		}

		public long areaCoinCapacity
		{
			get { return President.Models.Session.current.user.area.maxCoin; }
		}

		public long areaIncreaseSpaCoin
		{
			get { return President.Models.Session.current.user.population.spaMaxCoin; }
		}

		public SpriteRepresentation restaurantItem
		{
			get
			{
				var restaurantEvent = Session.current.restaurantEvent;
				// Returns null when the session has no restaurant event.
				return restaurantEvent != null ? Session.current.restaurantEvent.eventItem.icon : null;
			}
		}

		public bool isInnerArea
		{
			get { return this.m_user.area.isInnerArea; }
		}


		public bool isCommercialInnerArea
		{
			get { return this.m_user.area.isCommercialInnerArea; }
		} 

		public bool isSpaArea
		{
			get { return this.m_user.area.isSpaArea; }
		}
		
		public int mallCondition
		{
			get { return (int)m_user.area.GetInnerAreaCondition(); }
		}

		public bool isMallConditionExcellent
		{
			get { return this.m_user.area.GetInnerAreaCondition() == AreaModel.InnerAreaCondition.EXCELLENT; }
		}

		public bool isMallConditionGood
		{
			get { return this.m_user.area.GetInnerAreaCondition() == AreaModel.InnerAreaCondition.GOOD; }
		}

		public bool isMallConditionBad
		{
			get { return this.m_user.area.GetInnerAreaCondition() == AreaModel.InnerAreaCondition.NORMAL; }
		}

		public int curMallCondition
		{
			get { return this.m_user.area.GetInnerAreaConditionRate(); }
		}

		public int maxMallCondition
		{
			// curMallCondition is shown against this fixed maximum of 100.
			get { return 100; }
		}

		public bool isElectricityBad
		{
			get { return this.m_user.electricity.insufficient; }
		}

		public bool isWaterBad
		{
			get { return this.m_user.water.insufficient; }
		}

		public int maxWater
		{
			get { return this.m_user.water.total; }
		}

		public int curWater
		{
			get { return this.m_user.water.current; }
		}

		public string WaterRemainDesc
		{
			get
			{
				// Formats the current amount with thousands separators into the localized
				// remaining-amount string; the electricity text below follows the same pattern.
				return string.Format(GameString.GetString(Message.Common_msg.BUILDING_INFO_REMAIN_FORMAT), Mathf.RoundToInt(this.curWater).ToString("N0"));
			}
		}

		public int maxElectricity
		{
			get { return this.m_user.electricity.total; }
		}

		public int curElectricity
		{
			get { return this.m_user.electricity.current; }
		}

		public string electricityRemainDesc
		{
			get
			{
				return string.Format(GameString.GetString(Message.Common_msg.BUILDING_INFO_REMAIN_FORMAT), Mathf.RoundToInt(this.curElectricity).ToString("N0"));
			}
		}

		private long m_coinOffset = 0;
		/// <summary>
		/// True only between an UpdateMultiState request and its callback.
		/// </summary>
		private bool m_isMultiUpdating = false;
		private BetViewModel m_bet = null;
		/// <summary>
		/// The constructor replaces this default with a session-bound instance.
		/// </summary>
		private HuntingViewModel m_huntingContext = new HuntingViewModel();

		/// <summary>
		/// These are the session and user passed to the constructor; several properties read
		/// Session.current instead, which can be a different object.
		/// </summary>
		private Session m_session;
		private UserModel m_user;

		private bool m_isFriendView = false;
		private bool m_isMultiView = false;
	}
}
