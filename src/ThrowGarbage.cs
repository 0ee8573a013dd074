/*
 * Flies an object along a parabola to a point 20 units above the given end position, under gravity
 * of -980 units per second squared, and shrinks it near arrival. TrashBox reads TimeRate to aim at
 * it and supplies the onComplete that removes it.
 */
using UnityEngine;

public class ThrowGarbage :  MonoBehaviour
{
	float     timer;
	float     time;

	Vector2   velocity;
	Vector2   gravity;
	Vector2   endPosition;
	float     baseScale;

	System.Action   onComplete;


	public void Setup(Vector3 endPosition,System.Action onComplete)
	{
		this.endPosition = endPosition + Vector3.up * 20.0f;
		this.onComplete = onComplete;

		Vector2  dir = new Vector2(1.0f,0.0f);
		float    speed = 0.0f;
		gravity.y = -98.0f * 10.0f;
		// Apex clearance is 100, or, when starting above the target, the drop to the raised end
		// point plus 100: start y 300 and end y 100 give 300 - 120 + 100 = 280.
		float remain = 100.0f;
		if(transform.position.y > endPosition.y) {
			remain = transform.position.y - this.endPosition.y + 100.0f;
		}

		// When no parabola is found, velocity stays zero and only gravity moves the object.
		if(UnityUtils.GetParabola2D(new Vector2(transform.position.x,transform.position.y),
	      												new Vector2(this.endPosition.x,this.endPosition.y),
	      												remain,
														Mathf.Abs(gravity.y),
	      												out time,
	      												out dir,
	      												out speed)) {
			velocity = dir * speed;
		}

		this.baseScale = transform.localScale.y;
	}

	void Start()
	{
	}


	public float TimeRate {
		get { 
			if(time <= 0.0f) {
				return 1.0f;
			}
			// Fraction of the flight elapsed; a zero flight time reports 1.
			return timer / time;
		}
	}


	void Update()
	{
		velocity += gravity * Time.deltaTime;
		transform.position += new Vector3(velocity.x,velocity.y,0.0f) * Time.deltaTime;

		timer += Time.deltaTime;
		// Once time is reached, onComplete is called on every Update until something destroys the
		// object.
		if(timer >= time) {
			if( onComplete != null) {
				onComplete();
			}
		}
		else {
			float p = timer / time;
			// sin(270° + p·90°) + 1 climbs from 0 to 1; its 16th power stays near 0 until late, so
			// the object keeps full baseScale for most of the flight (p 0.5 gives 0.293^16 ≈ 0)
			// and shrinks only at the end.
			float scale = Mathf.Sin((270.0f + p * 90.0f) * Mathf.Deg2Rad) + 1.0f;
	        p = 1.0f - Mathf.Pow(scale, 16.0f);
			transform.localScale = Vector3.one * baseScale * Mathf.Clamp01(p);
		}
	}
}
