using UnityEngine;

/// <summary>
/// The advertising banner at the top of the city log. SetBanner names the banner picture to
/// show; pictures are not part of the program, so only the name is kept.
/// </summary>
public class CityLogAdBanner : MonoBehaviour
{
	private string m_path;

	/// <summary>
	/// The picture shown now (null before SetBanner).
	/// </summary>
	public string path { get { return m_path; } }

	public void SetBanner(string path)
	{
		m_path = path;
	}
}
