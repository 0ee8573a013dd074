using UnityEngine;

namespace President.Grid.BuildingHandlers
{
	/// <summary>
	/// The arrows around a building while the player moves it: shown when the move starts,
	/// closed when the building is dropped.
	/// </summary>
	public class MoveArrowViewController : MonoBehaviour
	{
		[SerializeField]
		private GameObject m_arrowPrefab;

		private PrefabHolder<GameObject> m_arrowInstance;

		private PrefabHolder<GameObject> arrowInstance
		{
			get
			{
				if (m_arrowInstance == null)
				{
					m_arrowInstance = new PrefabHolder<GameObject>(m_arrowPrefab, instance => {
						instance.transform.Setup(transform, Vector3.zero);
					});
				}
				return m_arrowInstance;
			}
		}

		public void Show()
		{
			arrowInstance.SetActive(true);
		}

		public void Close()
		{
			arrowInstance.SafeSetActive(false);
		}
	}
}
