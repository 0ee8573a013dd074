using UnityEngine;

/// <summary>
/// The name and population shown over a player on the PvP result podium.
/// </summary>
public class PvPPodiumPlayerInfo : MonoBehaviour
{
	public TextMeshHelper NameText;
	public TextMesh PeopleNum;
}
