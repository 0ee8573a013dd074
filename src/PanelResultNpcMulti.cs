/*
 * Runs a staged, animated result screen for a team match. Awake hides or parks every animated
 * piece, and SetModels stores the finish model and lays out up to five reward slots. The
 * coroutines AppearModels, AppearResult, HideResult, AppearReward and HideReward, plus
 * AppearButtons, then tween those pieces into or out of view with iTween and play sound effects.
 * AppearResult and AppearReward read the stored model, so SetModels has to run before them.
 * AppearResult picks animation names that Update applies to both teams every frame.
 */
using UnityEngine;
using System.Collections;
using President.Models;

namespace President {
	public class PanelResultNpcMulti : Panel {
		/// <summary>
		/// Set only by SetModels and null until then; AppearResult and AppearReward dereference it
		/// without a check.
		/// </summary>
		President.Models.Apis.MultiPlay.FinishTeamMultiModel m_finishModel;
		
		public GameObject window {
			get {
				return m_window;
			}
		}

		[SerializeField]
		protected GameObject m_window;
		[SerializeField]
		protected GameObject m_centerBG;
		[SerializeField]
		protected GameObject m_resultRoot;
		[SerializeField]
		protected GameObject m_rewardRoot;
		[SerializeField]
		protected GameObject m_teamLWinLose;
		[SerializeField]
		protected GameObject m_teamRWinLose;
		[SerializeField]
		protected GameObject m_drawIcon;

		public GameObject m_leftTeam;
		public GameObject m_rightTeam;

		[SerializeField]
		protected GameObject halo;

		/// <summary>
		/// SetModels indexes this array by reward position, so the model may carry at most five
		/// rewards.
		/// </summary>
		[SerializeField]
		protected PvPReward[] pvpRewards = new PvPReward[5];
		[SerializeField]
		protected tk2dSprite gettingSprite;

		[SerializeField]
		protected GameObject confetti;
		
		[SerializeField]
		protected GameObject m_buttonOk;
		[SerializeField]
		protected GameObject m_buttonInfo;

		protected float visitorModelScale = 2.0f;

		/// <summary>
		/// Animation state names Update plays on each team every frame; both start as idle and only
		/// AppearResult changes them.
		/// </summary>
		private string m_leftTeamAnim = "idle";
		private string m_rightTeamAnim = "idle";
		
		/// <summary>
		/// Puts each piece in its start state: icons and buttons at scale zero, the result and
		/// reward roots at local x 2000, and the center background at y scale zero. The later
		/// tweens toward scale 1 and x 0 then read as entrances.
		/// </summary>
		protected void Awake() {
			// 暫定的に--( ﾟ∀。)
			this.halo.transform.localScale = Vector3.zero;
			this.m_teamLWinLose.transform.localScale = Vector3.zero;
			this.m_teamRWinLose.transform.localScale = Vector3.zero;
			this.m_drawIcon.transform.localScale = Vector3.zero;
			this.m_resultRoot.transform.localPosition = new Vector3(2000f, this.m_rewardRoot.transform.localPosition.y, this.m_rewardRoot.transform.localPosition.z);
			this.m_rewardRoot.transform.localPosition = new Vector3(2000f, this.m_rewardRoot.transform.localPosition.y, this.m_rewardRoot.transform.localPosition.z);
			this.m_centerBG.transform.localScale = new Vector3(1.0f,0.0f,1.0f);
			this.m_buttonOk.transform.localScale = Vector3.zero;
			this.m_buttonInfo.transform.localScale = Vector3.zero;
			
			// The left team stays inactive until AppearModels turns it on.
			this.m_leftTeam.transform.localPosition = Vector3.zero;
			this.m_leftTeam.gameObject.SetActive(false);
		}

		public void SetModels(President.Models.Apis.MultiPlay.FinishTeamMultiModel finishModel) {
			m_finishModel = finishModel;
			// 報酬
			int count = 0;
			// Setup with offset 0 shows each reward's base value; afterwards count holds the
			// number of rewards.
			foreach (var reward in finishModel.rewards) {
				pvpRewards[count].Setup(reward, 0);
				count++;
			}
			// Slots past the last reward are switched off, so only filled slots show.
			for(int i = count;i < 5; ++i ) {
				pvpRewards[i].gameObject.SetActive(false);
			}
			
			// Centers the used slots and puts the getting sprite after them. For example, two
			// rewards put the slots at x -80 and 18 and the sprite at 202. With five rewards the
			// editor positions stay, and with none the sprite is hidden.
			switch (count) {
				case 0:
					gettingSprite.gameObject.SetActive( false );
					break;
				case 1:
					pvpRewards[0].transform.localPosition = 
						new Vector3(0.0f , pvpRewards[0].transform.localPosition.y , pvpRewards[0].transform.localPosition.z);
					gettingSprite.transform.localPosition = 
						new Vector3(172.0f , gettingSprite.transform.localPosition.y , gettingSprite.transform.localPosition.z);
					break;
				case 2:
					pvpRewards[0].transform.localPosition = 
						new Vector3(-80.0f , pvpRewards[0].transform.localPosition.y , pvpRewards[0].transform.localPosition.z);
					pvpRewards[1].transform.localPosition = 
						new Vector3(18.0f , pvpRewards[1].transform.localPosition.y , pvpRewards[1].transform.localPosition.z);
					gettingSprite.transform.localPosition = 
						new Vector3(202.0f , gettingSprite.transform.localPosition.y , gettingSprite.transform.localPosition.z);
					break;
				case 3:
					pvpRewards[0].transform.localPosition = 
						new Vector3(-158.0f , pvpRewards[0].transform.localPosition.y , pvpRewards[0].transform.localPosition.z);
					pvpRewards[1].transform.localPosition = 
						new Vector3(-57.0f , pvpRewards[1].transform.localPosition.y , pvpRewards[1].transform.localPosition.z);
					pvpRewards[2].transform.localPosition = 
						new Vector3(44.0f , pvpRewards[2].transform.localPosition.y , pvpRewards[2].transform.localPosition.z);
					gettingSprite.transform.localPosition = 
						new Vector3(214.0f , gettingSprite.transform.localPosition.y , gettingSprite.transform.localPosition.z);
					break;
				case 4:
					pvpRewards[0].transform.localPosition = 
						new Vector3(-211.0f , pvpRewards[0].transform.localPosition.y , pvpRewards[0].transform.localPosition.z);
					pvpRewards[1].transform.localPosition = 
						new Vector3(-107.0f , pvpRewards[1].transform.localPosition.y , pvpRewards[1].transform.localPosition.z);
					pvpRewards[2].transform.localPosition = 
						new Vector3(-3.0f , pvpRewards[2].transform.localPosition.y , pvpRewards[2].transform.localPosition.z);
					pvpRewards[3].transform.localPosition = 
						new Vector3(100.0f , pvpRewards[3].transform.localPosition.y , pvpRewards[3].transform.localPosition.z);
					gettingSprite.transform.localPosition = 
						new Vector3(264.0f , gettingSprite.transform.localPosition.y , gettingSprite.transform.localPosition.z);
					break;
				case 5:
					break;
			}
			
			// Every particle system found under the panel is active only when the left team won; a
			// draw or a right-team win turns them off.
			var particles = transform.GetComponentsInChildren<ParticleSystem>();
			foreach ( var particle in particles ) {
				particle.gameObject.SetActive( m_finishModel.IsLeftTeamWin() );
			}
		}
		
		/// <summary>
		/// Slides the result root in and opens the background over one second. Half a second later
		/// it pops the left team in from scale zero. It returns after one second in total, while
		/// the team's one-second scale tween is still running.
		/// </summary>
		public IEnumerator AppearModels() {
			confetti.SetActive( true );
			iTween.MoveTo( m_resultRoot,
			              iTween.Hash("x", 0f, "islocal", true, "time", 1.0f, "easeType", iTween.EaseType.easeInQuad) );	
			iTween.ScaleTo(m_centerBG,
			              iTween.Hash("y", 1f, "time", 1.0f,"easetype", iTween.EaseType.easeOutQuad));
			SoundManager.Instance.PlaySE("024_tap_item_get");
			yield return new WaitForSeconds(0.5f);
			
			this.m_leftTeam.gameObject.SetActive( true );
			this.m_leftTeam.transform.localPosition = Vector3.zero;
			this.m_leftTeam.transform.localScale = Vector3.zero;
			iTween.ScaleTo(this.m_leftTeam, iTween.Hash("scale", Vector3.one, "time", 1.0f, "easetype", iTween.EaseType.easeOutQuad));
			SoundManager.Instance.PlaySE("118_e_pvp_result_mob");
			
			yield return new WaitForSeconds(0.5f);	
		}
		
		/// <summary>
		/// A draw makes both teams think and drops the draw icon from double size with a bounce.
		/// Otherwise both icons shrink from double size, and after half a second the winner jumps
		/// while the loser thinks.
		/// </summary>
		public IEnumerator AppearResult() {
			SoundManager.Instance.PlaySE("056_e_build_ex");
			if ( m_finishModel.IsDraw() ) {
				m_leftTeamAnim = "thinking";
				m_rightTeamAnim = "thinking";
				m_drawIcon.transform.localScale = new Vector3(2.0f, 2.0f);
				iTween.ScaleTo(m_drawIcon, iTween.Hash("scale", Vector3.one, "time" , 0.8f,"easetype",iTween.EaseType.easeOutBounce));
				yield return new WaitForSeconds(0.5f);
			} else {
				// In this branch the result is not a draw, so a false IsLeftTeamWin means the
				// right team won.
				GameObject winIcon = m_finishModel.IsLeftTeamWin() ? m_teamLWinLose : m_teamRWinLose;
				GameObject loseIcon = m_finishModel.IsLeftTeamWin() ? m_teamRWinLose : m_teamLWinLose;

				winIcon.gameObject.transform.localScale = new Vector3(2.0f, 2.0f);
				iTween.ScaleTo(winIcon, iTween.Hash("scale", Vector3.one, "time" , 0.5f));

				loseIcon.gameObject.transform.localScale = new Vector3(2.0f, 2.0f);
				iTween.ScaleTo(loseIcon, iTween.Hash("scale", Vector3.one, "time" , 0.5f));

				yield return new WaitForSeconds(0.5f);

				m_leftTeamAnim = m_finishModel.IsLeftTeamWin() ? "jump" : "thinking";
				m_rightTeamAnim = m_finishModel.IsLeftTeamWin() ? "thinking" : "jump";
				// The extra flourish plays only for a left-team win: a looping pulse on the win
				// icon, a 6-degree tilt of the lose icon after one second, and the halo growing
				// from the zero scale Awake gave it to double size.
				if ( m_finishModel.IsLeftTeamWin() ) {
					iTween.PunchScale( winIcon, 
						iTween.Hash("amount" , new Vector3(0.3f,0.3f,1),
							"time" , 1.0f , "loopType" , "loop" ) );	
					iTween.RotateTo( loseIcon, 
						iTween.Hash("z" , 6 , 
							"time" , 0.5f , "delay",1.0f,"easetype", iTween.EaseType.easeOutBounce ) );	
					halo.transform.SetZ( -1.0f );
					iTween.ScaleTo( halo, iTween.Hash("scale" , new Vector3(2,2,1) , 
						"time" , 1.0f,"easetype", iTween.EaseType.easeOutQuad ) );	
				}
			}
		}
		
		/// <summary>
		/// Starts half-second tweens and ends at once, so a caller that needs them finished has to
		/// wait itself. Both teams sink to local y -200.
		/// </summary>
		public IEnumerator HideResult(){
			iTween.MoveTo( m_resultRoot,
			              iTween.Hash("x", -2000f, "islocal", true, "time", 0.5f, "easeType", iTween.EaseType.easeInQuad) );	
			iTween.MoveTo(this.m_leftTeam, iTween.Hash("position", new Vector3(0.0f, -200.0f, 0.0f), "islocal", true,
			                                           "time", 0.5f, "easetype",iTween.EaseType.easeInBack));
			iTween.MoveTo(this.m_rightTeam, iTween.Hash("position", new Vector3(0.0f, -200.0f, 0.0f), "islocal", true,
			                                            "time", 0.5f, "easetype",iTween.EaseType.easeInBack));
			yield break;
		}
		
		/// <summary>
		/// Slides the reward root in after a half-second delay, then waits three seconds, with a
		/// sound halfway through.
		/// </summary>
		public IEnumerator AppearReward() {
			// 報酬
			iTween.MoveTo( m_rewardRoot,
			              iTween.Hash("x", 0f, "islocal", true, "time", 0.5f, "delay", 0.5f, "easeType", iTween.EaseType.easeOutQuad) );	
			yield return new WaitForSeconds( 1.5f );
			SoundManager.Instance.PlaySE("056_e_build_ex");
			yield return new WaitForSeconds( 1.5f );

			// battleRewards is read with indices from rewards.Count, so it needs at least as many
			// entries as rewards.
			for ( int i = 0 ; i < m_finishModel.rewards.Count ; ++i ) {
				var reward = m_finishModel.battleRewards[i];
				// A rate of 100 means no bonus and the slot is skipped. A rate of 150 shows an
				// extra 50.
				if ( (int)reward.rate == 100 ) {
					continue;
				}
				pvpRewards[i].ShowAddionalPoint((int)reward.rate - 100);
				iTween.PunchScale( pvpRewards[i].num.gameObject, new Vector3( 0.4f, 0.4f, 1.0f ), 0.5f );
			}
			yield return new WaitForSeconds( 0.2f );
			
			// Counts each bonus up over 16 frames, with count running from 0 to 15. With an extra
			// value of 30, integer division gives 0, 2, 4 and so on, up to 30 at count 15. The
			// sound plays once per bonus reward each frame.
			for ( int count = 0 ; count <= 15 ; ++count ) {
				for ( int i = 0 ; i < m_finishModel.rewards.Count ; ++i ) {
					var reward = m_finishModel.battleRewards[i];
					if ( (int)reward.rate == 100 ) {
						continue;
					}
					int offset = reward.GetExtraValueOffset() * count / 15; 
					pvpRewards[i].Setup (reward.reward, offset);
					SoundManager.Instance.PlaySE("160_e_team_point");
				}
				yield return null;
			} 
			yield break;
		}

		/// <summary>
		/// Ends at once, leaving the half-second slide running.
		/// </summary>
		public IEnumerator HideReward(){
			iTween.MoveTo( m_rewardRoot,
			              iTween.Hash("x", -2000f, "islocal", true, "time", 0.5f, "easeType", iTween.EaseType.easeInQuad) );	
			yield break;
		}
		
		/// <summary>
		/// Not a coroutine: it starts both half-second tweens from the zero scale set in Awake and
		/// returns.
		/// </summary>
		public void AppearButtons(){
			iTween.ScaleTo(m_buttonOk, iTween.Hash("scale" , Vector3.one , "time" , 0.5f ,"easetype",iTween.EaseType.easeInOutQuad));
			iTween.ScaleTo(m_buttonInfo, iTween.Hash("scale", Vector3.one , "time", 0.5f, "easetype", iTween.EaseType.easeInOutQuad));
		}

		/// <summary>
		/// Reapplies the current animation names every frame, so a change in AppearResult shows on
		/// the next frame.
		/// </summary>
		protected override void Update() {
			base.Update();

			PlayVisitorAnime( m_leftTeam, m_leftTeamAnim );
			PlayVisitorAnime( m_rightTeam, m_rightTeamAnim );
		}

		/// <summary>
		/// Calls Play only on animators whose layer 0 state does not already have the wanted name,
		/// so a state that is already playing is left alone each frame.
		/// </summary>
		private void PlayVisitorAnime( GameObject obj, string animeName ) {
			var animeArray = obj.GetComponentsInChildren<Animator>();
			foreach ( var anime in animeArray ) {
				if ( anime.GetCurrentAnimatorStateInfo( 0 ).IsName( animeName ) ) {
					continue;
				}
				anime.Play( animeName );
			}
		}

		/// <summary>
		/// Returns quietly when there is no BindingContext, and disposes the view model only when
		/// it is a ResultPodiumViewModel.
		/// </summary>
		public void Cleanup() {
			var context = this.GetComponent<Binders.BindingContext>();
			if ( context == null ) {
				return;
			}
			var viewModel = context.viewModel as ViewModels.ResultPodiumViewModel;
			if ( viewModel != null ) {
				viewModel.Dispose();
			}
		}
	}
}
