/*
 * Animates a rating change after a match. Setup shows the starting rating's title, icon and stars,
 * plus a gauge of points between the previous rating's downPoint and the current upPoint. Play
 * then counts the shown points from the old total to the new one. While counting, reaching the
 * current upPoint runs PlayUpper and dropping below the lower bound runs PlayLower; each swaps in
 * the adjacent rating, its title and its stars, then restarts the count from the boundary. Many
 * steps are tweens whose update or completion callbacks are named by string, and the coroutines
 * wait on flags those callbacks set. Setup must run before Play, and Update does nothing until it
 * has.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using President.Models;
using President.Models.Defs;
using Defs = President.Models.Defs;


namespace President
{
	public class PvPResultRatingInfo : MonoBehaviour
	{
		[SerializeField] private tk2dSprite titleIcon;
		[SerializeField] private TextMeshHelper titleLabel;
		[SerializeField] private TextMeshHelper getBPLabel;
		[SerializeField] private GameObject[] stars = new GameObject[3];

		[SerializeField] private GameObject  gaugeRoot;
		[SerializeField] private tk2dSlicedSprite gaugeBP = null;
		[SerializeField] private tk2dTextMesh nowBPLabel;
		[SerializeField] private tk2dTextMesh nextBPLabel;

		/// <summary>
		/// The point value currently shown; Play_Impl moves it toward afterRating.point.
		/// </summary>
		private int nowBP;
		private RatingModel beforeRating;
		private RatingModel afterRating;
		/// <summary>
		/// The rating whose bounds the gauge and labels use; it steps one rating per promotion or
		/// demotion.
		/// </summary>
		private Defs.RatingDef nowRating;

		// ランク昇格演出用
		[SerializeField] private tk2dSprite changeIcon;
		[SerializeField] private GameObject upperLabel;
		[SerializeField] private GameObject lowerLabel;
		[SerializeField] private GameObject centerBG;
		[SerializeField] private GameObject upperHaloObj;
		private GameObject upperHalo;
		[SerializeField] private GameObject confetti;

		/// <summary>
		/// Holds the one promotion or demotion label clone at a time; each new animation destroys
		/// the previous clone first.
		/// </summary>
		private GameObject upperLowerLabel;
		/// <summary>
		/// These two flags keep the root from being moved again while it already sits at the
		/// promotion or the demotion position.
		/// </summary>
		private bool isInfoUpper = false;
		private bool isInfoLower = false;
		private Vector3 getBPLabelDefaultPos = Vector3.zero;
		private Vector3 titleNameDefaultPos;


		/// <summary>
		/// Flipped on each OnUpdateSubBP call so that the label shakes left and right in turn.
		/// </summary>
		private bool isShakeRight = false;
		/// <summary>
		/// Set by OnCompleteUpper when a label tween ends; PlayUpper and PlayLower poll it.
		/// </summary>
		private bool isMoveEndUpperLower = false;
		private bool isCompleteLowerNameFall = false;

		/// <summary>
		/// Ratings given as points, as a match result gives them.
		/// </summary>
		public void Setup(int beforePoint, int afterPoint)
		{
			Setup(RatingModel.FromPoint(beforePoint), RatingModel.FromPoint(afterPoint));
		}

		public void Setup(RatingModel before, RatingModel after)
		{
			this.beforeRating = before;
			this.afterRating = after;

			this.getBPLabel.gameObject.SetActive(false);

			// The count starts from the before total and the before rating.
			nowBP = beforeRating.point;
			nowRating = beforeRating.def;

			titleLabel.SetText(nowRating.name);

			var nextRating = GetNextRating();
			if (nextRating != null)
			{
				gaugeRoot.SetActiveWeak(true);

				var prevRating = GetPrevRating();
				// The gauge's lower end is the previous rating's downPoint, or 0 when there is no
				// previous rating; at a rating with no next one the gauge is hidden.
				var minPoint = 0;
				if (prevRating != null)
				{
					minPoint = prevRating.downPoint;
				}

				UpdateGauge(minPoint, nowBP, nowRating.upPoint);
			}
			else
			{
				gaugeRoot.SetActive(false);
			}

			confetti.SetActive(false);

			SetupStar(nowRating.starNum);

			titleIcon.SetSprite(beforeRating.GetIconBig());
		}

		private void OnUpdateAddBP(float value)
		{
			// Grows the label's scale along a quarter sine from 0 to 1 while blending its color
			// from white to green.
			getBPLabel.transform.localScale = Vector3.one * Mathf.Sin(Mathf.PI * 0.5f * value);
			getBPLabel.SetColor(Color.Lerp(Color.white, Color.green, value));
		}

		private void OnUpdateSubBP(float value)
		{
			// The horizontal offset is 10 × (1 − value²), so the shake starts at 10 units and dies
			// out at value 1; its sign alternates each call.
			getBPLabel.transform.localPosition = new Vector3(10 * (1 - value*value) * (isShakeRight ? 1f : -1f) + getBPLabelDefaultPos.x, getBPLabelDefaultPos.y, getBPLabelDefaultPos.z);
			getBPLabel.transform.localScale = new Vector3(1f, 1f, 1f);
			getBPLabel.SetColor(Color.Lerp(Color.white, Color.red, value));

			isShakeRight = !isShakeRight;
		}

		private void OnUpdateEqualBP(float value)
		{
			getBPLabel.transform.localScale = new Vector3(value, value, 1);			
		}

		void Awake()
		{
			getBPLabel.gameObject.SetActive(false);
			// Captured once, so the shake and the title reset in PlayLower return to the layout
			// positions.
			getBPLabelDefaultPos = getBPLabel.transform.localPosition;
			titleNameDefaultPos = titleLabel.transform.localPosition;
		}

		void Start()
		{
		}

		void Update()
		{
			if (nowRating == null)
			{
				return;
			}

			var next  = GetNextRating();
			// Shows the points still needed to reach the current upPoint, never below zero, with
			// thousands separators: 1234 needed gives "1,234". At a rating with no next one it
			// shows "-".
			if (next != null) nextBPLabel.text = Mathf.Max(0, nowRating.upPoint - nowBP).ToString("#,0");
			else              nextBPLabel.text = "-";

			if (nowBPLabel != null) nowBPLabel.text = nowBP.ToString();
		}

		private void UpdateGauge(int min, int now, int max)
		{
			// Takes the fraction of the span from min to max, clamped to 0..1; for example, min
			// 100, now 150 and max 200 give 0.5. Only the x scale changes.
			var size = Mathf.Clamp01((now - min) / (float)(max - min));
			gaugeBP.transform.localScale = new Vector3 (size, gaugeBP.transform.localScale.y, gaugeBP.transform.localScale.z);
		}

		private void OnUpdateGaugeUpperStart(float value)
		{
			var next  = GetNextRating();
			// After a promotion, fills the gauge from the lower bound up to nowBP as value runs
			// from 0 to 1.
			if (next != null) UpdateGauge(GetDownPoint(), (int)Mathf.Lerp(GetDownPoint(), nowBP, value), nowRating.upPoint);
		}

		private void OnUpdateGaugeLowerStart(float value)
		{
			var next  = GetNextRating();
			// After a demotion, drains the gauge from the new rating's upPoint down to nowBP.
			if (next != null) UpdateGauge(GetDownPoint(), (int)Mathf.Lerp(nowRating.upPoint, nowBP, value), nowRating.upPoint);
		}

		public void Play(System.Action onComplete)
		{
			// Wraps the callback so that a null onComplete is allowed.
			StartCoroutine(Play_Impl (() => {
				if (onComplete != null)
				{
					onComplete();
				}
			}));
		}
		
		private IEnumerator Play_Impl(System.Action onComplete)
		{
			float counter = 0.0f;
			var oldBP = nowBP;

			this.getBPLabel.gameObject.SetActive(true);
			// The format gives a signed difference with thousands separators, such as "+1,200" or
			// "-300", and "0" when the total is unchanged.
			this.getBPLabel.SetText((afterRating.point - beforeRating.point).ToString("+#,0;-#,0;0"));
			if (beforeRating.point < afterRating.point)
			{
				Singleton<SoundManager>.Instance.PlaySE("122_pvp_result_bpoint");
				getBPLabel.transform.localScale = new Vector3(0f, 0f, 1f);
				getBPLabel.SetColor(Color.green);
				// "onupdate" names a method on this object that iTween calls at each step, so
				// renaming OnUpdateAddBP, OnUpdateSubBP or OnUpdateEqualBP breaks these tweens.
				iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.5f, "onupdate", "OnUpdateAddBP"));
			}
			else if (beforeRating.point > afterRating.point)
			{
				Singleton<SoundManager>.Instance.PlaySE("003_tap_error");
				getBPLabel.transform.localScale = new Vector3(0f, 0f, 1f);
				getBPLabel.SetColor(Color.red);
				iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.5f, "onupdate", "OnUpdateSubBP"));
			}
			else
			{
				getBPLabel.transform.localScale = new Vector3(0f, 0f, 1);
				iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.3f, "onupdate", "OnUpdateEqualBP"));
			}

			// Lets the difference label play before the count starts.
			yield return new WaitForSeconds(0.5f);

			var startPoint = beforeRating.point;
			var bottomPoint = GetDownPoint();

			Defs.RatingDef prevRating = null;
			Defs.RatingDef nextRating = null;

			// Each pass is one frame of counting or one whole promotion or demotion; the loop ends
			// only when the shown value equals the final total.
			while (nowBP != afterRating.point)
			{
				// Lerp clamps its t to 0..1, so each segment of the count takes about one second.
				counter += Time.deltaTime;
				var endPoint = afterRating.point;
				
				nextRating = GetNextRating();
				if (nextRating != null)
				{
					// The count is cut at each rating boundary. Upward it stops at the current
					// upPoint; downward it stops one point below the lower bound, which sets off
					// the demotion check below. Example: with before 180, after 230 and upPoint
					// 200, the first segment runs from 180 to 200; after the promotion a new
					// segment starts at 200.
					if (beforeRating.point < afterRating.point) endPoint = System.Math.Min(nowRating.upPoint, afterRating.point);
					else                                        endPoint = System.Math.Max(GetDownPoint()-1, afterRating.point);
				}
				// The cast truncates toward zero.
				nowBP = (int)Mathf.Lerp(startPoint, endPoint, counter);

				if (oldBP > nowBP)
				{
					Singleton<SoundManager>.Instance.PlaySE("002_tap_cancel");
				}
				else
				{
					Singleton<SoundManager>.Instance.PlaySE("002_tap_cancel");
				}

				if (nextRating != null) 
				{
					changeIcon.SetSprite(RatingModel.GetIconBig(nextRating));
					UpdateGauge(bottomPoint, nowBP, nowRating.upPoint);

					// Reaching the upPoint plays the promotion, then resets the counter, the start
					// point and the gauge bottom, so the next segment starts from the boundary
					// under the new rating.
					if (nowRating.upPoint <= nowBP)
					{
						yield return StartCoroutine(PlayUpper (nextRating));
						counter = 0.0f;
						startPoint = nowBP;
						bottomPoint = GetDownPoint();
						oldBP = nowBP;
						continue;
					}
				}

				// Demotion is checked below the lower bound, or at zero points when the lower
				// bound is also zero.
				if (nowBP < GetDownPoint() || (nowBP == 0 && GetDownPoint() == 0))
				{
					prevRating = GetPrevRating();
					// With no lower rating, the count goes on without a demotion animation.
					if (prevRating != null)
					{
						changeIcon.SetSprite(RatingModel.GetIconBig(prevRating));
						yield return StartCoroutine(PlayLower(prevRating));

						startPoint = nowBP;
						bottomPoint = GetDownPoint();
						counter = 0.0f;
						oldBP = nowBP;
						continue;
					}
				}

				yield return new WaitForEndOfFrame();
				oldBP = nowBP;
			}

			// Runs only after nowBP equals the final total.
			if (onComplete != null)
			{
				onComplete();
			}
		}

		private Defs.RatingDef GetNextRating()
		{
			// Ratings are looked up by adjacent id, and callers treat a null result as the end of
			// the ladder.
			return Def<Defs.RatingDef>.SafeGet(nowRating.id + 1);
		}

		private Defs.RatingDef GetPrevRating()
		{
			return Def<Defs.RatingDef>.SafeGet(nowRating.id - 1);
		}

		private int GetDownPoint()
		{
			// The lower bound of the current rating is the previous rating's downPoint, or 0 at
			// the lowest rating.
			var prev = GetPrevRating();
			if (prev != null)
			{
				return prev.downPoint;
			}

			return 0;
		}

		private IEnumerator PlayUpper(Defs.RatingDef nextRating)
		{
			// The root moves to the promotion position only if it is not already there from an
			// earlier promotion in the same run.
			if (isInfoLower == false)
			{
				iTween.MoveTo(gameObject, iTween.Hash("y", -50f, "islocal", true, "time", 0.5f, "oncomplete", "OnCompleteRootMove"));
				iTween.ScaleTo(centerBG, iTween.Hash("y", 2.5f, "time", 0.5f));
				isInfoUpper = false;
				isInfoLower = true;
			}

			Singleton<SoundManager>.Instance.PlaySE("006_jingle_city_rankup");

			// Removes the label and halo left by an earlier step, so only one set is shown.
			if (upperLowerLabel != null)
			{
				Destroy (upperLowerLabel);
				upperLowerLabel = null;
			}
			if (upperHalo != null)
			{
				Destroy (upperHalo);
				upperHalo = null;
			}

			upperLowerLabel         = GameObject.Instantiate (upperLabel) as GameObject;
			upperLowerLabel.transform.parent   = transform.parent;
			// The label starts 500 units below and tweens up to y 110; OnCompleteUpper ends the
			// wait below.
			upperLowerLabel.transform.localPosition     = new Vector3(0, -500f, upperLowerLabel.transform.localPosition.z);
			upperLowerLabel.SetActive (true);
			isMoveEndUpperLower = false;
			upperHalo = GameObject.Instantiate (upperHaloObj) as GameObject;
			upperHalo.transform.parent = upperLowerLabel.transform;
			upperHalo.transform.localPosition = Vector3.zero;
			upperHalo.transform.localScale = Vector3.zero;

			iTween.MoveTo (upperLowerLabel, iTween.Hash ("y", 110f, "islocal", true, "time", 1.0f, "easetype", iTween.EaseType.easeOutCubic, 
				"oncomplete", "OnCompleteUpper", "oncompletetarget", gameObject));
			while (isMoveEndUpperLower == false) 
			{
				yield return new WaitForEndOfFrame();
			}

			// The title and star steps compare against nowRating, so nowRating is replaced only
			// after them.
			if (nextRating.name != nowRating.name)
			{
				// 1. Labelを縮める
				iTween.ScaleTo (titleLabel.gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.5f, "easetype", iTween.EaseType.easeInBack ));
				yield return new WaitForSeconds (0.5f);

				// 2. テキストを変更して、効果音を鳴らして、戻す
				titleLabel.SetText (nextRating.name);
				Singleton<SoundManager>.Instance.PlaySE ("114_e_pvp_promotion");
				iTween.ScaleTo (titleLabel.gameObject, iTween.Hash ("scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
				yield return new WaitForSeconds (0.5f);
			}
				
			if (nextRating.starNum != nowRating.starNum)
			{
				// 1. 星を拡大する + 2. 余韻処理
				yield return StartCoroutine (AppearStar(nowRating.starNum, nextRating.starNum));
			}

			// From here on, GetNextRating, GetPrevRating and GetDownPoint refer to the new rating.
			nowRating = nextRating;
			changeIcon.gameObject.SetActive(false);
			titleIcon.gameObject.SetActive(true);
			titleIcon.SetSprite(RatingModel.GetIconBig(nowRating));

			// おまけで、余韻処理-タイトルが戻った直後にはゲージを動かし始める
			iTween.ValueTo (gameObject, iTween.Hash ("from", 0f, "to", 1f, "time", 0.5f, "onupdate", "OnUpdateGaugeUpperStart"));
			yield return new WaitForSeconds (0.5f);
		}

		// 昇格・降格ラベルの移動完了を知らせるフラグ
		private void OnCompleteUpper()
		{
			// PlayUpper and PlayLower both use this as their label tween's completion callback; it
			// also widens the halo when one exists.
			isMoveEndUpperLower = true;
			if (upperHalo != null)
			{
				iTween.ScaleTo (upperHalo, iTween.Hash ("scale", new Vector3(3, 1, 1), "time", 0.5f, "easetype", iTween.EaseType.easeInOutQuad));
			}
		}

		/// <summary>
		/// Named as the oncomplete of the root moves; it does nothing.
		/// </summary>
		private void OnCompleteRootMove()
		{
		}

		private IEnumerator PlayLower(Defs.RatingDef nextRating)
		{
			// Works like PlayUpper, except that the root moves to y 40 once, the label drops in
			// from 500 to -120, and the title falls away before taking the new name.
			if (isInfoUpper == false)
			{
				iTween.MoveTo(gameObject, iTween.Hash("y", 40f, "islocal", true, "time", 0.5f, "oncomplete", "OnCompleteRootMove"));
				iTween.ScaleTo(centerBG, iTween.Hash("y", 2.5f, "time", 0.5f));
				isInfoUpper = true;
				isInfoLower = false;
			}

			Singleton<SoundManager>.Instance.PlaySE("025_e_depot_item");

			if (upperLowerLabel != null)
			{
				Destroy (upperLowerLabel);
				upperLowerLabel = null;
			}

			upperLowerLabel = GameObject.Instantiate (lowerLabel) as GameObject;
			upperLowerLabel.transform.parent = transform.parent;
			upperLowerLabel.transform.localPosition = new Vector3(0, 500f, upperLowerLabel.transform.localPosition.z);
			upperLowerLabel.SetActive (true);
			isMoveEndUpperLower = false;

			iTween.MoveTo (upperLowerLabel, iTween.Hash ("y", -120f, "islocal", true, "time", 1.0f, "easetype", iTween.EaseType.easeOutCubic, 
				"oncomplete", "OnCompleteUpper", "oncompletetarget", gameObject));
			while (isMoveEndUpperLower == false) 
			{
				yield return new WaitForEndOfFrame();
			}
			
			if (nextRating.name != nowRating.name)
			{
				// 2. Labelを移動して非表示にする
				isCompleteLowerNameFall = false;
				iTween.MoveTo (titleLabel.gameObject,
					iTween.Hash ("y", -500f, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeInQuad, "oncomplete", "OnCompleteLowerNameFall", "oncompletetarget", gameObject));
				// Waits for OnCompleteLowerNameFall before renaming, so the text changes while the
				// title is moved away.
				while (isCompleteLowerNameFall == false) 
				{
					yield return new WaitForEndOfFrame();
				}
				titleLabel.SetText (nextRating.name);
				// The title goes back to the position captured in Awake, then grows from zero
				// height.
				titleLabel.transform.localPosition = titleNameDefaultPos;
				titleLabel.transform.localScale = new Vector3 (1f, 0f, 1f);
				iTween.ScaleTo (titleLabel.gameObject, iTween.Hash ("scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
				yield return new WaitForSeconds (0.5f);
			}

			if (nextRating.starNum != nowRating.starNum)
			{
				// 1. 星を拡大する + 2. 余韻処理
				yield return StartCoroutine (AppearStar(nowRating.starNum, nextRating.starNum));
			}

			nowRating = nextRating;
			changeIcon.gameObject.SetActive(false);
			titleIcon.gameObject.SetActive(true);
			titleIcon.SetSprite(RatingModel.GetIconBig(nowRating));

			// おまけで、余韻処理-タイトルが戻った直後にはゲージを動かし始める
			iTween.ValueTo (gameObject, iTween.Hash ("from", 0f, "to", 1f, "time", 0.5f, "onupdate", "OnUpdateGaugeLowerStart"));
			yield return new WaitForSeconds (0.5f);
		}

		private void OnCompleteLowerNameFall()
		{
			isCompleteLowerNameFall = true;
		}


		private void SetupStar(int num)
		{
			// Hides all three stars before showing the layout for the count.
			stars[0].SetActive(false); // 左
			stars[1].SetActive(false); // 真ん中
			stars[2].SetActive(false); // 右
			// One star uses the middle slot, two use the left and right slots, and three use all
			// of them; 0 or any other count leaves all hidden.
			switch (num)
			{
			case 0: break;
			case 1:
				stars[1].SetActive(true);
				break;
			case 2:
				stars[0].SetActive(true);
				stars[2].SetActive(true);
				break;
			case 3:
				stars[0].SetActive(true);
				stars[1].SetActive(true);
				stars[2].SetActive(true);
				break;				
			}
		}

		private IEnumerator AppearStar(int now, int next)
		{			
			// 初期化
			stars [0].transform.localScale = stars [1].transform.localScale = stars [2].transform.localScale = Vector3.zero;

			// 1. 星エフェクトで招く
			// アニメの心情  : スッポっと星が入って地味に立つ演出なので
			float wait = 0.5f;
			// Each star appears at triple size and shrinks to normal size; later stars start 0.2 s
			// apart, and the wait covers the last one, so three stars wait 0.4 + 0.5 = 0.9 s.
			switch (next)
			{
			case 1:
				// 星が真ん中に出現する
				stars [1].SetActive (true); 
				stars [1].transform.localScale = Vector3.one * 3f;
				// 星拡大アニメーションが動く
				iTween.ScaleTo(stars[1], iTween.Hash("scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeInQuad));
				wait = 0.5f;
				break;
			case 2:
				// 星が左に出現する
				stars [0].SetActive (true); 
				stars [0].transform.localScale = Vector3.one * 3f;
				iTween.ScaleTo(stars[0], iTween.Hash("scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeInQuad));
				
				// 星が右に出現する
				stars [2].SetActive (true); 
				stars [2].transform.localScale = Vector3.one * 3f;
				iTween.ScaleTo(stars[2], iTween.Hash("scale", Vector3.one, "time", 0.5f, "delay", 0.2f, "easetype", iTween.EaseType.easeInQuad));
				wait = 0.7f;
				break;
			case 3:
				// 星が左に出現する
				stars [0].SetActive (true); 
				stars [0].transform.localScale = Vector3.one * 3f;
				iTween.ScaleTo(stars[0], iTween.Hash("scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeInQuad));
				
				// 星が真ん中に出現する
				stars [1].SetActive (true); 
				stars [1].transform.localScale = Vector3.one * 3f;
				iTween.ScaleTo(stars[1], iTween.Hash("scale", Vector3.one, "time", 0.5f, "delay", 0.2f, "easetype", iTween.EaseType.easeInQuad));
				
				// 星が右に出現する
				stars [2].SetActive (true); 
				stars [2].transform.localScale = Vector3.one * 3f;
				iTween.ScaleTo(stars[2], iTween.Hash("scale", Vector3.one, "time", 0.5f, "delay", 0.4f, "easetype", iTween.EaseType.easeInQuad));
				wait = 0.9f;
				break;				
			}

			yield return new WaitForSeconds (wait);
		}
	}
}
