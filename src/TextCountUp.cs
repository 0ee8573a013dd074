/*
 * Counts the shown number up or down to a new value over Duration seconds. It tweens from the
 * number currently in the TextMesh and writes the truncated value on each update.
 */
using UnityEngine;

[RequireComponent(typeof(TextMesh))]
public class TextCountUp : MonoBehaviour
{
    //NOTE: 以下は数を数え上げるのにかかる時間 調整をしてくだされ
    public float Duration = 1.0f;

    //NOTE: 以下はどの数字を表示するか
    public void SetCount(int value) {
		// The current text must parse as an integer, or int.Parse throws before any tween starts.
		iTween.ValueTo (
			base.gameObject, iTween.Hash(
				"from", int.Parse(this.GetComponent<TextMesh>().text), 
				"to", value, 
				"time", Duration, 
				"onupdate","UpdateHandler" 
			)
		);
    }

    public void UpdateHandler(float value) {
		this.GetComponent<TextMesh>().SetText( ( ( int )value ).ToString( ) );
    }
}
