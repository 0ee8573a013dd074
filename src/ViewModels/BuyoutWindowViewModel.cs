/*
 * Drives a buyout window for one target building. It keeps a success rate in whole percent, capped
 * by what the user's coin can afford and by the building's own clamp, and derives the price, time,
 * gauge fractions and title text from that rate. The constructor subscribes to the target
 * building's events and Dispose unsubscribes and clears the target, after which the getters that
 * check for null return empty or zero values. The private step and slider handlers change the rate
 * and end with SetDirty so bound views refresh. A list of supplier branches can be paged by
 * selectBranchNumber.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Message;
using President.Models;
using President.Models.Defs;

namespace President.ViewModels
{
	/// <summary>買い取りウィンドウのViewModel.</summary>
	/// <remarks>買い取りウィンドウのロジックのすべて。</remarks>
	public class BuyoutWindowViewModel : ViewModel
	{
		/// <summary>
		/// Makes Dispose run its unsubscribe and null-out only once.
		/// </summary>
		bool m_disposed = false;

		UserModel m_user;

		/// <summary>買い取りを実行する際に呼ばれるメソッド.</summary>
		public Action<BuildingModel> OnBuyout = x => { };

		/// <summary>OK.</summary>
		public event Command OnYes = () => { };

		/// <summary>Cancel.</summary>
		public event Command OnNo = () => { };

		/// <summary>Left.</summary>
		public event Command OnLeft = () => { };

		/// <summary>Right.</summary>
		public event Command OnRight = () => { };

		/// <summary>対象となるビルディング.</summary>
		public BuildingModel targetBuilding { get; private set; }

		/// <summary>現行の成功率.</summary>
		/// <remarks>スライダー制御につき100%スケール。</remarks>
		public int currentRate { get; private set; }

		public int selectBranchNumber;

		public List<BuildingModel> branchList { get; private set; }

		/// <summary>コンストラクタ.</summary>
		public BuyoutWindowViewModel(BuildingModel targetModel, UserModel user)
		{
			targetBuilding = targetModel;
			m_user         = user;
			selectBranchNumber= 0;
			// Suppliers for this user, keeping only available ones that are not already being
			// bought out; the list is built once here and is not refreshed later.
			branchList = user.buildings.buyoutSuppliers[user].Where(x => x.available).Where(x => !Session.current.buyouts.IsBuyouting(x)).ToList();
			currentRate    = 100;

			// The cap comes from the affordable rate, truncated by the int cast: a CalcBuyoutRate
			// of 0.456 gives 45, so the starting 100 becomes 45 before ClampSuccessRate applies
			// the building's own limits.
			int maxRate = (int)(targetBuilding.CalcBuyoutRate(m_user.coin) * 100);
			currentRate = Mathf.Min(currentRate, maxRate);
			currentRate = targetBuilding.ClampSuccessRate(currentRate);

			{
				// Dispose removes this handler; until then the building holds a reference to this
				// view model.
				targetModel.OnEvent += OnEvent;
			}
		}

		public override void Dispose()
		{
			if (!m_disposed)
			{
				targetBuilding.OnEvent -= OnEvent;
				targetBuilding          = null;
				m_disposed              = true;
			}
		}

		private void OnEvent(BuildingModel.Event evt)
		{
			try
			{
				// On any building event, the cancel command is raised if this user can no longer
				// buy the building out; the view is marked dirty either way.
				if (targetBuilding.IsPossibleToBuyout(m_user) == false)
				{
					OnNo.SafeInvoke();
				}

				SetDirty();
			}
			catch (Exception e)
			{
				// Errors are logged here instead of propagating back into the building's event
				// raiser.
				ExceptionDebugger.DetectUnsupportedException(e);
				logger.Error("error in view: {0}", e);
			}
		}

		public BuildingModel selectBranch
		{
			get
			{
				// ElementAtOrDefault returns null rather than throwing when the index is outside
				// the list, for example when branchList is empty.
				return branchList.ElementAtOrDefault(selectBranchNumber);
			}
		}

		/// <summary>買収に必要なコスト.</summary>
		public PriceModel price
		{
			get
			{
				// The percent is turned back into a fraction for the building, so 45 becomes 0.45.
				return targetBuilding != null ? targetBuilding.CalcBuyoutPrice(currentRate / 100f) : PriceModel.Empty;
			}
		}

		public string currentCoin
		{
			get
			{
				return Session.current.user.coin.ToString("#,0");
			}
		}

		public string needCoin
		{
			get
			{
				return price.coin.ToString("#,0");
			}
		}

		public string needTime
		{
			get
			{
				// The duration is added to tick zero and only the time-of-day part is printed as
				// HH:mm:ss.
				return (targetBuilding == null ? string.Empty : new DateTime(0L).Add(targetBuilding.GetFixedBuyoutTime()).ToString("HH:mm:ss"));
			}
		}

		public string successRate
		{
			get
			{	
				return currentRate.ToString() + "%";
			}
		}

		public SpriteRepresentation targetBuildingIcon
		{
			get
			{
				if (targetBuilding != null && targetBuilding.def != null)
				{
					return targetBuilding.def.icon;
				}
				return null;
			}
		}

		public string title
		{
			get
			{
				if (targetBuilding == null)
				{
					return string.Empty;
				}
				if (targetBuilding.isEmpty == false)
				{
					// For an owned building, the owner's name is wrapped in a color markup format
					// before it is inserted into the title; a left building uses the fixed
					// left-owner text instead.
					return string.Format(GameString.GetString(Message.Common_msg.BUYOUT_WINDOW_TITLE_FORMAT), string.Format(GetUserTextColorFormat(), targetBuilding.user.GetValue(Session.current).name), targetBuilding.def.name);
				}
				else
				{
					return string.Format(GameString.GetString(Message.Common_msg.BUYOUT_WINDOW_TITLE_FORMAT), GameString.GetString(Message.Common_msg.LEFTED_BUILDING_OWNER_NAME), targetBuilding.def.name);
				}
			}
		}

		public bool isBuyout
		{
			get { return targetBuilding != null; }
		}

		public bool isFirst
		{
			get
			{
				return  selectBranchNumber == 0;
			}
		}

		public bool isLast
		{
			get
			{
				// With an empty branchList, Count - 1 is -1, so isLast is false while isFirst is
				// true.
				return  selectBranchNumber == branchList.Count - 1;
			}
		}

		/// <summary>ゲージ表示用の成功率.</summary>
		public float successRateRate
		{
			get
			{
				return targetBuilding != null ? targetBuilding.SuccessRateRate(currentRate) : 0.0f;
			}
		}

		public float maxSuccessRateRate
		{
			get
			{
				if (targetBuilding == null)
				{
					return 0.0f;
				}
				// This uses the same cap as the constructor but recomputes it on every read, so
				// the gauge follows changes to the user's coin.
				int maxRate = (int)(targetBuilding.CalcBuyoutRate(m_user.coin) * 100);
				return targetBuilding.SuccessRateRate(maxRate);
			}
		}
		
		public float maxOverRateRate
		{
			get
			{
				// This is the part of the gauge above the affordable maximum.
				return 1.0f - maxSuccessRateRate;
			}
		}
		
		public float one
		{
			get { return 1.0f; }
		}

		/// <summary>元から用意する必要がないバインディング先になります.</summary>
		private void OnRateUp()
		{
			if (targetBuilding == null)
			{
				return;
			}

			// A step up at the cap is undone by the following Min, so the rate stays at the cap.
			currentRate += 1;
			int maxRate = (int)(targetBuilding.CalcBuyoutRate(m_user.coin) * 100);
			currentRate = Mathf.Min(currentRate, maxRate);
			currentRate = targetBuilding.ClampSuccessRate(currentRate);
			SetDirty();
		}

		/// <summary>元から用意する必要がないバインディング先になります.</summary>
		private void OnRateDown()
		{
			if (targetBuilding == null)
			{
				return;
			}

			// The lower bound of a step down is set only by ClampSuccessRate.
			currentRate -= 1;
			int maxRate = (int)(targetBuilding.CalcBuyoutRate(m_user.coin) * 100);
			currentRate = Mathf.Min(currentRate, maxRate);
			currentRate = targetBuilding.ClampSuccessRate(currentRate);
			SetDirty();
		}

		/// <summary>元から用意する必要がないバインディング先になります.</summary>
		private void OnSlideRate(System.Object value)
		{
			if (targetBuilding == null)
			{
				return;
			}

			// The boxed value must be a float for this unboxing cast to succeed; the building's
			// SuccessRate maps it to a percent.
			currentRate = targetBuilding.SuccessRate((float)value);
			SetDirty();
		}

		/// <summary>ユーザーの名前のカラーフォーマットを返す（しきたりのためここに書いている）.</summary>
		private string GetUserTextColorFormat()
		{
			if (targetBuilding == null)
			{
				return string.Empty;
			}
			var userList = Session.current.allUsers.ToList();
			// Users are sorted by id, but the index found is only used to test whether the owner
			// is among the session's users.
			userList.Sort((x, y) => x.id.CompareTo(y.id));
			var buildingUser = targetBuilding.user;
			var userIndex = userList.FindIndex(x => x.IsSameUser(buildingUser));
			if (userIndex == -1)
			{
				// An owner who is not found among the session users gets the default color format.
				return ConstantsDef.Instance.defaultColor.colorMarkUpFormat;
			}
			return buildingUser.GetValue(Session.current).nameColor.colorMarkUpFormat;
		}
	}
}
