using UnityEngine;

namespace President.Grid
{
	/// <summary>
	/// Something placed in the city at a grid position, drawn at the depth of its layer (plus
	/// zOffset, to order things within one layer). Reposition puts it where pos says.
	/// </summary>
	public abstract class Element : MonoBehaviour
	{
		public abstract GridLayer layer { get; }

		public abstract Vector2 pos { get; }

		public virtual float zOffset { get { return 0f; } }

		public void Reposition()
		{
			var p = pos;
			transform.localPosition = GridFacade.GridToLocal(new Vector3(p.x, p.y, 0f)) + layer.ToVector() + new Vector3(0f, 0f, zOffset);
		}
	}
}
