/*
 * Reads clip planes and field of view packed into this object's animated local scale and copies
 * them onto the target camera every frame.
 */
using UnityEngine;

/// <summary>
/// Mayaから引っ張ってきた接頭辞Camera1Included付きの
/// キーフレームになったカメラを、
/// 普通のカメラの動作に変換する。
/// </summary>
public class MayaCameraConverter : MonoBehaviour {
    [SerializeField]
    private Camera targetCamera = null;
    
    /// <summary>
    /// 操作するカメラを受け取る
    /// </summary>
    public Camera TargetCamera {
        get {
            return targetCamera;
        }
        set {
            targetCamera = value;
        }
    }
    
    /// <summary>
    /// キーフレームになったMayaカメラを、
    /// 普通のカメラの動作に変換する。
    /// </summary>
    public void Apply() {
        // With no camera assigned this does nothing.
        if (targetCamera == null  ) {
            return;
        }
        
        //クリッピング面の調整
        targetCamera.nearClipPlane = transform.localScale.x;
        targetCamera.farClipPlane = transform.localScale.y;
		//視野角を変更
		targetCamera.fieldOfView = transform.localScale.z;
	}
    
    /// <summary>
    /// LateUpdate runs after animation has updated the scale, so the camera gets this frame's keyed
    /// values.
    /// </summary>
    private void LateUpdate(){
        Apply();
    }
}
