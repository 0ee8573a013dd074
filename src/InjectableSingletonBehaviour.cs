/*
 * Static accessor that finds the scene's T on demand but lets any IT implementation be injected in
 * its place.
 */
using UnityEngine;

namespace President
{
	public class InjectableSingletonBehaviour<T, IT> : MonoBehaviour where T : MonoBehaviour where IT : class
	{
		private static IT _instance;

		public static IT Instance {
			get
			{ 
				// Also searches again when a cached T has been destroyed, which Unity reports as
				// false.
				if (_instance == null || _instance is T && !(_instance as T))
				{					
					_instance = FindObjectOfType (typeof(T)) as IT;	
				} 
				return _instance; 
			}
		}

        public static void Inject(IT instance)
        {
            _instance = instance;
        }
	}
}
