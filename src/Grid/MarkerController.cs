using System.Collections.Generic;
using UnityEngine;
using President.Models;

namespace President.Grid
{
	/// <summary>
	/// Marks, for each user of a team multiplayer session, the rectangle of the grid where that
	/// user is placing a building. A user has at most one marker; registering again moves it.
	/// A marker is a blank object on the grid, tinted with the given colour.
	/// </summary>
	public class MarkerController : MonoBehaviour
	{
		private class Marker
		{
			public GameObject gameObject;
			public Vector2 position;
			public Vector2 shape;
			public Color color;
			public Building source;
		}

		private readonly Dictionary<long, Marker> m_markers = new Dictionary<long, Marker>();

		/// <summary>
		/// Marks the area of shape cells from pos for user. source is the building the user is
		/// moving, or null.
		/// </summary>
		public void RegisterMarker(UserModel user, Vector2 pos, Vector2 shape, Color color, Building source)
		{
			if (user == null)
			{
				return;
			}
			long key = user.id;
			Marker marker;
			if (!m_markers.TryGetValue(key, out marker))
			{
				marker = new Marker();
				marker.gameObject = new GameObject("Marker_" + key);
				marker.gameObject.transform.parent = transform;
				m_markers[key] = marker;
			}
			marker.position = pos;
			marker.shape = shape;
			marker.color = color;
			marker.source = source;

			// Centre of the marked cells.
			var center = new Vector3(pos.x + shape.x / 2f, pos.y + shape.y / 2f, 0f);
			marker.gameObject.transform.localPosition = GridFacade.GridToLocal(center);
			foreach (var sprite in marker.gameObject.GetComponentsInChildren<tk2dBaseSprite>(true))
			{
				sprite.color = color;
			}
		}

		/// <summary>
		/// Removes the marker of user, if any.
		/// </summary>
		public void UnregisterMarker(UserModel user)
		{
			if (user == null)
			{
				return;
			}
			Marker marker;
			if (m_markers.TryGetValue(user.id, out marker))
			{
				m_markers.Remove(user.id);
				if (marker.gameObject != null)
				{
					Destroy(marker.gameObject);
				}
			}
		}

		/// <summary>
		/// Removes every marker.
		/// </summary>
		public void Dispose()
		{
			foreach (var marker in m_markers.Values)
			{
				if (marker.gameObject != null)
				{
					Destroy(marker.gameObject);
				}
			}
			m_markers.Clear();
		}
	}
}
