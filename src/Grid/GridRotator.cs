/*
 * Singleton component that holds a rotation switch and an angle, both editable in the inspector
 * and exposed through the active and rot properties.
 */
using UnityEngine;
using President;
using President.Models.Defs;

namespace President.Grid
{
    public class GridRotator : SingletonBehaviour<GridRotator>
    {
    	[SerializeField] bool m_active;
        bool m_actualActive;

    	/// <summary>
    	/// The inspector slider limits the angle to 0–90, but the rot setter does not clamp, so
    	/// code can assign any value.
    	/// </summary>
    	[SerializeField, Range(0, 90)] float m_rot;

		public bool active { 
			get{ return m_active; }
			set{ m_active = value; }
		}

		public float rot { 
			get{ return m_rot; }
			set{ m_rot = value; }
		}

        void Awake()
        {
            
        }
    }
}
