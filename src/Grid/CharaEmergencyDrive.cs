using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace President.Grid
{
	/// <summary>
	/// An emergency vehicle (fire engine, ambulance, police car) driving along a road path to a
	/// building in trouble and waiting there; MoveBack drives it back the way it came and removes
	/// it.
	/// </summary>
	public class CharaEmergencyDrive : MonoBehaviour
	{
		/// <summary>
		/// Units of the city a second.
		/// </summary>
		public float speed = 100f;

		private List<Vector2> m_path = new List<Vector2>();

		/// <summary>
		/// path: the road cells from the start to the building; target and pivot: the building's
		/// position and the point over it the vehicle parks at.
		/// </summary>
		public void Initialize(List<Vector2> path, Vector3 target, Vector3 pivot)
		{
			m_path = new List<Vector2>(path);
			StopAllCoroutines();
			if (m_path.Count > 0)
			{
				transform.localPosition = ToLocal(m_path[0]);
			}
			StartCoroutine(Drive(m_path, false));
		}

		public void MoveBack()
		{
			StopAllCoroutines();
			var back = new List<Vector2>(m_path);
			back.Reverse();
			StartCoroutine(Drive(back, true));
		}

		private IEnumerator Drive(List<Vector2> path, bool leave)
		{
			foreach (var cell in path)
			{
				var to = ToLocal(cell);
				while ((transform.localPosition - to).sqrMagnitude > 0.01f)
				{
					var step = speed * Time.deltaTime;
					transform.localPosition = Vector3.MoveTowards(transform.localPosition, to, step);
					yield return null;
				}
			}
			if (leave)
			{
				Destroy(gameObject);
			}
		}

		private static Vector3 ToLocal(Vector2 cell)
		{
			return GridFacade.GridToLocal(new Vector3(cell.x, cell.y, 0f)) + GridLayer.BUILDING.ToVector();
		}
	}
}
