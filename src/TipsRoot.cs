using President.Models.Defs;
using UnityEngine;

/// <summary>
/// The tips shown on the loading screen: Viewer shows a random tip (Set); SetAlpha fades the
/// whole tip with the loading screen.
/// </summary>
public class TipsRoot : MonoBehaviour
{
	/// <summary>
	/// Shows one tip: its title and its text.
	/// </summary>
	public class TipsViewer : MonoBehaviour
	{
		public TextMesh title;
		public TextMesh description;

		public TipDef tip { get; private set; }

		public void Set()
		{
			// The title's fade-out shows a tip while the master data may still be loading (a tip
			// reads its level's row): none until it has loaded.
			tip = President.App.DefManager.isInitialized ? TipDef.GetRandom() : null;
			if (tip == null)
			{
				return;
			}
			if (title != null) title.SetText(tip.title);
			if (description != null) description.SetText(tip.description);
		}
	}

	[SerializeField]
	private TipsViewer m_viewer;

	public TipsViewer Viewer
	{
		get
		{
			if (m_viewer == null)
			{
				m_viewer = GetComponentInChildren<TipsViewer>(true);
				if (m_viewer == null)
				{
					var go = new GameObject("Viewer");
					go.transform.parent = transform;
					m_viewer = go.AddComponent<TipsViewer>();
				}
			}
			return m_viewer;
		}
	}

	public void SetAlpha(float alpha)
	{
		foreach (var sprite in GetComponentsInChildren<tk2dBaseSprite>(true))
		{
			var c = sprite.color;
			sprite.color = new Color(c.r, c.g, c.b, alpha);
		}
		foreach (var text in GetComponentsInChildren<TextMesh>(true))
		{
			var c = text.color;
			text.color = new Color(c.r, c.g, c.b, alpha);
		}
	}
}
