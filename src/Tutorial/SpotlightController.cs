namespace President.Tutorial
{
	using System.Collections.Generic;
	using UnityEngine;
	using President.Tutorial.Defs;

	/// <summary>
	/// Sits beside the TutorialController and keeps its spotlights, one per slot, each made from
	/// the spotlight prefab under this object.
	/// </summary>
	public class SpotlightController : MonoBehaviour
	{
		[SerializeField]
		private Spotlight m_spotlightPrefab;

		private readonly Dictionary<int, Spotlight> m_spotlights = new Dictionary<int, Spotlight>();

		/// <summary>
		/// Puts the spotlight of slot on inst's target, making it when the slot is empty.
		/// </summary>
		public void Show(SpotlightInstruction inst, int slot)
		{
			Spotlight spotlight;
			if(!m_spotlights.TryGetValue(slot, out spotlight) || !spotlight)
			{
				spotlight = Instantiate(m_spotlightPrefab) as Spotlight;
				spotlight.transform.parent = transform;
				m_spotlights[slot] = spotlight;
			}
			spotlight.Setup(inst);
		}

		/// <summary>
		/// Moves the spotlight of slot from its target to next over duration seconds. An empty
		/// slot gets a spotlight put straight on next.
		/// </summary>
		public void Move(SpotlightInstruction next, float duration, int slot)
		{
			Spotlight spotlight;
			if(m_spotlights.TryGetValue(slot, out spotlight) && spotlight)
			{
				spotlight.Move(next, duration);
			}
			else
			{
				Show(next, slot);
			}
		}

		/// <summary>
		/// Removes every spotlight at once.
		/// </summary>
		public void Unspotlight()
		{
			foreach(var spotlight in m_spotlights.Values)
			{
				if(spotlight)
				{
					Destroy(spotlight.gameObject);
				}
			}
			m_spotlights.Clear();
		}

		/// <summary>
		/// Removes the spotlights and leaves the screen greyed out.
		/// </summary>
		public void KeepGrayOutUnSpot()
		{
			Unspotlight();
			GetComponent<TutorialController>().GrayOutAnimation();
		}

		/// <summary>
		/// Removes the spotlights, and the darkening they draw with them.
		/// </summary>
		public void ClearAnimation()
		{
			Unspotlight();
		}

		/// <summary>
		/// Cleanup at the end of a tutorial.
		/// </summary>
		public void Clear()
		{
			Unspotlight();
		}
	}
}
