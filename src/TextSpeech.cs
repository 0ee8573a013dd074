/*
 * Types out a TextMesh's text one character at a time. LoadMessage, called from Start, takes the
 * current text, strips angle-bracket tags and clears the mesh. It then tweens a character count
 * from 0 to the text length, and UpdateHandler shows that many leading characters. Once IsSpeech
 * is false, either through SkipSpeech on completion or set from outside, the next update stops the
 * tween named speech and shows the full text.
 */
using UnityEngine;
using System.Text.RegularExpressions;

[RequireComponent(typeof(UnityEngine.TextMesh))]
public class TextSpeech : MonoBehaviour
{
	public string __text;
	public float Delay = 0;
	public float CharPerSec = 0.1f;
	public bool IsSpeech = false;

    void Start()
    {
        LoadMessage();
    }

    public void UpdateHandler(float value)
    {
        var text = string.Empty;
        // Guards Substring against a count past the end of the text; in that case an empty string
        // is used.
        if (__text.Length >= (int)value)
        {
            text = __text.Substring(0, (int)value);
        }

        if (IsSpeech)
        {
			this.GetComponent<TextMesh>().SetText( text );
        }
        else
        {
            iTween.StopByName("speech");
			this.GetComponent<TextMesh>().SetText( __text );
        }
    }

    string StripTagsRegex(string source)
    {
        // The non-greedy match removes each tag separately, so "<b>Hi</b>" becomes "Hi".
        return Regex.Replace(source, "<.*?>", string.Empty);
    }

    public void LoadMessage()
    {
        IsSpeech = true;

        var text = base.GetComponent<TextMesh>().text;
		this.GetComponent< TextMesh >().SetText( string.Empty );

        var stripText = StripTagsRegex(text);


        var count = stripText.Length;

        // Duration scales with length. For example, 20 characters at CharPerSec 0.1 take 2 seconds
        // after Delay.
        iTween.ValueTo(
            base.gameObject,
            iTween.Hash("name", "speech",
                        "from", 0,
                        "to", count,
                        "time", count * CharPerSec,
                        "delay", Delay,
                        "onupdate", "UpdateHandler",
                        "oncomplete","SkipSpeech",
						"oncompletetarget",base.gameObject ));
		
        __text = stripText;
    }

    public void SkipSpeech()
    {
        IsSpeech = false;
    }
}
