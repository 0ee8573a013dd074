/*
 * Shows an info panel until the first touch, hides it on touch, and shows it again after three
 * seconds with no touches. Every touch while the panel is hidden restarts the wait.
 */
using UnityEngine;

using President;
using President.Models;
using President.Models.Defs;

namespace President.Grid
{
	public class PrepareInfoController : MonoBehaviour
	{
		private Animator m_animator;
		private bool m_isActive;
		private float m_activeTime;

		protected void Start()
		{
			m_animator = GetComponentInChildren<Animator>();
			
			m_animator.SetBool("active", true);
			m_isActive = true;
		}
		
		protected void Update()
		{
			if (m_isActive)
			{
				if (InputManager.touches.Length <= 0)
				{
					return;
				}
				
				m_animator.SetBool("active", false);
				m_isActive = false;
				// Real time is used, so the wait is unaffected by Time.timeScale.
				m_activeTime = Time.realtimeSinceStartup;
			}
			else
			{
				float ct = Time.realtimeSinceStartup;
				float dt = ct - m_activeTime;
				if (dt < 3.0f)
				{
					// A touch during the wait restarts the three seconds.
					if (InputManager.touches.Length > 0)
					{
						m_activeTime = ct;
					}
					return;
				}
				
				m_animator.SetBool("active", true);
				
				m_isActive = true;
				m_activeTime = Time.realtimeSinceStartup;
			}
		}
	}
	
}
