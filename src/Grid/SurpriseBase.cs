/*
 * Runs one timed surprise event on the map: progress, rewards for the user's own actions,
 * completion, then a treasure box that is opened or expires. Setup must run before Start and
 * Update, because they read m_model and vm. Server action callbacks enter through OnAction, which
 * updates the model and the view model and hands out rewards. Later steps arrive through
 * OnComplete, OnCompleteAnimation, OnOpenTreasure and OnExpireTreasure. The private SurpriseState,
 * compared by its order, decides which steps may still run, and Close ends the object by
 * destroying it.
 */
using UnityEngine;
using System.Collections;
using President.Networking;
using President.Models;
using System;
using System.Collections.Generic;
using President.ViewModels;

namespace President.Grid
{
	public class SurpriseBase : MonoBehaviour
	{
		/// <summary>
		/// Seconds between two SyncAction calls from Update.
		/// </summary>
		protected const float SYNC_INTERVAL = 3.0f;

		[SerializeField]
		GameObject sendBalloon;
		[SerializeField]
		protected Transform center;

		protected SurpriseModel m_model;
		protected SurpriseViewModel vm;
		GameObject treasureBox;
		float syncTimer = 0.0f;
		int myCount = 0;
		/// <summary>
		/// Enumerator over the bonus rewards, always left on the entry still to be earned, or null
		/// when none remain.
		/// </summary>
		IEnumerator<SurpriseModel.BonusReward> bonusRewards;

		SurpriseState surpriseState = SurpriseState.Surprise;

		protected float elapsed { get; private set; }
		protected float duration { get; private set; }

		public SurpriseModel surprise
		{
			get
			{
				return m_model;
			}
		}

		public virtual void Setup(SurpriseModel surprise)
		{
			m_model = surprise;
			// True when the session's self id equals the user id; the view model receives this
			// flag.
			bool isFriend = President.Models.Session.current.self.id == President.Models.Session.current.user.id;
			// The view model gets OnBalloon and OnTapTreasure as its two callbacks, so the bound
			// UI drives those private methods.
			vm = new SurpriseViewModel((int)m_model.remainingCount, isFriend, this.OnBalloon, this.OnTapTreasure);
			vm.m_percentage = GetPercentage();
			vm.m_isShowProgress = true;
			GetComponent<Binders.BindingContext>().SetViewModel(vm);
			vm.SetDirty();

			if (surprise.bonusRewards != null)
			{
				// The enumerator is advanced once here so that Current is valid for
				// CanEarnBonusReward; an empty list becomes null instead.
				bonusRewards = surprise.bonusRewards.GetEnumerator();
				if (!bonusRewards.MoveNext())
				{
					bonusRewards = null;
				}
			}

			surpriseState = SurpriseState.Surprise;
			DateTime now = TimeProvider.Instance.GetTime();
			// Time already spent since the start; Update then adds frame time to it and caps it at
			// duration.
			elapsed = (float)(now - m_model.startAt).TotalSeconds;
			duration = m_model.duration;
		}

		void Start()
		{
			// A surprise that loads with nothing left to dig reports completion at once, with the
			// box the payload holds. It never goes through OnAction.
			if ((int)m_model.remainingCount <= 0)
			{
				Session.current.OnCompleteSurprise(m_model.expire, m_model.rewards);
			}
		}

		void OnBalloon()
		{
			AlertLog.I.AddMessage (GameString.GetString (Message.Common_msg.SURPRISE_HELP_MESSAGE), sendBalloon.transform.position);
			// The balloon is hidden after one send, so each Setup allows a single help request
			// from the UI.
			President.Models.Session.current.user.SurpriseSendActionTapped (this.m_model.id);
			vm.m_isShowBalloon = false;
			vm.SetDirty();
		}

		public virtual void OnTapped()
		{

		}

		/// <summary>
		/// Handles one dig action. The user's own actions raise myCount, and the model takes the
		/// new total. The default reward is then applied on every call that has one, a bonus only
		/// when myCount matches, and completion is checked last so rewards are given first.
		/// </summary>
		public virtual void OnAction(int userId, int totalCount)
		{
			if (President.Models.Session.current.user.id == userId) {
				myCount++;
			}
			m_model.OnAction (totalCount);
			Refresh ();

			if (CanEarnDefaultReward ()) {
				EarnDefaultReward ();
			}
			if (CanEarnBonusReward ()) {
				EarnBonusReward ();
			}
			if (IsComplete ()) {
				Complete ();
			}
		}

		void Refresh()
		{
			vm.m_hp = GetRemainingCount ();
			vm.m_percentage = GetPercentage ();
			vm.SetDirty ();
		}
		
		bool CanEarnDefaultReward()
		{
			// Null means the surprise has no per-action reward.
			return (surprise.defaultReward != null);
		}
		
		void EarnDefaultReward()
		{
			surprise.defaultReward.Apply (Session.current.user);
			// Coin rewards get the coin UI, a coin star and a coin burst sized by the amount; any
			// other reward type requests its own star.
			if (surprise.defaultReward as CoinReward != null) {
				GameUI.Instance.TemporaryShow(GameUIElement.Behaviour.COIN);
				ExpStarController.Instance.AddCoinStar (this.center.transform, Vector3.zero, 1);
				CollectCoinEffect.Instance.ShotCoin (this.center.transform.position, (surprise.defaultReward as CoinReward).GetAmount (Session.current.user), false);
			} else {
				surprise.defaultReward.RequestStar (this.center.transform, Vector3.zero);
			}
		}

		bool CanEarnBonusReward()
		{
			// Exact match on the current entry. Example: entry counts 5 and 10 are earned on the
			// user's 5th and 10th action, one at a time.
			return (bonusRewards != null && bonusRewards.Current.count == myCount);
		}

		void EarnBonusReward()
		{
			Reward reward = bonusRewards.Current.reward;
			reward.Apply (Session.current.user);
			if (reward as ItemReward != null) {
				(reward as ItemReward).RequestStar (this.center.transform, Vector3.zero, true);
			} else if (reward as CoinReward != null) {
				GameUI.Instance.TemporaryShow(GameUIElement.Behaviour.COIN);
				ExpStarController.Instance.AddCoinStar (this.center.transform, Vector3.zero, 1);
				CollectCoinEffect.Instance.ShotCoin (this.center.transform.position, (reward as CoinReward).GetAmount (Session.current.user), false);
			} else {
				reward.RequestStar (this.center.transform, Vector3.zero);
			}

			// Moves to the next entry, or drops the enumerator when none are left.
			if(!bonusRewards.MoveNext()){
				bonusRewards = null;
			}
		}

		bool IsComplete()
		{
			var remaining = GetRemainingCount();
			// The state check makes Complete send its request only once: after that the state is
			// SurpriseCompleting or later.
			if (remaining <= 0 && President.Models.Session.current.surprise != null && surpriseState < SurpriseState.SurpriseCompleting) {
				return true;
			}
			return false;
		}

		void Complete()
		{
			President.Models.Session.current.user.OnCompleteSurprise (m_model.id, President.Models.Session.current.self.id);
			surpriseState = SurpriseState.SurpriseCompleting;
		}

		/// <summary>
		/// Only the first call that finds the state below TreasureBox takes effect; repeats do
		/// nothing.
		/// </summary>
		public virtual void OnComplete()
		{
			if (surpriseState < SurpriseState.TreasureBox) {
				surpriseState = SurpriseState.TreasureBox;
				VisitorsReset ();
			}
		}

		/// <summary>
		/// Every visitor still in VisitorHit, own or other, goes back to idle and turns to 180
		/// degrees over two seconds.
		/// </summary>
		void VisitorsReset()
		{
			if (Session.current.myVisitor != default(Visitor) && Session.current.myVisitor.GetCurrentState () as VisitorHit != null) {
				Session.current.myVisitor.stateManager.Enter <President.Grid.VisitorIdle> ();
				iTween.RotateTo (Session.current.myVisitor.modelObject, iTween.Hash ("y", 180f, "time", 2f));
			}

			Visitor visitor;
			foreach (Visitor visitor2 in Session.current.visitors) {
				visitor = visitor2;
				if (visitor.GetCurrentState () as VisitorHit != null) {
					visitor.stateManager.Enter <President.Grid.VisitorIdle> ();
					iTween.RotateTo (visitor.modelObject, iTween.Hash ("y", 180f, "time", 2f));
				}
			}
		}

		void SetStateAllVisitors<T>() where T : VisitorState, new()
		{
			// Unity's object-to-bool test skips a missing or destroyed own visitor.
			if (Session.current.myVisitor) {
				Session.current.myVisitor.stateManager.Enter<T> ();
			}
			foreach (Visitor visitor2 in Session.current.visitors) {
				Visitor visitor = visitor2;
				visitor.stateManager.Enter<T> ();
			}
		}

		/// <summary>
		/// The box prefab loads through the requester, so treasureBox stays unset until
		/// OnUpdateHolder runs. The tap prompt is turned on only in the user's own city.
		/// </summary>
		public virtual void ShowTreasureBox()
		{
			AssetLocation location = AssetLocation.PrefabBundle ("MapCharacter", "Chara_Mob_P_Present_A_001");
			AssetRequester requester = new AssetRequester(0);
			requester.OnUpdateHolder += (AssetHolder obj) => {
				this.treasureBox = Instantiate(obj.asset) as GameObject;
				Transform transform = this.treasureBox.transform;
				transform.parent = base.transform;
				transform.localPosition = new Vector3(150f, 18f, 22f);
				transform.localRotation = Quaternion.Euler(320f, 0f, 0f);
				transform.localScale = new Vector3(4f, 4f, 4f);
			};
			requester.asset = location;

			vm.m_isShowProgress = false;
			vm.m_isShowBalloon = false;
			if (Session.current.isMyCity) {
				vm.m_isShowTapTreasure = true;
			}
			vm.SetDirty ();
		}

		/// <summary>
		/// Plays the clear sound and effect at the center, destroys the box, then calls the
		/// callback after two seconds.
		/// </summary>
		IEnumerator ExpireTreasureBox(System.Action callback)
		{
			vm.m_isShowProgress = false;
			vm.m_isShowBalloon = false;
			vm.m_isShowTapTreasure = false;
			vm.SetDirty();

			SoundManager.I.PlaySE("016_e_goldmine_clear");
			GameObject exprosion = Instantiate(Resources.Load("Effects/ef_goldmine_complete")) as GameObject;
			exprosion.transform.parent = GridFacade.Instance.transform;
			exprosion.transform.position = center.transform.position;
			exprosion.transform.rotation = Quaternion.identity;

			Destroy (treasureBox);
			yield return new WaitForSeconds(2f);
			callback ();
		}

		/// <summary>
		/// Needs a loaded treasureBox and at least one reward, since rewards[0] names the message.
		/// Items are spread 100 units apart around the center and appear 0.3 s apart. Example:
		/// three rewards give left -100 and posX -100, 0, 100. The total wait is 5 + (count + 1) *
		/// 0.3 seconds, 6.2 s for three, before the items are destroyed and the callback runs.
		/// </summary>
		public IEnumerator OpenTreasureBox(Reward[] rewards, System.Action callback)
		{
			Animator animator = treasureBox.GetComponent<Animator>();
			animator.SetTrigger("OnOpen");
			SoundManager.Instance.PlaySE("056_e_build_ex");
			SetStateAllVisitors<VisitorHappy>();

			List<VisitorCapsuleInsideItem> items = new List<VisitorCapsuleInsideItem>();
			foreach (Reward reward in rewards) {
				float delay = 0.3f * items.Count;

				float left = (rewards.Length - 1) / 2f * -100f;
				float posX = left + 100f * items.Count;

				VisitorCapsuleInsideItem item = (Instantiate(Resources.Load("UI/PresentInsideItem")) as GameObject).GetComponent<VisitorCapsuleInsideItem> ();
				item.Setup (reward);
				item.transform.parent = GameUI.Instance.transform;
				item.transform.localScale = Vector3.zero;
				item.transform.position = center.transform.position + new Vector3 (posX, 18f, -300f);
				items.Add (item);

				iTween.ScaleTo(item.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack, "oncomplete", "OnCompleteLightAppear", "delay", delay));

				ItemInfo itemInfo = new ItemInfo (reward, item.gameObject);
				// After 2.5 s plus its delay each item shrinks, and iTween then calls
				// OnCompleteItem on this object with the reward and the item.
				iTween.ScaleTo(item.gameObject, iTween.Hash("scale", Vector3.zero, "time", 1f, "easetype", iTween.EaseType.easeInBack, "delay", 2.5f + delay, "oncomplete", "OnCompleteItem", "oncompleteparams", itemInfo, "oncompletetarget", gameObject));
			}

			GameObject msg = CreateOpenMessage(rewards[0]);
			float msgDelay = rewards.Length * 0.3f;
			msg.transform.parent = GameUI.Instance.transform;
			msg.transform.localScale = Vector3.zero;
			msg.transform.position = center.transform.position + new Vector3 (0f, -40f, -420f);
			iTween.ScaleTo (msg, iTween.Hash ("scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack, "delay", msgDelay));
			// With a time of zero, the message vanishes as soon as its delay of 2.5 s plus
			// msgDelay has passed.
			iTween.ScaleTo (msg, iTween.Hash ("scale", Vector3.zero, "time", 0f, "easetype", iTween.EaseType.easeInBack, "delay", 2.5f + msgDelay));

			yield return new WaitForSeconds(5.0f + (items.Count + 1) * 0.3f);

			foreach (VisitorCapsuleInsideItem item in items) {
				Destroy (item.gameObject);
			}

			callback ();
		}

		void OnCompleteItem(ItemInfo info)
		{
			// Moves the item from the grid camera's view to the same screen spot in the UI
			// camera's world at z 0, so the reward star starts where the item was seen.
			Vector3 vec = GridCamera.Instance.camera.WorldToScreenPoint(info.gameObject.transform.position);
			vec = President.Views.UICamera.Instance.mainCamera.camera.ScreenToWorldPoint(vec);
			info.gameObject.transform.position = new Vector3(vec.x, vec.y, 0f);

			ExpStarController.Instance.AddRewardToPresent(info.gameObject.transform, info.reward);
			info.gameObject.SetActive(false);
		
			// Raises the user's notice counter by one for each reward item.
			Session.current.user.notice += 1;
		}

		private class ItemInfo
		{
			public ItemInfo(Reward reward, GameObject go)
			{
				this.reward = reward;
				this.gameObject = go;
			}

			public Reward reward;
			public GameObject gameObject;
		}

		GameObject CreateOpenMessage(Reward reward)
		{
			GameObject message = (Instantiate(Resources.Load("Etc/SurpriseMessage")) as GameObject);
			TextMesh[] texts = message.GetComponentsInChildren<TextMesh>();
			// Every TextMesh under the message gets the same formatted text with the reward's
			// name.
			string txt = string.Format(GameString.GetString (Message.Common_msg.SURPRISE_GET_MESSAGE), reward.GetRewardName ());
			foreach (TextMesh t in texts) {
				t.SetText (txt);
			}
			return message;
		}

		void OnTapTreasure()
		{
			if (Session.current.isMyCity) {
				President.Models.Session.current.user.OnOpenSurprise (President.Models.Session.current.surprise.id, President.Models.Session.current.user.id);
				// With no friend present the session opens the surprise at once, using the session
				// surprise's rewards.
				if (!President.Models.Session.current.isExistFriend) {
					President.Models.Session.current.OnOpenSurprise (President.Models.Session.current.surprise.rewards);
				}
				vm.m_isShowTapTreasure = false;
				vm.SetDirty ();
			}
		}

		public void OnOpenTreasure(Reward[] rewards)
		{
			// Opened and expired both sort after Finish, so once either one is set, neither of
			// these two methods will start again.
			if (surpriseState < SurpriseState.Finish) {
				surpriseState = SurpriseState.TreasureBoxOpened;
				StartCoroutine(OpenTreasureBox(rewards, this.Close));
			}
		}

		public void OnExpireTreasure()
		{
			if (surpriseState < SurpriseState.Finish)
			{
				surpriseState = SurpriseState.TreasureBoxExpired;
				StartCoroutine(ExpireTreasureBox(this.Close));
			}
		}

		/// <summary>
		/// Sets SurpriseCompleted unconditionally, which switches Update over to watching the box's
		/// expire time.
		/// </summary>
		public void OnCompleteAnimation(System.Action callback)
		{
			surpriseState = SurpriseState.SurpriseCompleted;
			StartCoroutine(_OnCompleteAnimation(callback));
		}

		protected virtual IEnumerator _OnCompleteAnimation(System.Action callback)
		{
			ShowTreasureBox ();
			callback ();
			yield break;
		}

		/// <summary>
		/// Order matters: code compares states with &lt; and &gt;=.
		/// </summary>
		enum SurpriseState
		{
			Surprise = 0,
			SurpriseCompleting,
			SurpriseCompleted,
			TreasureBox,
			Finish,
			TreasureBoxOpened,
			SurpriseExpired,
			TreasureBoxExpired
		}

		public virtual void Close()
		{
			// Coroutines stop first so that no pending callback runs against the destroyed object.
			StopAllCoroutines();
			Destroy(this.gameObject);
		}

		protected virtual void Update()
		{
			elapsed += Time.deltaTime;
			if (elapsed > duration)
			{
				elapsed = duration;
			}

			// Before completion the syncs are sent and the surprise's own end time is watched; at
			// startAt plus duration it expires and closes at once. In SurpriseCompleting neither
			// branch runs.
			if (surpriseState < SurpriseState.SurpriseCompleting) {
				// syncTimer starts at zero and is checked before it is raised, so the first sync
				// comes after about three seconds of frames.
				if(syncTimer >= SYNC_INTERVAL)
				{
					SyncAction();
					syncTimer = 0.0f;
				}
				syncTimer += Time.deltaTime;

				var timeSpan = TimeProvider.time - surprise.startAt.AddSeconds(surprise.duration);
				if (timeSpan.TotalSeconds >= 0.0)
				{
					surpriseState = SurpriseState.SurpriseExpired;
					VisitorsReset();
					Close();
				}
				return;
			}
			// From SurpriseCompleted on, reaching the model's expire time runs OnExpireTreasure;
			// its own state check stops it from running again.
			if (surpriseState >= SurpriseState.SurpriseCompleted) {
				TimeSpan timeSpan = TimeProvider.time - surprise.expire;
				if (timeSpan.TotalSeconds >= 0.0) {
					OnExpireTreasure();
				}
			}
		}

		void SyncAction()
		{
			if (CanTap())
			{
				// Reports one tap for the model id and self id, and only when CanTap allows it.
				President.Models.Session.current.user.SurpriseObjectTapped (m_model.id, President.Models.Session.current.self.id, 1);
			}
		}

		protected virtual bool CanTap()
		{
			return true;
		}
			
		protected int npcCount()
		{
			// Counts NPC visitors whose objects are active in the hierarchy.
			return Session.current.visitors.FindAll(v => v.model.isNpc == true && v.modelObject.activeInHierarchy == true).Count;
		}

		protected int GetRemainingCount()
		{
			if (surprise == null) return 0;
			XorInt count = surprise.remainingCount;
			// Negative remaining counts come back as 0.
			return Mathf.Max((int)count, 0);
		}

		protected int GetTotalCount()
		{
			if (surprise == null) return 0;
			int count = surprise.totalCount;
			return Mathf.Max(count, 0);
		}

		protected int GetPercentage()
		{
			// Example: total 30 and maxCount 120 give 25; the cast drops the fraction.
			float total = GetTotalCount();
			float max = surprise.maxCount;
			float percentage = total / max * 100f;
			return (int)percentage;
		}
	}
}
