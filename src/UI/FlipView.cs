/*
 * Plays a half-second card flip by squeezing the x scale to zero and back, swapping which of
 * m_front and m_back is active at the midpoint. Flip is ignored while a flip is running. The
 * front/back state toggles only when the tween reports exactly 1.
 */
using UnityEngine;
using President.Tweening;
using President.Grid;

namespace President.UI
{
	public class FlipView : MonoBehaviour
    {
		[SerializeField]
		private GameObject m_front;
		[SerializeField]
		private GameObject m_back;
		
        private bool m_finishing;
		private Status m_state;
        private TweeningContext m_currentContext;
		
		private enum Status
		{
			FRONT,
			BACK,
		}
		
		private void Awake()
		{
			m_back.SetActive(false);
		}
		
        public void Flip()
        {
            if (m_currentContext != null)
            {
                return;
            }

            m_finishing = false;
            // The value runs 0 to 1 with ease-in; scale x = 1 - sin(val*π) is 1 at 0, 0 at 0.5 and
            // back to 1 at 1.
            m_currentContext = this.Tween01(0.5f, OnUpdate, Methods.easeInQuad);
        }

        private void OnUpdate(float val)
        {
            transform.ScaleX(1 - Mathf.Sin(val * Mathf.PI));
            if (val == 1)
            {
                if (m_currentContext == null)
                {
                    return;
                }
                if (m_state == Status.FRONT)
                {
                    m_state = Status.BACK;
                }
                else
                {
                    m_state = Status.FRONT;
                }
                // Clearing the context lets the next Flip start.
                m_currentContext = null;
            }
            else if (val > 0.5f && !this.m_finishing)
            {
                // Past the midpoint, with the card nearly edge-on, the faces are swapped once;
                // m_finishing stops repeats for the rest of the tween.
                if (m_state == Status.FRONT)
                {
                    m_front.SetActive(false);
                    m_back.SetActive(true);
                }
                else
                {
                    m_front.SetActive(true);
                    m_back.SetActive(false);
                }
                m_finishing = true;
            }
        }
	}	
}
