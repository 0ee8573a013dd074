using President;
using President.Grid;
using President.Models;
using UnityEngine;

/// <summary>
/// One player's row in the PvP result ranking: the player, its figure, and whether it is the
/// player's own row.
/// </summary>
public class PvPResultRankingTab : MonoBehaviour
{
	[SerializeField]
	private TextMesh m_name;

	[SerializeField]
	private TextMesh m_people;

	[SerializeField]
	private Transform m_visitorRoot;

	[SerializeField]
	private GameObject m_mine;

	private Visitor m_visitor;

	public RankedUserModel user { get; private set; }

	public void Setup(PanelPvPResultRanking parent, bool isMine, RankedUserModel user, Visitor visitor)
	{
		this.user = user;
		if (m_name != null) m_name.SetText(user.name);
		if (m_people != null) m_people.SetText(user.people.ToString());
		if (m_mine != null) m_mine.SetActive(isMine);
		m_visitor = visitor;
		if (visitor != null && m_visitorRoot != null)
		{
			visitor.transform.Setup(m_visitorRoot, Vector3.zero);
		}
	}

	/// <summary>
	/// Lets go of the figure shown in the row.
	/// </summary>
	public void Cleanup()
	{
		if (m_visitor != null)
		{
			Destroy(m_visitor.gameObject);
			m_visitor = null;
		}
	}
}
