/*
 * Keeps the camera viewport from being taller than the base aspect ratio allows, shrinking only
 * its height and centering it vertically. Example: with a base of 640×480 (1.333) and a square
 * display (1.0), heightRatio is 0.75, giving a rect at y 0.125 with height 0.75. A display wider
 * than the base gets the full viewport. Update runs the check each frame but returns early while
 * the display aspect has not changed. A tk2dCamera, if present, is adjusted instead of the plain
 * camera.
 */
#undef DEBUG
using UnityEngine;
using System.Collections;

public class AspectLimitter : MonoBehaviour
{
    [SerializeField]
    float baseWidth = 640;
    [SerializeField]
    float baseHeight = 480;

    tk2dCamera tk2d;

    float checkedDispAspect;
    void Awake()
    {
        tk2d = GetComponent<tk2dCamera>();
    }

    void Update()
    {
        LimitAspect();
    }

    IEnumerator RegularlyCheck(float time)
    {
        while (true)
        {
            yield return new WaitForSeconds(time);
            LimitAspect();
        }
    }

    public float GetBaseAspect()
    {
        return baseWidth / baseHeight;
    }

    void LimitAspect()
    {
        var originalAspect = GetBaseAspect();
        var dispAspect = (Screen.width / (float)Screen.height);
        // checkedDispAspect starts at zero, so the first real aspect always gets applied.
        if (Mathf.Approximately(checkedDispAspect, dispAspect))
        {
            return;
        }

        var heightRatio = Mathf.Min(1, dispAspect / originalAspect);
        var widthRatio = 1f;

        if (tk2d != null)
        {
            tk2d.CameraSettings.rect = new Rect((1 - widthRatio) / 2, (1 - heightRatio) / 2, widthRatio, heightRatio);
            tk2d.ScreenCamera.rect = tk2d.CameraSettings.rect;
            tk2d.forceResolutionInEditor = false;
        }
        else if (camera != null)
        {
            camera.rect = new Rect((1 - widthRatio) / 2, (1 - heightRatio) / 2, widthRatio, heightRatio);
        }
        checkedDispAspect = dispAspect;
    }
}
