/*
 * Adapts a shared time rate from feedback: Feedback adds elapsed times to a sum, and Tick turns
 * that sum into a rate capped at 1 and then clears it, so each rate reflects the feedback given
 * between two Tick calls.
 */
using UnityEngine;


namespace President
{
	//	共有時間制御


	public class SharedDispatchingTimeManager : Singleton<SharedDispatchingTimeManager>
	{
		static readonly float	s_referenceTime = 1.0f / 30 / 2;			//	30FPSの半分で設計

		float	m_timeSum;
		float	m_rate = 1;


		//	=========================================
		//
		//	共有時間取得
		//
		//	=========================================
		public float GetRate()
		{
			return m_rate;
		}


		//	=========================================
		//
		//	制御の更新
		//
		//	=========================================
		public void Tick()
		{
			//	前のUpdateでだれもフィードバックしていなかったら、等倍にしておく
			if ( m_timeSum == 0.0f )
			{
				m_rate = 1.0f;
			}
			else
			{
				// For example, a sum of 1/30 gives (1/60) / (1/30), a rate of 0.5.
				float	r0 = Mathf.Min( 1.0f, s_referenceTime / m_timeSum );	//	上限1

				//	軽量化時は速やかに反映
				if ( r0 < m_rate )
				{
					m_rate = r0;
				}
				else
				{
					// For example, a rate of 0.5 with r0 of 1 rises only to 0.525.
					m_rate = m_rate * 0.95f + r0 * 0.05f;	//	重くなるほうには遅れて反映
				}
			}

			m_timeSum = 0.0f;
		}


		//	=========================================
		//
		//	制御のフィードバック
		//
		//	=========================================
		public void Feedback( float time )
		{
			m_timeSum	+= time;
		}

	}
}
