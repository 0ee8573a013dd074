/// <summary>
/// The side of the talk panel a talk event acts on.
/// </summary>
public enum POSITION
{
	L = 0,
	R,
}
