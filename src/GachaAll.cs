using UnityEngine;

namespace President
{
	/// <summary>
	/// The stage of a gacha draw; MainAnime plays its reveal ("Take 001", then "Take loop").
	/// </summary>
	public class GachaAll : MonoBehaviour
	{
		public Animation MainAnime;

		void Awake()
		{
			if (MainAnime == null)
			{
				MainAnime = GetComponent<Animation>() ?? gameObject.AddComponent<Animation>();
			}
		}
	}
}
