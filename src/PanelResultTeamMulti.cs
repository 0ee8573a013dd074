/*
 * Runs the animated result screen shown after a two-team multiplayer match, with team score rows,
 * a win, lose or draw reveal, personal rewards and a rating change. Awake puts every element into
 * a hidden start state: roots are parked at local x 2000, icons and buttons are scaled to zero,
 * and the backdrop is flattened. SetModels must run before AppearResult and AppearReward, because
 * both read the stored finish model. The public coroutines then slide, scale and count the pieces
 * into view. Update applies the animation state names that those coroutines set to every Animator
 * under the player and team models on each frame.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using President.Models;
using President.Models.Apis.MultiPlay;

namespace President
{
	public class PanelResultTeamMulti : Panel
	{
		/// <summary>
		/// Stays null until SetModels runs, and AppearResult and AppearReward read it without a
		/// null check.
		/// </summary>
		private FinishTeamMultiModel m_finishModel;

		public GameObject window {
			get { return m_window; }
		}

		[SerializeField]
		private GameObject m_window;

		[SerializeField]
		private GameObject m_centerBG;

		[SerializeField]
		private GameObject m_resultRoot;
		
		[SerializeField]
		private GameObject m_personalResultRoot;
		
		[SerializeField]
		private GameObject m_playerModel;
		
		[SerializeField]
		private GameObject m_rewardRoot;
		
		/// <summary>
		/// One entry per score row for each side, as AppearResult uses them: 0 to 2 are progress
		/// bars for population, coin and area, 3 is the flag count and 4 is the head-office buyout
		/// row.
		/// </summary>
		[SerializeField]
		private GameObject[] m_teamLScore;
		
		[SerializeField]
		private GameObject[] m_teamRScore;

		/// <summary>
		/// A single floating "+N pt" label per side is shared by all rows; ShowAddingPoint moves it
		/// next to the row being shown.
		/// </summary>
		[SerializeField]
		private tk2dTextMesh m_leftAddPointEffect;
		
		[SerializeField]
		private tk2dTextMesh m_rightAddPointEffect;

		[SerializeField]
		private GameObject m_teamLTotalScoreText;

		[SerializeField]
		private GameObject m_teamRTotalScoreText;

		private int m_teamLTotalPoint;

		private int m_teamRTotalPoint;

		[SerializeField]
		private GameObject m_teamLWinLose;
		
		[SerializeField]
		private GameObject m_teamRWinLose;

		[SerializeField]
		private GameObject m_drawIcon;

		/// <summary>
		/// Update plays this state name on m_playerModel every frame; AppearReward changes it
		/// according to the overall rank.
		/// </summary>
		private string m_playerAnim = "idle";
		
		/// <summary>
		/// Holds five reward slots. SetModels fills the first N slots from the model and hides the
		/// rest, so at most five rewards fit.
		/// </summary>
		[SerializeField]
		public PvPReward[] pvpRewards = new PvPReward[5];

		/// <summary>
		/// Set by RemoveRewardAndAppearRate and handed to the rating panel only after its slide-in
		/// finishes.
		/// </summary>
		System.Action prizeCallback;

		public GameObject m_leftTeam;
		public GameObject m_rightTeam;
		/// <summary>
		/// Update plays these states on the two team models; AppearResult switches them to "jump"
		/// or "thinking" once the winner is known.
		/// </summary>
		string m_leftTeamAnim = "idle";
		string m_rightTeamAnim = "idle";

		[SerializeField]
		GameObject titleLogo;

		[SerializeField]
		GameObject[] m_personalResults;
		
		[SerializeField]
		GameObject m_personalTotalResult;

		public float visitorModelScale = 2.0f;

		/// <summary>
		/// Captured in Awake before the title is lifted; AppearTitle uses its x and z when it snaps
		/// the logo down.
		/// </summary>
		Vector3 titleBasePos = Vector3.zero;

		/// <summary>
		/// The velocity and bounce count persist on the instance and are never reset, so a second
		/// AppearTitle call exits at once because the count is already 3.
		/// </summary>
		float titleVelocityY = 0; //some float to store the velocity
		int titleBoundCount = 0;

		[SerializeField]
		GameObject halo;

		[SerializeField]
		tk2dSprite gettingSprite;

		[SerializeField]
		PvPResultRatingInfo m_rateRoot;

		[SerializeField]
		GameObject confetti;

		/// <summary>
		/// Every later tween starts from the values set here: roots slide in from x 2000 to 0,
		/// zero-scaled icons grow to one, and the backdrop's y scale of 0 unrolls to 1.
		/// </summary>
		void Awake()
		{
			halo.transform.localScale = Vector3.zero;
			m_teamLWinLose.transform.localScale = Vector3.zero;
			m_teamRWinLose.transform.localScale = Vector3.zero;
			m_drawIcon.transform.localScale = Vector3.zero;
			
			m_resultRoot.transform.localPosition = new Vector3(2000, m_resultRoot.transform.localPosition.y, m_resultRoot.transform.localPosition.z);
			m_personalResultRoot.transform.localPosition = new Vector3(2000, m_personalResultRoot.transform.localPosition.y, m_personalResultRoot.transform.localPosition.z);
			m_rewardRoot.transform.localPosition = new Vector3(2000, m_rewardRoot.transform.localPosition.y, m_rewardRoot.transform.localPosition.z);
			m_rateRoot.transform.localPosition = new Vector3(2000, m_rateRoot.transform.localPosition.y, m_rateRoot.transform.localPosition.z);

			// The title starts at double size and 130 units above its base; AppearTitle drops it
			// and AppearModels shrinks it back to scale 1.
			titleLogo.transform.localScale = Vector3.one * 2;
			m_centerBG.transform.localScale = new Vector3(1, 0, 1);
			titleBasePos = titleLogo.transform.localPosition;
			titleLogo.transform.localPosition = titleLogo.transform.localPosition + Vector3.up * 130;

			m_buttonOk.transform.localScale = Vector3.zero;
			m_buttonInfo.transform.localScale = Vector3.zero;

			// Rows 0 to 2 hold a ProgressBar and a tk2dTextMesh. The bars are refreshed in their
			// initial state and the labels are blanked until UpdateProgress counts them up.
			for (int i = 0; i < 3; ++i) {
				m_teamLScore [i].GetComponentInChildren<ProgressBar> ().UpdateProgress ();
				m_teamRScore [i].GetComponentInChildren<ProgressBar> ().UpdateProgress ();
				
				TextMeshHelperExtensions.SetText(m_teamLScore [i].GetComponentInChildren<tk2dTextMesh> (), string.Empty);
				TextMeshHelperExtensions.SetText(m_teamRScore [i].GetComponentInChildren<tk2dTextMesh> (), string.Empty);
			}
			// Rows 3 and 4 use Unity's TextMesh instead, and the lookups are null-checked because
			// a row may lack one.
			for (int i = 3; i < 5; ++i) {
				TextMesh textL = m_teamLScore [i].GetComponentInChildren<TextMesh> ();
				if (textL != null) {
					TextMeshHelperExtensions.SetText(textL, string.Empty);
				}
				TextMesh textR = m_teamRScore [i].GetComponentInChildren<TextMesh> ();
				if (textR != null) {
					TextMeshHelperExtensions.SetText(textR, string.Empty);
				}
			}

			foreach (var personalResult in m_personalResults) {
				personalResult.transform.localScale = Vector3.zero;
			}
			m_personalTotalResult.transform.localScale = Vector3.zero;
			// Particles stay off until AppearReward pops the total result.
			m_personalTotalResult.GetComponentInChildren<ParticleRenderer> ().enabled = false;

			// The buyout row is flattened vertically; UpdateBuyupPoint scales it back to full
			// size.
			m_teamLScore [4].transform.localScale = new Vector3 (1, 0, 1);
			m_teamRScore [4].transform.localScale = new Vector3 (1, 0, 1);
			
			TextMeshHelperExtensions.SetText(m_teamLTotalScoreText.GetComponent<tk2dTextMesh>(), string.Empty);
			TextMeshHelperExtensions.SetText(m_teamRTotalScoreText.GetComponent<tk2dTextMesh>(), string.Empty);
		}

		/// <summary>
		/// Stores the model and lays out the reward slots: reward j goes to slot j, unused slots
		/// are hidden, and the switch spreads the used slots horizontally with the "getting" sprite
		/// after the last one. For example, two rewards put the slots at x -80 and 18 and the
		/// sprite at 202. With zero rewards the sprite is hidden, and with five the scene's own
		/// positions are kept.
		/// </summary>
		public void SetModels(FinishTeamMultiModel finishModel)
		{
			m_finishModel = finishModel;

			int j = 0;
			foreach (var reward in finishModel.rewards) {
				// An offset of 0 shows the base amount; AppearReward later calls Setup again with
				// a growing offset.
				pvpRewards[j].Setup(reward, 0);
				++j;
			}

			for (int i = j; i < 5; ++i) {
				pvpRewards[i].gameObject.SetActive(false);
			}
			switch (j) {
			case 0:
				gettingSprite.gameObject.SetActive(false);
				break;
			case 1:
				pvpRewards[0].transform.localPosition = new Vector3(0, pvpRewards[0].transform.localPosition.y, pvpRewards[0].transform.localPosition.z);
				gettingSprite.transform.localPosition = new Vector3(172, gettingSprite.transform.localPosition.y, gettingSprite.transform.localPosition.z);
				break;
			case 2:
				pvpRewards[0].transform.localPosition = new Vector3(-80, pvpRewards[0].transform.localPosition.y, pvpRewards[0].transform.localPosition.z);
				pvpRewards[1].transform.localPosition = new Vector3(18, pvpRewards[1].transform.localPosition.y, pvpRewards[1].transform.localPosition.z);
				gettingSprite.transform.localPosition = new Vector3(202, gettingSprite.transform.localPosition.y, gettingSprite.transform.localPosition.z);
				break;
			case 3:
				pvpRewards[0].transform.localPosition = new Vector3(-158, pvpRewards[0].transform.localPosition.y, pvpRewards[0].transform.localPosition.z);
				pvpRewards[1].transform.localPosition = new Vector3(-57, pvpRewards[1].transform.localPosition.y, pvpRewards[1].transform.localPosition.z);
				pvpRewards[2].transform.localPosition = new Vector3(44, pvpRewards[2].transform.localPosition.y, pvpRewards[2].transform.localPosition.z);
				gettingSprite.transform.localPosition = new Vector3(214, gettingSprite.transform.localPosition.y, gettingSprite.transform.localPosition.z);
				break;
			case 4:
				pvpRewards[0].transform.localPosition = new Vector3(-211, pvpRewards[0].transform.localPosition.y, pvpRewards[0].transform.localPosition.z);
				pvpRewards[1].transform.localPosition = new Vector3(-107, pvpRewards[1].transform.localPosition.y, pvpRewards[1].transform.localPosition.z);
				pvpRewards[2].transform.localPosition = new Vector3(-3, pvpRewards[2].transform.localPosition.y, pvpRewards[2].transform.localPosition.z);
				pvpRewards[3].transform.localPosition = new Vector3(100, pvpRewards[3].transform.localPosition.y, pvpRewards[3].transform.localPosition.z);
				gettingSprite.transform.localPosition = new Vector3(264, gettingSprite.transform.localPosition.y, gettingSprite.transform.localPosition.z);
				break;
			default:
				break;
			}
			

			// The rating panel is filled with the before and after rates here but stays parked off
			// screen until RemoveRewardAndAppearRate slides it in.
			m_rateRoot.gameObject.SetActive(true);
			m_rateRoot.Setup(finishModel.beforeRate, finishModel.afterRate);
		}

		/// <summary>
		/// Drops the title under a simple gravity step. Velocity falls by 80 each frame, which is
		/// not scaled by time, and position moves by velocity times deltaTime. When local y goes
		/// below 0 it snaps to 0 and the velocity is reversed and halved, so -400 becomes 200. The
		/// loop ends after the third bounce, and the logo lands at local y 0 rather than at the
		/// base y.
		/// </summary>
		public IEnumerator AppearTitle()
		{
			while(titleBoundCount < 3)
			{
				titleVelocityY += -80.0f; // Change velocity by acceleration, gravity in this case
				titleLogo.transform.localPosition += new Vector3(0, titleVelocityY, 0) * Time.deltaTime; // position + velocity * time
				
				//check for bounce
				if(titleLogo.transform.localPosition.y < 0)
				{
					titleLogo.transform.localPosition = new Vector3(titleBasePos.x, 0, titleBasePos.z);
					++titleBoundCount;
					titleVelocityY *= -0.5f; // bounce - reverse the velocity and half it
				}
				
				// Waiting for the end of the frame gives one physics step per rendered frame.
				yield return new WaitForEndOfFrame();
			}
			titleLogo.transform.localPosition = new Vector3(titleBasePos.x, 0, titleBasePos.z);
		}

		/// <summary>
		/// Starts the tweens and only paces them, since iTween runs each one on its own. The title
		/// settles to scale 1 at y 192 while the result root slides in over 1 s and the backdrop
		/// unrolls. After 0.5 s the team models spring to their local origin with an overshoot, and
		/// a final 1 s wait lets them finish.
		/// </summary>
		public IEnumerator AppearModels()
		{
			confetti.SetActive(true);
			iTween.ScaleTo(titleLogo, iTween.Hash("scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeInOutQuad));
			iTween.MoveTo(titleLogo, iTween.Hash("y", 192f, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeInOutQuad));

			iTween.MoveTo(m_resultRoot, iTween.Hash("x", 0f, "islocal", true, "time", 1.0f, "easeType", iTween.EaseType.easeInQuad));
			iTween.ScaleTo(m_centerBG, iTween.Hash("y", 1f, "time", 1f, "easetype", iTween.EaseType.easeOutQuad));
			SoundManager.Instance.PlaySE("024_tap_item_get");
			yield return new WaitForSeconds(0.5f);
			
			iTween.MoveTo(m_leftTeam, iTween.Hash("position", Vector3.zero, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
			iTween.MoveTo(m_rightTeam, iTween.Hash("position", Vector3.zero, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
			SoundManager.Instance.PlaySE("118_e_pvp_result_mob");
			yield return new WaitForSeconds(1.0f);
		}

		/// <summary>
		/// A zero point hides the label. Otherwise the label is placed at the row's world position
		/// with local z -10 and shows the sign explicitly: 30 becomes "+30pt" in green, and -5
		/// becomes "-5pt" in red because the minus comes from the number itself. It then drifts up
		/// 25 units over 0.5 s.
		/// </summary>
		void ShowAddingPoint(tk2dTextMesh text, Vector3 pos, long point)
		{
			if(point == 0)
			{
				text.gameObject.SetActive(false);
				return;
			}

			text.gameObject.SetActive(true);
			text.gameObject.transform.position = pos;
			text.gameObject.transform.SetLocalZ(-10);
			TextMeshHelperExtensions.SetText(text, (point <= 0 ? string.Empty : "+") + point + "pt");
			text.color = point <= 0 ? Color.red : Color.green;
			iTween.MoveAdd(text.gameObject, iTween.Hash("y", 25f, "islocal", true, "time", 0.5f, "easeType", iTween.EaseType.easeOutQuad));

			SoundManager.Instance.PlaySE("122_pvp_result_bpoint");
		}

		/// <summary>
		/// Both bars share the total scoreL + scoreR, so their lengths show each team's share. Over
		/// 21 frames each side shows score × i / 20 with integer division: a score of 1234 at i = 7
		/// shows 8638 / 20 = 431, and i = 20 gives the exact score. Multiplying before dividing
		/// keeps the intermediate steps accurate, and long holds the product.
		/// </summary>
		IEnumerator UpdateProgress(GameObject progressL, long scoreL, int pointL, GameObject progressR, long scoreR, int pointR)
		{
			
			var barL = progressL.GetComponentInChildren<ProgressBar> ();
			var barR = progressR.GetComponentInChildren<ProgressBar> ();
			var textL = progressL.GetComponentInChildren<tk2dTextMesh> ();
			var textR = progressR.GetComponentInChildren<tk2dTextMesh> ();
			
			barR.Total = barL.Total = scoreL + scoreR;
			for (int i = 0; i <= 20; i++) {
				long currentA = scoreL * i / 20;
				long currentB = scoreR * i / 20;
				
				barL.Current = currentA;
				barR.Current = currentB;
				
				barL.UpdateProgress ();
				barR.UpdateProgress ();
				// The "#,0" format adds thousands separators, so 12345 appears as 12,345.
				TextMeshHelperExtensions.SetText(textL, string.Format ("{0:#,0}", currentA));
				TextMeshHelperExtensions.SetText(textR, string.Format ("{0:#,0}", currentB));

				SoundManager.Instance.PlaySE("160_e_team_point");
				
				yield return null;
			}
			
			ShowAddingPoint (m_leftAddPointEffect, textL.transform.position, pointL);
			ShowAddingPoint (m_rightAddPointEffect, textR.transform.position, pointR);
			yield return new WaitForSeconds (0.3f);
		}
		
		/// <summary>
		/// Counts both flag totals up over 21 frames like UpdateProgress, using a localized format
		/// string. The tick sound plays only when a shown count changes, so a score of 3 ticks at i
		/// = 7, 14 and 20. If either TextMesh is missing, nothing is shown and no point label
		/// appears.
		/// </summary>
		IEnumerator UpdateFlagPoint(GameObject flagL, int scoreL, int pointL, GameObject flagR, int scoreR, int pointR)
		{
			var textL = flagL.GetComponentInChildren<TextMesh> ();
			var textR = flagR.GetComponentInChildren<TextMesh> ();
			
			if (textL == null || textR == null) {
				yield break;
			}
			
			int prevCountL = 0;
			int prevCountR = 0;
			for (int i = 0; i <= 20; i++) {
				int currentL = scoreL * i / 20;
				int currentR = scoreR * i / 20;
				
				TextMeshHelperExtensions.SetText(textL, string.Format (GameString.GetString (Message.Common_msg.PVP_TEAM_RESULT_FLAG_COUNT), currentL));
				TextMeshHelperExtensions.SetText(textR, string.Format (GameString.GetString (Message.Common_msg.PVP_TEAM_RESULT_FLAG_COUNT), currentR));
				
				if (prevCountL != currentL || prevCountR != currentR) {
					SoundManager.Instance.PlaySE("160_e_team_point");
				}
				prevCountL = currentL;
				prevCountR = currentR;
				
				yield return null;
			}

			ShowAddingPoint (m_leftAddPointEffect, textL.transform.position, pointL);
			ShowAddingPoint (m_rightAddPointEffect, textR.transform.position, pointR);
			yield return new WaitForSeconds (0.3f);
		}
		
		/// <summary>
		/// Plays the acquire sound if either side bought out. It then grows the row flattened in
		/// Awake and sets each side's localized buyout or no-buyout text. The loop only spends 21
		/// frames before the point labels appear.
		/// </summary>
		IEnumerator UpdateBuyupPoint(GameObject buyoutL, bool isBuyoutL, int pointL, GameObject buyoutR, bool isBuyoutR, int pointR)
		{
			if (isBuyoutL || isBuyoutR) {
				SoundManager.Instance.PlaySE("161_e_acquire_head");
			}
			
			TextMesh textL = buyoutL.GetComponentInChildren<TextMesh> ();
			TextMesh textR = buyoutR.GetComponentInChildren<TextMesh> ();
			
			if (textL == null || textR == null) {
				yield break;
			}
			
			iTween.ScaleTo (buyoutL, iTween.Hash ("scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeInOutQuad));
			iTween.ScaleTo (buyoutR, iTween.Hash ("scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeInOutQuad));
			
			TextMeshHelperExtensions.SetText(textL, isBuyoutL ? GameString.GetString (Message.Common_msg.PVP_TEAM_RESULT_BUYOUT) : GameString.GetString (Message.Common_msg.PVP_TEAM_RESULT_NOT_BUYOUT));
			TextMeshHelperExtensions.SetText(textR, isBuyoutR ? GameString.GetString (Message.Common_msg.PVP_TEAM_RESULT_BUYOUT) : GameString.GetString (Message.Common_msg.PVP_TEAM_RESULT_NOT_BUYOUT));
			
			for (int i = 0; i <= 20; i++) {
				int pointDiffL = pointL * i / 20;
				int pointDiffR = pointR * i / 20;
				
				yield return null;
			}

			ShowAddingPoint (m_leftAddPointEffect, textL.transform.position, pointL);
			ShowAddingPoint (m_rightAddPointEffect, textR.transform.position, pointR);
			yield return new WaitForSeconds (0.3f);
		}
		
		/// <summary>
		/// Rolls both totals through 30 frames of random five-digit strings before punching the
		/// labels and showing the real totals. The "#,0" format has no effect on the random
		/// strings, so they can show leading zeros, for example "04719Pt". The final integers do
		/// get separators.
		/// </summary>
		IEnumerator UpdateTotalPoint(int leftTotalPoint, int rightTotalPoint)
		{
			var totalL = m_teamLTotalScoreText.GetComponent<tk2dTextMesh> ();
			var totalR = m_teamRTotalScoreText.GetComponent<tk2dTextMesh> ();

			//ランダムに点数が動く
			for (int i = 0; i < 30; i++) {
				TextMeshHelperExtensions.SetText(totalL, string.Format ("{0:#,0}Pt", GenerateRandomNumber(5)));
				TextMeshHelperExtensions.SetText(totalR, string.Format ("{0:#,0}Pt", GenerateRandomNumber(5)));

				SoundManager.Instance.PlaySE("160_e_team_point");

				yield return null;
			}

			iTween.PunchScale(m_teamLTotalScoreText, new Vector3(0.4f, 0.4f), 0.5f);
			iTween.PunchScale(m_teamRTotalScoreText, new Vector3(0.4f, 0.4f), 0.5f);
			TextMeshHelperExtensions.SetText(totalL, string.Format ("{0:#,0}Pt", leftTotalPoint));
			TextMeshHelperExtensions.SetText(totalR, string.Format ("{0:#,0}Pt", rightTotalPoint));
		}

		/// <summary>
		/// Random.Range with int bounds excludes the upper bound, so each character is a digit from
		/// 0 to 9.
		/// </summary>
		string GenerateRandomNumber(int length)
		{
			StringBuilder numberBuilder = new StringBuilder ();
			for (int i = 0; i < length; i++) {
				numberBuilder.Append (Random.Range (0, 10).ToString ());
			}
			return numberBuilder.ToString ();
		}

		/// <summary>
		/// Runs the five rows in order, each waiting for the previous one, then the totals, then
		/// the outcome. All counts and points come from the left and right teams of the stored
		/// model.
		/// </summary>
		public IEnumerator AppearResult()
		{
			var leftTeam = m_finishModel.GetLeftTeam ();
			var rightTeam = m_finishModel.GetRightTeam ();

			yield return StartCoroutine (UpdateProgress (m_teamLScore [0], leftTeam.population, leftTeam.populationPoint, m_teamRScore [0], rightTeam.population, rightTeam.populationPoint));
			yield return StartCoroutine (UpdateProgress (m_teamLScore [1], leftTeam.coin, leftTeam.coinPoint, m_teamRScore [1], rightTeam.coin, rightTeam.coinPoint));
			yield return StartCoroutine (UpdateProgress (m_teamLScore [2], leftTeam.area, leftTeam.areaPoint, m_teamRScore [2], rightTeam.area, rightTeam.areaPoint));
			yield return StartCoroutine (UpdateFlagPoint (m_teamLScore [3], leftTeam.flag, leftTeam.flagPoint, m_teamRScore [3], rightTeam.flag, rightTeam.flagPoint));
			yield return StartCoroutine (UpdateBuyupPoint (m_teamLScore [4], leftTeam.buyUpHeadOffice, leftTeam.buyUpHeadOfficePoint, m_teamRScore [4], rightTeam.buyUpHeadOffice, rightTeam.buyUpHeadOfficePoint));

			yield return new WaitForSeconds (0.5f);
			// The shared point labels still show the buyout row's values, so they are hidden
			// before the totals roll.
			m_leftAddPointEffect.gameObject.SetActive (false);
			m_rightAddPointEffect.gameObject.SetActive (false);
			yield return StartCoroutine (UpdateTotalPoint (leftTeam.totalPoint, rightTeam.totalPoint));
			
			yield return new WaitForSeconds (0.1f);
			SoundManager.Instance.PlaySE("056_e_build_ex");
			// On a draw both teams play "thinking" and the draw icon drops from double size with a
			// bounce ease.
			if (m_finishModel.IsDraw ()) {
				//引き分け
				m_leftTeamAnim = "thinking";
				m_rightTeamAnim = "thinking";
				m_drawIcon.transform.localScale = new Vector3(2, 2);
				iTween.ScaleTo(m_drawIcon, iTween.Hash("scale", Vector3.one, "time", 0.8f, "easetype", iTween.EaseType.easeOutBounce));
				yield return new WaitForSeconds(0.5f);
			} else {
				// IsLeftTeamWin picks which side's icon is treated as the winner; both icons
				// shrink from scale 2 to 1 together.
				GameObject winIcon = m_finishModel.IsLeftTeamWin () ? m_teamLWinLose : m_teamRWinLose;
				GameObject loseIcon = m_finishModel.IsLeftTeamWin () ? m_teamRWinLose : m_teamLWinLose;
				//勝ち表示
				winIcon.gameObject.transform.localScale = new Vector3(2, 2);
				iTween.ScaleTo (winIcon, iTween.Hash ("scale", Vector3.one, "time", 0.5f));
				//負け表示
				loseIcon.gameObject.transform.localScale = new Vector3(2, 2);
				iTween.ScaleTo (loseIcon, iTween.Hash ("scale", Vector3.one, "time", 0.5f));
				yield return new WaitForSeconds (0.5f);
				
				// Update applies these states on the next frame: the winning side plays "jump" and
				// the losing side plays "thinking".
				m_leftTeamAnim = m_finishModel.IsLeftTeamWin () ? "jump" : "thinking";
				m_rightTeamAnim = m_finishModel.IsLeftTeamWin () ? "thinking" : "jump";
				
				// The halo moves to the winner's icon and grows from the zero scale set in Awake.
				// The winner's icon pulses in an endless loop, and the loser's icon tilts 6
				// degrees after a 1 s delay.
				halo.transform.position = winIcon.transform.position;
				iTween.PunchScale (winIcon, iTween.Hash ("amount", new Vector3 (0.3f, 0.3f, 1), "time", 1.0f, "loopType", "loop"));
				iTween.RotateTo (loseIcon, iTween.Hash ("z", 6, "time", 0.5f, "delay", 1.0f, "easetype", iTween.EaseType.easeOutBounce));
				
				halo.transform.SetZ (-1);
				iTween.ScaleTo (halo, iTween.Hash ("scale", new Vector3 (2, 2, 1), "time", 1.0f, "easetype", iTween.EaseType.easeOutQuad));
			}
		}

		/// <summary>
		/// Slides the title and results off to the left and drops the teams to y -200. It returns
		/// immediately, so a caller wanting the tweens finished has to wait on its own.
		/// </summary>
		public IEnumerator HideResult()
		{
			iTween.MoveTo(titleLogo, iTween.Hash("x", -2000f, "islocal", true, "time", 0.5f, "easeType", iTween.EaseType.easeInQuad));
			iTween.MoveTo(m_resultRoot, iTween.Hash("x", -2000f, "islocal", true, "time", 0.5f, "easeType", iTween.EaseType.easeInQuad));
	
			iTween.MoveTo(m_leftTeam, iTween.Hash("position", new Vector3(0, -200, 0), "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeInBack));
			iTween.MoveTo(m_rightTeam, iTween.Hash("position", new Vector3(0, -200, 0), "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeInBack));
			yield break;
		}

		/// <summary>
		/// Slides the personal and reward roots in after 0.5 s, pops each personal result 0.2 s
		/// apart, then shrinks the total result from 5x with particles. The player's pose comes
		/// from overallRank: 4 or more gives "jump", 2 or 3 gives "idle", and anything lower gives
		/// "thinking".
		/// </summary>
		public IEnumerator AppearReward()
		{
			iTween.MoveTo(m_personalResultRoot, iTween.Hash("x", 0f, "islocal", true, "time", 0.5f, "delay", 0.5f,
				"oncompletetarget", gameObject,
				"easeType", iTween.EaseType.easeOutQuad
			));
			iTween.MoveTo(m_rewardRoot, iTween.Hash("x", 0f, "islocal", true, "time", 0.5f, "delay", 0.5f, "easeType", iTween.EaseType.easeOutQuad));

			yield return new WaitForSeconds(1.5f);

			foreach(var personalResult in m_personalResults)
			{
				iTween.ScaleTo(personalResult, iTween.Hash("scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeInOutQuad));
				SoundManager.Instance.PlaySE("118_e_pvp_result_mob");

				yield return new WaitForSeconds(0.2f);
			}

			yield return new WaitForSeconds(1.0f);

			m_personalTotalResult.transform.localScale = new Vector3(5, 5);
			iTween.ScaleTo(m_personalTotalResult, iTween.Hash("scale", Vector3.one, "time", 0.5f));

			var particle = m_personalTotalResult.GetComponentInChildren<ParticleRenderer> ();
			if (particle != null) {
				particle.enabled = true;
			}
			m_playerAnim = m_finishModel.overallRank >= 4 ? "jump" : (m_finishModel.overallRank >= 2 ? "idle" : "thinking");
			
			SoundManager.Instance.PlaySE("056_e_build_ex");
			
			yield return new WaitForSeconds(1.5f);

			// The loop index pairs battleRewards[i] with slot i from SetModels, so both lists are
			// expected in the same order. Rewards at RATE_100 are skipped. Any other rate shows
			// its enum value minus 100, so an underlying value of 120 passes 20.
			for(int i = 0; i < m_finishModel.rewards.Count; ++i)
			{
				var reward = m_finishModel.battleRewards[i];
				if (reward.rate == RateType.RATE_100) {
					continue;
				}
				pvpRewards[i].ShowAddionalPoint((int)reward.rate - 100);
				iTween.PunchScale(pvpRewards[i].num.gameObject, new Vector3(0.4f, 0.4f, 1), 0.5f);
			}
			yield return new WaitForSeconds(0.2f);

			// Counts the bonus up over 16 frames, with the offset equal to GetExtraValueOffset × i
			// / 15, which reaches the full offset at i = 15. Each step re-runs Setup on the slot
			// with the base reward plus that offset.
			for(int i = 0; i <= 15; ++i)
			{
				for(int j = 0; j < m_finishModel.rewards.Count; ++j)
				{
					var reward = m_finishModel.battleRewards[j];
					if (reward.rate == RateType.RATE_100) {
						continue;
					}
					var offset = reward.GetExtraValueOffset () * i / 15;
					pvpRewards[j].Setup(reward.reward, offset);
					SoundManager.Instance.PlaySE("160_e_team_point");
				}
				yield return null;
			}
		}

		/// <summary>
		/// Slides both reward roots off to the left and returns without waiting.
		/// </summary>
		public IEnumerator HideReward()
		{
			iTween.MoveTo(m_personalResultRoot, iTween.Hash("x", -2000f, "islocal", true, "time", 0.5f, "easeType", iTween.EaseType.easeInQuad));
			iTween.MoveTo(m_rewardRoot, iTween.Hash("x", -2000f, "islocal", true, "time", 0.5f, "easeType", iTween.EaseType.easeInQuad));
			yield break;
		}

		/// <summary>
		/// iTween sends the "OnCompleteAppearRating" message to this object when the slide ends, so
		/// that string must match the method name below. A second call made before the slide ends
		/// overwrites the stored callback.
		/// </summary>
		public void RemoveRewardAndAppearRate(System.Action callback)
		{
			prizeCallback = callback;
			iTween.MoveTo(m_rateRoot.gameObject, iTween.Hash("x", 0f, "islocal", true, "time", 0.5f, "delay", 0.5f, 
			                                            "oncomplete", "OnCompleteAppearRating",
			                                            "oncompletetarget", gameObject,
			                                            "easeType", iTween.EaseType.easeOutQuad));
		}

		/// <summary>
		/// The rating panel's animation starts only after it has arrived, and it receives the
		/// caller's callback.
		/// </summary>
		void OnCompleteAppearRating()
		{
			m_rateRoot.Play(prizeCallback);
		}

		[SerializeField]
		GameObject m_buttonOk;
		[SerializeField]
		GameObject m_buttonInfo;

		/// <summary>
		/// Grows both buttons from the zero scale set in Awake.
		/// </summary>
		public void AppearButtons()
		{
			iTween.ScaleTo(m_buttonOk, 
				iTween.Hash("scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeInOutQuad));
			iTween.ScaleTo(m_buttonInfo, 
				iTween.Hash("scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeInOutQuad));
		}

		/// <summary>
		/// Re-applies the wanted animation states every frame after the base panel update, so a
		/// state change from a coroutine takes effect on the next frame.
		/// </summary>
		protected override void Update()
		{
			base.Update();

			PlayVisitorAnime (m_playerModel, m_playerAnim);
			PlayVisitorAnime (m_leftTeam, m_leftTeamAnim);
			PlayVisitorAnime (m_rightTeam, m_rightTeamAnim);
		}

		/// <summary>
		/// Each Animator under the object is told to play the named state only when its layer-0
		/// state is not already that state; this keeps the clip from restarting on every frame.
		/// </summary>
		void PlayVisitorAnime(GameObject obj, string animeName)
		{
			var list = obj.GetComponentsInChildren<Animator> ();
			foreach (var animator in list) {
				if (animator.GetCurrentAnimatorStateInfo (0).IsName (animeName)) {
					continue;
				}
				animator.Play (animeName);
			}
		}

		/// <summary>
		/// リソースの開放など後始末
		/// </summary>
		public void Cleanup()
		{
			// Disposes the view model only when this object has a BindingContext whose viewModel
			// is a ResultPodiumViewModel; in every other case it returns without doing anything.
			var binding = GetComponent<President.Binders.BindingContext>();
			if (binding == null)
			{
				return;
			}
			var viewmodel = binding.viewModel as President.ViewModels.ResultPodiumViewModel;
			if (viewmodel == null)
			{
				return;
			}
			viewmodel.Dispose();
			return;
		}
	}
}
