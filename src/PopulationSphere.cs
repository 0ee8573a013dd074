/*
 * Animates a signed number label launched from a grid world position. Setup places it in UI space
 * and tweens it up 30 units over one second. The tween's completion switches it to a ballistic
 * flight towards endPos. Update integrates that flight, scaling the label and turning the icon
 * along the velocity, and when the computed flight time runs out it fires onComplete and destroys
 * itself.
 */
using UnityEngine;

public class PopulationSphere :  MonoBehaviour
{
	enum Step
	{
		Enter,
		Parabola,
	}

	Step             step;
	Vector2          velocity = new Vector2(0.0f,0.0f);
	/// <summary>
	/// Static, so it is shared by every instance; 98 × 12 = 1176 units per second squared.
	/// </summary>
	public static float gravity = 98.0f * 12;
	Transform        endPos;
	float            time;
	float            startTime;
	Vector3          startPosUI = Vector3.zero;
	System.Action    onComplete;

	[SerializeField]
	tk2dBaseSprite   icon;


	public void Setup(long value,Vector3 startPos,Transform endPos,Camera uiCamera,System.Action onComplete)
	{
		this.onComplete = onComplete;
		this.endPos = endPos;

		var textMesh = GetComponent<tk2dTextMesh>();
		// Format "+0;-0" gives "+5" for 5 and "-3" for -3.
		textMesh.text = value.ToString("+0;-0");
		textMesh.color = value < 0.0f ? Color.red : Color.green;

		// Grid world position goes to screen space, then into the UI camera's world space with z
		// flattened to 0.
		var pos = President.Grid.GridCamera.Instance.WorldToScreen(startPos);
		startPosUI = uiCamera.ScreenToWorldPoint(new Vector3(pos.x,pos.y,0.0f));
		startPosUI.z = 0.0f;
		transform.position = startPosUI;

		iTween.MoveTo(gameObject,iTween.Hash(
			"y",transform.position.y + 30.0f,
			"time",1.0f,
			"easetype",iTween.EaseType.easeOutQuad,
			"oncomplete","OnCompleteEnter"));

		step = Step.Enter;
	}


	void OnCompleteEnter()
	{
		SetupParabola();
	}


	void SetupParabola()
	{
		var  p0 = transform.position;
		var start = new Vector2(p0.x,transform.position.y);
		var  p1 = endPos.position;
	    var  end = new Vector2(p1.x,endPos.position.y);

		float     time;
		Vector2 velocity;
		float     speed;

		// Apex clearance passed to GetParabola2D: 0 when descending, 40 when the target is higher
		// than the start.
		var remain = start.y > end.y ? 0 : 40;

		// When no parabola is found, onComplete runs and step stays Enter, so Update never moves
		// the label.
		if( ! UnityUtils.GetParabola2D(start,end,remain,gravity,out time,out velocity,out speed) && onComplete != null) {
			onComplete();
			return;
		}

		this.startTime = this.time = time;
		this.velocity = velocity * speed;
		step = Step.Parabola;
	}


	void Start()
	{
	}


	void Update()
	{
		switch(step) {
			case Step.Enter:
				break;

			case Step.Parabola:
				velocity.y += -gravity * Time.deltaTime;
				transform.position += new Vector3(velocity.x,velocity.y,0.0f) * Time.deltaTime;

				// Scale follows sin of the elapsed fraction times 180°: 0.8 at start and end, 1.2
				// halfway.
				transform.localScale = Vector3.one * 
									Mathf.Lerp(0.8f,1.2f,Mathf.Sin((1.0f - (time / startTime)) * 180.0f * Mathf.Deg2Rad));

				var angle = Mathf.Atan2(velocity.y,velocity.x);
				// Atan2 gives the heading in radians; subtracting 90° points the icon's up axis
				// along the motion.
				icon.transform.rotation = Quaternion.Euler(0.0f,0.0f,angle * Mathf.Rad2Deg - 90);

				time -= Time.deltaTime;
				if(time <= 0.0f) {
					if( onComplete != null) {
						onComplete();
					}
					Destroy(gameObject);
				}
				break;
		}
	}
}
