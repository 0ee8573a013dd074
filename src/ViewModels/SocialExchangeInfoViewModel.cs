/*
 * Builds screen state for a social exchange board: one child view model per request, point
 * progress, the point reward, and the user's next-request timing. A donation raised by any child
 * goes to this object's OnDonate handler, after which every child and this view model are marked
 * dirty so the view redraws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using President.Models;
using President.Views;

namespace President.ViewModels
{
	public class SocialExchangeInfoViewModel : BasicViewModel
	{
		SocialExchangeInfoModel m_model;
		
		public Action<SocialExchangeViewModel, object> OnDonate;
		public Command OnRequest;
		public Command OnRefresh;
		
		public SocialExchangeInfoViewModel (SocialExchangeInfoModel model)
		{
			m_model = model;
			list = model.requests.Select(x => new SocialExchangeViewModel(x)).ToList ();

			pointRewardIcon = model.pointReward.GetIcon();
			pointRewardAmount = string.Format("x{0}", model.pointReward.GetAmount(Session.current.user));
			
			foreach (var it in list) {
				// Gives each handler its own captured child, so the child that raised the event is
				// the one passed on.
				var _ex = it;
				it.OnDonate += (object arg) => {
					// OnDonate must be assigned before any child raises its event, since invoking
					// a null delegate throws.
					OnDonate(_ex, arg);
					SetDirtyExchanges();
					SetDirty();
				};
			}
		}
		
		public SocialExchangeInfoModel model {
			get {
				return m_model;
			}
		}

		public List<SocialExchangeViewModel> list {
			get;
			set;
		}

		public int curPoint {
			get{ return m_model.currentPoint; }
		}

		public int maxPoint {
			get{ return m_model.maxPoint; }
		}

		public string textPoint{
			get { return string.Format("{0}/{1}",curPoint,maxPoint); }
		}

		public SpriteRepresentation pointRewardIcon { get; private set; }
		public string pointRewardAmount { get; private set; }

		public bool readyForRequest {
			get{ return m_model.nextRequestAt < TimeProvider.time; }
		}

		public bool requestCompleted {
			get {
				// Reads fullness from the first list entry, whichever request that is. An empty
				// list never reaches First because hasMyRequest is false there.
				return hasMyRequest && list.First().isMaxItem;
			}
		}

		public string nextRequestAt {
			get{ return TimeFormatter.FormatTimeSpanForGameUI(m_model.nextRequestAt - TimeProvider.time); }
		}

		public TimeSpan nextRequestSpan {
			get{ return m_model.nextRequestAt - TimeProvider.time; }
		}

		public string getText {
			get {
				return string.Format ("報酬 {0}", model.pointReward.GetRewardName());
			}
		}

		public bool refreshed {
			get; set;
		}

		public bool hasRequest {
			get {
				return refreshed && list.Any(r => !r.isMyRequest);
			}
		}

		/// <summary>
		/// Both this and hasRequest stay false until refreshed is set. After that, an empty list
		/// makes this true, since All holds for no elements.
		/// </summary>
		public bool hasNotRequest {
			get {
				return refreshed && list.All(r => r.isMyRequest);
			}
		}

		public bool hasMyRequest {
			get {
				return list.Any(r => r.isMyRequest);
			}
		}

		public void SetDirtyExchanges ()
		{
			list.ForEach(x => x.SetDirty());
		}
	}

}
