/*
 * Moves this object and all its children, inactive ones included, onto the GUIClip layer. It then
 * aims the shared GUIClipCamera viewport at Rect and optionally centres the camera on this object.
 * It does nothing if no camera instance exists.
 */
using UnityEngine;

public class GUIClip : MonoBehaviour
{
    public Rect Rect;

	// Use this for initialization
	void Start () {
        Reset();
	}

    public void Reset(bool updatePos = true, bool sizeNotChange = true){

        if (Singleton<GUIClipCamera>.I == null)
            return;

        SetLayerRecursively(gameObject, LayerMask.NameToLayer("GUIClip"));
        Singleton<GUIClipCamera>.I.camera.rect = Rect;
        float fov = 240;
        // Orthographic size is 240 times the viewport's height fraction, so a Rect height of 0.5
        // gives 120.
        Singleton<GUIClipCamera>.I.camera.orthographicSize = fov * Rect.height;
        if (!updatePos)
            return;

        SetCameraPos(transform.localPosition);

    }

    public void SetLayerRecursively(GameObject go, int layerNumber)
    {
        foreach (Transform trans in go.GetComponentsInChildren<Transform>(true))
        {
            trans.gameObject.layer = LayerMask.NameToLayer("GUIClip");
        }
    }

    public void SetCameraPos(Vector3 pos)
    {
        // Only x and y follow the given position; the camera keeps its own depth.
        pos.z = Singleton<GUIClipCamera>.I.camera.transform.localPosition.z;
        Singleton<GUIClipCamera>.I.camera.transform.localPosition = pos;
    }
}
