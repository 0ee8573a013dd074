/*
 * Shows a signed number that either hops and then bursts away, or melts downward, and destroys
 * itself when done. Setup picks the move type and seeds its state. Jump is driven by Update until
 * it lands, then by a tween; MeltFall is driven entirely by a one-second iTween. Both tweens reach
 * the handlers below by method name.
 */
using UnityEngine;

public class UI_NumberEffect :  MonoBehaviour
{
	public enum MoveType
	{
		Jump,
		MeltFall,
	}

	MoveType   moveType;
	tk2dTextMesh text;
	Vector3    basePosition = Vector3.zero;
	Vector3    velocity = Vector3.zero;
	Color      baseColor = Color.white;


	void Awake()
	{
		text = GetComponent<tk2dTextMesh>();
	}


	public void Setup(long value,MoveType moveType,Color color)
	{
		this.moveType = moveType;

		text.text = value.ToString("+0;-0");
		baseColor = color;
		text.color = color;

		switch(moveType) {
			case MoveType.Jump:
				text.anchor = TextAnchor.MiddleCenter;
				// Starts moving 200 right and 400 up in local units per second.
				velocity = new Vector3(200.0f,400.0f,0.0f);
				// The starting height becomes the floor the jump lands on.
				basePosition = transform.localPosition;
				jumpStep = JumpStep.Jump;
				break;

			case MoveType.MeltFall:
				iTween.ValueTo(gameObject,iTween.Hash(
								"from",0.0f,"to",1.0f,
								"time",1.0f,
								"easetype",iTween.EaseType.easeInQuad,
								"onupdate","OnUpdateMeltFall",
								"oncomplete","OnComplete"));
				text.anchor = TextAnchor.UpperRight;
				basePosition = transform.localPosition;
				velocity = Vector3.zero;
				break;
		}
	}


	void Start()
	{
	}

	enum JumpStep
	{
		Jump,
		Erase,	
	}

	JumpStep jumpStep;

	void Update()
	{
		switch(moveType) {
			case MoveType.Jump:
				switch(jumpStep) {
					case JumpStep.Jump:
						// Gravity of 9.8 × 150 = 1470 per second squared.
						velocity += new Vector3(0.0f, -9.8f, 0.0f) * 150.0f * Time.deltaTime;
						// Landing is noticed on the frame after the label drops below the base; it
						// is then snapped to base height and the burst tween starts.
						if(transform.localPosition.y < basePosition.y) {
							velocity = Vector3.zero;
							transform.localPosition = new Vector3(transform.localPosition.x,
							                                      basePosition.y,
							                                      transform.localPosition.z);
							transform.localRotation = Quaternion.identity;
							// Erase has no case in Update, so the tween alone drives the rest.
							jumpStep = JumpStep.Erase;
							iTween.ValueTo(gameObject,iTween.Hash(
								"from",0.0f,"to",1.0f,
								"time",0.75f,
								"easetype",iTween.EaseType.linear,
								"onupdate","OnUpdateJumpAfterBurst",
								"oncomplete","OnComplete"));
						}
						else {
							transform.localPosition += velocity * Time.deltaTime;
						}
						break;
				}
				break;

			case MoveType.MeltFall:
				break;
		}
	}

	void OnUpdateMeltFall(float value)
	{
		// value squared eases the drop: at value 0.5 it has fallen 10 of 40 units.
		transform.localPosition = Vector3.Lerp(basePosition,basePosition + new Vector3(0.0f,-1.0f,0.0f) * 40.0f,value * value);
		// Height scale grows from 0.8 to 1.5 on the same squared curve.
		transform.localScale = new Vector3(1.0f,
		                                   Mathf.Lerp(1.5f,0.8f,1.0f - value * value),1.0f);
		text.color = Color.Lerp(baseColor,new Color(baseColor.r,baseColor.g,baseColor.b,0.0f),value * value);
	}


	void OnUpdateJumpAfterBurst(float value)
	{
		// The angle sweeps 30° to 180°, so scale is 2·sin: 1 at start, 2 at 90°, 0 at the end.
		float sin = Mathf.Sin((30.0f + (value * 150.0f)) * Mathf.Deg2Rad)* 2.0f;

		transform.localScale = Vector3.one * sin;
		// Fades towards transparent white rather than towards the base color.
		text.color = Color.Lerp(baseColor,new Color(1.0f,1.0f,1.0f,0.0f),value);
	}

	void OnComplete()
	{
		Destroy(gameObject);
	}
}
