/*
 * Keeps a fixed baseWidth:baseHeight view area by moving a top band and a bottom band. Each frame
 * it sets the orthographic camera size to half the screen height in pixels, and it moves the bands
 * to plus and minus posY only when the display aspect has changed.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Tが与えられたアスペクト比を保つようにカメラの表示サイズと帯の幅を調整する
/// </summary>
public class LetterBox : MonoBehaviour
{

    [SerializeField]
    //設定アスペクト比の幅
    float baseWidth;
    //設定アスペクト比の高さ
    [SerializeField]
    float baseHeight;
    //上の帯
    [SerializeField]
    GameObject top;
    //下の帯
    [SerializeField]
    GameObject bottom;

    //チェック済みディスプレイアスペクト比。ディスプレイアスペクト比に変更が無い場合、更新処理を行わない
    float checkedDispAspect;

    void Update()
    {
        UpdateSize();
    }
    /// <summary>
    /// When run as a coroutine, calls UpdateSize every time seconds and never exits.
    /// </summary>
    IEnumerator RegularlyUpdate(float time)
    {
        while (true)
        {
            yield return new WaitForSeconds(time);
            UpdateSize();
        }
    }

    void UpdateSize()
    {
        // Runs on every call, even when the aspect is unchanged, so a change in screen height
        // still rescales the camera.
        camera.orthographicSize = Screen.height / 2.0f;
        var baseAspect = baseWidth / baseHeight;
        var dispAspect = Screen.width / (float)Screen.height;
        // checkedDispAspect starts at 0, so the first call with a valid screen always places the
        // bands.
        if (Mathf.Approximately(checkedDispAspect, dispAspect) == false)
        {
            // Works out to Screen.height*0.5*dispAspect/baseAspect. For example, with a 3:4 base
            // and a 1080x1920 screen, posY = 960*0.5625/0.75 = 720, and a 9:16 base on the same
            // screen puts the bands at 960, the screen edges.
            var posY = Screen.height * 0.5f / (baseAspect / dispAspect);
            top.transform.localPosition = new Vector3(0, posY);
            bottom.transform.localPosition = new Vector3(0, -posY);

            checkedDispAspect = dispAspect;
        }
    }
}
