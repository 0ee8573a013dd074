using UnityEngine;

namespace President.NewsStudio
{
	/// <summary>
	/// The news studio shown before the city opens (it may stream a news movie). Discard removes
	/// it, so that no further movie is streamed.
	/// </summary>
	public class NewsStudioController : SingletonBehaviour<NewsStudioController>
	{
		public void Discard()
		{
			Destroy(gameObject);
		}
	}
}
