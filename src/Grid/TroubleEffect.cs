/*
 * Shows a trouble's progress bar, message, time left and floating damage numbers. Awake builds a
 * PanicBar from the prefab and moves its progress bar under this object. After that, SetMaxHP,
 * SetHP and SetStatus drive the bar, while SetMessage and SetTime only touch the text when the
 * value has changed.
 */
using System;
using UnityEngine;
using System.Linq;
using President.Models;
using President.Models.Defs;

namespace President.Grid
{
    public class TroubleEffect : MonoBehaviour
    {
        [SerializeField]
        tk2dTextMesh TextMessage;

        [SerializeField]
        TextMesh TextTimeLeft;

        [SerializeField]
        GameObject m_ProgressPrefab;
        
        PanicBar m_panic;
        public PanicBar Panic
        {
            get { return m_panic; }
        }

        ProgressBar m_progress;

        void Awake()
        {
            m_panic = UnityUtils.Instantiate<PanicBar>(m_ProgressPrefab);
            m_progress = m_panic.progress;

            // Only the progress bar is reparented; it sits at local Z -50, inverted and with zero
            // speed.
            m_progress.transform.parent = transform;
            m_progress.transform.localPosition = new Vector3(0, 0, -50);
            m_progress.transform.localRotation = Quaternion.identity;
            m_progress.inverse = true;
            m_progress.Speed = 0.0f;

            // Both texts start hidden; TextMessage also serves as the template that DamageEffect
            // clones.
            this.TextMessage.gameObject.SetActive(false);
            this.TextTimeLeft.gameObject.SetActive(false);
        }
		
		public void SetMaxHP( int max )
		{
            this.m_progress.Total = max;
		}
		
		public void SetHP( int current )
		{
            this.m_progress.Current = current;
        }

        public void UseMessages(bool value)
        {
        }

        public void SetType(HappeningType type)
        {
            m_panic.SetType(type);
        }

        string m_lastMessage;
        public void SetMessage( string message )
        {
            if ( m_lastMessage != message )
            {
                TextMessage.SetText( message ); 
                m_lastMessage = message ; 
            }
        }

        DateTime nextStateTime;
        public void SetTime(DateTime nextTime)
        {
            nextStateTime = nextTime;
            // The time left is refreshed only here, not every frame.
            UpdateTimeLeft();
        }

        public void DamageEffect(float damagePercent)
        {
            // Clones the hidden message object, which must carry a TroubleDamageFont, and
            // activates the clone.
            TroubleDamageFont effect = UnityUtils.Instantiate<TroubleDamageFont>( this.TextMessage.gameObject );
            effect.gameObject.SetActive( true );
            effect.transform.parent = this.transform;
            effect.transform.localScale = Vector3.zero;
            effect.transform.localPosition = new Vector3(0, 0, -100);
            // One decimal place, e.g. 12.345 becomes 12.3%.
            effect.SetText(string.Format("{0:0.0}%", damagePercent));

            // The number pops to double size and rises to local y 30 within 0.3 s, then starts
            // fading at 1 s over 0.5 s through OnUpdateErase; the object is destroyed at 2 s,
            // after the fade ends.
            iTween.ScaleTo(effect.gameObject, iTween.Hash("scale", Vector3.one * 2.0f, "time", 0.3f,
                                                        "easetype", iTween.EaseType.easeOutBack));

            iTween.MoveTo(effect.gameObject, iTween.Hash("y", 30f , "islocal", true, "time", 0.3f, "easetype", iTween.EaseType.easeInQuad));

            iTween.ValueTo(effect.gameObject, iTween.Hash("from", 0f , "to", 1f, "delay", 1.0f, "time", 0.5f, "easetype", iTween.EaseType.easeInQuad, "onupdate", "OnUpdateErase"));
            UnityEngine.Object.Destroy( effect.gameObject, 2 );
        }

        public void SetStatus( bool hasHappening )
        {
            this.m_progress.gameObject.SetActive( hasHappening );
        }

        string m_lastTimeStr;
        void UpdateTimeLeft()
        {
            var delta = nextStateTime - TimeProvider.time;
            // Formats the remaining time with LanguageHelper and sets the text only when the
            // string changes.
            var timestr = LanguageHelper.FormatTimeSpan(delta, 3);
            if ( m_lastTimeStr != timestr )
            {
                TextTimeLeft.SetText(LanguageHelper.FormatTimeSpan(delta, 3)); 
                m_lastTimeStr = timestr;
            }
        }
    }
}
