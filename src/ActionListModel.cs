/*
 * Collects actions from one user into a single request body, along with a status snapshot and a
 * send time. The constructor runs the first action's OnPost, stamps the time, builds an
 * ActionRequestModel from that action and packs it as the first entry. Each later Pack call either
 * merges the action into the last entry or appends it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

namespace President
{
	namespace Models
	{
		[Describe("アクションを")]
		public class ActionListModel
		{
			[SerializableField("status")]
			private ActionRequestModel status;

			[SerializableField("time", "リクエストの送信日時")]
			public System.DateTime time;

			[SerializableField("actions")]
			private List<PresidentAction> data = new List<PresidentAction>();

			protected ActionListModel() {
			}
			public ActionListModel(PresidentAction action) {
				action.executingContext.OnPost();
				var provider = TimeProvider.authorizedProvider;
				// When the authorized time provider is not valid, the time falls back to
				// DateTimeUtil.Default.
				time = provider.isValid ? provider.GetTime() : DateTimeUtil.Default;
				status = new ActionRequestModel(action);
				Pack(action, false);
			}

			public List<PresidentAction> actions {
				get {
					return data;
				}
			}

			/// <summary>
			/// Reads the first entry, so the list must not be empty; the public constructor always
			/// adds one.
			/// </summary>
			public PresidentAction.OwnerUserType ownerUserType {
				get {
					return data[0].ownerUserType;
				}
			}

			/// <summary>
			/// Merges into the last entry when forced or when that entry reports it is combinable,
			/// replaces the entry with the Combine result and returns it. Otherwise the action is
			/// appended and null is returned, which is also the result on an empty list.
			/// </summary>
			public ActionBase Pack(PresidentAction action, bool forceCombine) {
				int count = data.Count;
				bool combined = false;
				ActionBase combinedAction = null;
				if(count > 0) {
					if(forceCombine || data[count - 1].IsCombinable(action)) {
						data[count - 1] = data[count - 1].Combine(action);
						combined = true;
						combinedAction = data[count - 1];
					}
				}
				if(!combined) {
					data.Add(action);
				}
				return combinedAction;
			}

			public bool IsPackable(PresidentAction action) {
				return action.executingContext.IsSameUser(data[0].executingContext);
			}

			public bool IsForcePackable(PresidentAction action) {
				// True when the owner types match, or whenever the session's user and self ids are
				// equal.
				return action.ownerUserType == ownerUserType || Session.current.user.id == Session.current.self.id;
			}

			public IEnumerable<PresidentAction> GetActions() {
				return data;
			}
		}
	}
}
