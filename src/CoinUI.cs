using President;
using President.Grid;
using UnityEngine;

/// <summary>
/// Steers the coins of a particle emitter to their marker on the UI. The coins start over the
/// city (gridCamera set: their positions are carried from the city camera to the UI) or in the
/// UI (StartCamera). Without a marker they fall where they are.
/// </summary>
public class CoinUI : MonoBehaviour
{
	public GridCamera gridCamera;
	public Camera StartCamera;

	private TransformMarkerRetriever m_marker;

	public TransformMarkerRetriever marker { get { return m_marker; } }

	public void SetMarker(TransformMarkerRetriever marker)
	{
		m_marker = marker;
	}

	public void ResetMarker()
	{
		m_marker = null;
	}
}
