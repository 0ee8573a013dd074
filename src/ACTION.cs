/// <summary>
/// Action kinds numbered 0 to 5, with MAX_NUM (6) counting them.
/// </summary>
public enum ACTION
{
	MOVE = 0,
	TALK,
	SCALE,
	VIBRATE,
	FADE,
	END,
	MAX_NUM
}
