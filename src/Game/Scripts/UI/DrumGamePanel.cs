/*
 * Runs one timed tapping round. Showing the panel loads a character into a slot, and a coroutine
 * then plays start sounds and a logo and waits until the character exists. It then opens tapping
 * on the shared view model for skillTime, shows an end logo, flags the result and closes the view.
 * OnTap plays a reaction and restarts a scale animation that Update drives from a curve each
 * frame. SetViewModel has to run before the panel shows, because OnPanelShowed reads m_view.mob.
 */
using UnityEngine;
using Game.Scripts;

using System;
using System.Collections;

using President.App.MainStates;
using President;
using President.Views;


namespace Game.Scripts.UI
{
    using Grid = President.Grid;
    /// <summary>
    /// DrumGame 用の仮パネル
    /// </summary>
    public class DrumGamePanel : BasicPanel
    {

        [SerializeField]
        protected Transform m_charapos;
        [SerializeField]
        protected Transform m_combo;
        [SerializeField]
        protected AnimationCurve m_comboCurve;
        /// <summary>
        /// Seconds since the last tap, used as the time input to m_comboCurve. OnTap resets it to 0
        /// and Update adds to it each frame.
        /// </summary>
        private float m_comboAnimValue;
        
        protected GameObject				m_chara;
        protected Animator				m_charaAnimator;
        

        DrumGameViewModel m_view;


        /// <summary>
        /// Resets the tap state so a reused view model starts with one tap counted, tapping closed
        /// and no result.
        /// </summary>
        public void SetViewModel(DrumGameViewModel view)
        {
            m_view = view;

            m_view.tapNum = 1;
            m_view.tapStart = false;
            m_view.isResult = false;

        }



        protected override void OnPanelShowed()
        {
            // ロード完了時の処理を登録
            base.OnPanelShowed();
    

            // キャラロード

            var loc = AssetLocation.MapCharacterBundle("MapCharacter", m_view.mob);

            var requester = new AssetRequester();
            // The callback parents the loaded instance to m_charapos at four times scale and moves
            // it to the GameUI layer. Once it sets m_chara, the waiting coroutine can go on.
            requester.OnUpdateHolder += (holder) => 
            {
             
                GameObject chara = (GameObject)GameObject.Instantiate( holder.asset);
                chara.transform.parent = m_charapos;
                chara.transform.localPosition = Vector3.zero;
                chara.transform.localScale = Vector3.one*4f;
                chara.transform.localRotation = Quaternion.identity;
                chara.SetLayerRecursively( Grid.LayerManager.GameUI);

                m_chara = chara;
                m_charaAnimator = chara.GetComponentInChildren<Animator>();
                // The character stays hidden until the countdown ends and it plays its landing
                // animation.
                m_chara.SetActive(false);
                
            };

            requester.asset = loc;
            
            StartCoroutine( Process());

        }
        
        
        /// <summary>
        /// タップ時の処理
        /// </summary>
        public void OnTap()
        {
            
            m_charaAnimator.Play("caught");
            Singleton<SoundManager>.I.PlaySE("288_sps_matsuri_tap");
            // Setting this back to 0 replays the combo scale curve from its start on every tap.
            m_comboAnimValue = 0;
                        
        }

        protected override void Update()
        {
            // For example, 0.5 seconds after a tap the combo object is scaled by the curve's value
            // at 0.5.
            m_comboAnimValue += Time.deltaTime;
            var value = m_comboCurve.Evaluate(m_comboAnimValue);

            
            m_combo.localScale = Vector3.one * value;
            
            


            base.Update();

        }


        private IEnumerator Process()
        {
            Singleton<SoundManager>.I.PlaySE("285_sps_matsuri_start");
            yield return new WaitForSeconds(0.7f);

            // Polls once per frame until the load callback has set m_chara.
            while(m_chara==null) {
                yield return 0;
            }
    
            {
                // StartのLogoを表示する
                GameObject logo = (GameObject)GameObject.Instantiate(Resources.Load("Logo/logo_pvp_start"));
                {
                    logo.transform.parent = President.SingletonBehaviour<UICamera>.Instance.frontMostCamera.transform;
                    logo.transform.localPosition = new Vector3(0, 0, 500f);
                    logo.transform.localScale = Vector3.one;
                    logo.SetActive(true);
                }

				Singleton<SoundManager>.I.PlaySE("286_sps_matsuri_countdown");
				// After the start sound and wait, the sequence runs 3 s of countdown, then the go
				// sound, then 2 s, then the landing animation, then 0.5 s before the logo is
				// removed.
				yield return new WaitForSeconds(3f);
				Singleton<SoundManager>.I.PlaySE("287_sps_matsuri_go");
                yield return new WaitForSeconds(2f);
                m_chara.SetActive(true);
                m_charaAnimator.Play("landing_02");
                yield return new WaitForSeconds(0.5f);
                
                
                
                GameObject.Destroy(logo);            
                
                
                
            }
            
            
            

            // The start time and open flag are set together and published with SetDirty, so
            // watchers see them at the same moment.
            m_view.startTime = TimeProvider.time;
            m_view.tapStart = true;
            
            m_view.SetDirty();
            


            // The round lasts skillTime. A TimeSpan of 10 seconds waits 10 seconds.
            yield return new WaitForSeconds((float) m_view.skillTime.TotalSeconds);
            
			{
				// EndのLogoを表示する
				GameObject logo = (GameObject)GameObject.Instantiate(Resources.Load("Logo/logo_pvpend"));
				{
					logo.transform.parent = President.SingletonBehaviour<UICamera>.Instance.frontMostCamera.transform;
					logo.transform.localPosition = new Vector3(0, 0, 500f);
					logo.transform.localScale = Vector3.one;
					logo.SetActive(true);
				}

				Singleton<SoundManager>.I.PlaySE("289_sps_matsuri_end");
				// The logo is destroyed after one second while the coroutine carries on.
				GameObject.Destroy(logo, 1f);           

			}

            m_charaAnimator.Play("breakDown_01");
            
            
            // Closes tapping and marks the result. The view closes 3 seconds later.
            m_view.tapStart = false;
            m_view.isResult = true;
            m_view.SetDirty();
            

            yield return new WaitForSeconds(3f);
            
            m_view.OnClose();
        }
    }
}
