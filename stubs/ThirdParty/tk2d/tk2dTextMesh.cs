// Stand-in for 2D Toolkit's tk2dTextMesh, written from the callers: keeps its text, colours and
// anchor and draws nothing.
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class tk2dTextMesh : MonoBehaviour
{
	[SerializeField]
	string _text = string.Empty;
	[SerializeField]
	Color _color = Color.white;
	[SerializeField]
	Color _color2 = Color.white;
	[SerializeField]
	TextAnchor _anchor = TextAnchor.LowerLeft;

	public string text
	{
		get { return _text; }
		set { _text = value; }
	}

	public Color color
	{
		get { return _color; }
		set { _color = value; }
	}

	/// <summary>The second (gradient) colour.</summary>
	public Color color2
	{
		get { return _color2; }
		set { _color2 = value; }
	}

	public TextAnchor anchor
	{
		get { return _anchor; }
		set { _anchor = value; }
	}

	/// <summary>The stand-in draws nothing, so its mesh has no size.</summary>
	public Vector2 GetMeshDimensionsForString(string str)
	{
		return Vector2.zero;
	}
}
