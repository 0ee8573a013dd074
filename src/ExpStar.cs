/*
 * Animates a star in two phases from Update. First it is launched upward at a random tilt and
 * bounces against a ground height for a random time, spinning with its horizontal speed. Then it
 * is moved into the GUI camera's space next to GoalTransform and flies there along SpeedCurve and
 * MoveCurve while it shrinks. When the flight ends it punches the goal's scale, fades through
 * UpdateColor and is destroyed one second later. __bounceTime times both phases and is reset to
 * zero between them.
 */
using UnityEngine;

public class ExpStar : MonoBehaviour {

	public float Elastic = 0.5f;
	public float Gravity = -9.8f;
	public float InitDirRange = 20f;
	public float InitVelocity = 30f;
	public float BounceTimeMin = 0.1f;
	public float BounceTimeMax = 0.5f;
    private Vector3 FirstPos;
    private Vector3 GoalPos;
    public Vector3 Velocity;
    public Vector3 GoalOffset = Vector3.zero;
    public float GroundY;
    public AnimationCurve MoveCurve;
    public AnimationCurve SpeedCurve;
    public Transform GoalTransform;
    public float GoalScaleUpValue = 0.5f;
    public float GoalScaleUpTime = 0.3f;
    public bool __bounce = true;
    public float __bounceTime;
    public float __bounceTimeLimit = 0.5f;

	// Use this for initialization
	void Start () {
        FirstPos = transform.localPosition;
        // The launch direction is straight up, rotated about Z by a random angle within
        // ±InitDirRange degrees. With the defaults, a 20-degree tilt gives about (-10.3, 28.2, 0)
        // at speed 30.
        Velocity = Vector3.up * InitVelocity;
        Velocity = Quaternion.Euler(0, 0, Random.Range(-InitDirRange, InitDirRange)) * Velocity;
        // Each star draws its own bounce duration between BounceTimeMin and BounceTimeMax, so
        // stars spawned together switch phase at different moments.
        __bounceTimeLimit = Random.Range(BounceTimeMin, BounceTimeMax);
	}
	
	// Update is called once per frame
	void Update () {
        if (__bounce)
        {
            if (__bounceTime < __bounceTimeLimit)
            {
                __bounceTime += Time.deltaTime;

                Vector3 pos = transform.localPosition;
                // Gravity is added only while the star is above GroundY, as a fixed 0.2 step per
                // frame, so a star sitting at GroundY is not pulled below it.
                if (pos.y > GroundY)
                {
                    Velocity.y += Gravity * 0.2f;
                }
                transform.position += Velocity * 0.2f;
                Vector3 ea = transform.localEulerAngles;
                // Spin follows horizontal velocity: moving toward positive x lowers the Z angle,
                // which turns the star clockwise.
                ea.z -= Velocity.x;
                transform.localEulerAngles = ea;
                // On reaching the ground the star is snapped to GroundY. Both velocity components
                // are damped by Elastic and the vertical one is reversed. With Elastic 0.5, (4,
                // -20) becomes (2, 10).
                if (transform.localPosition.y <= GroundY)
                {
                    pos = transform.localPosition;
                    pos.y = GroundY;
                    transform.localPosition = pos;
                    Velocity *= Elastic;
                    Velocity.y *= -1;
                }
            }
            else
            {
                __bounce = false;
                __bounceTime = 0.0f;
                // Going from world to screen through the grid camera and back through the GUI
                // camera keeps the star at the same spot on screen after it is reparented beside
                // GoalTransform.
                Vector3 viewPos = President.SingletonBehaviour<President.Grid.GridCamera>.Instance.WorldToScreen(transform.position);
                Vector3 guiPos = GameUI.Instance.GUICamera.ScreenToWorldPoint(viewPos);
                guiPos.z = -100;
                transform.parent = GoalTransform.transform.parent;
                transform.position = guiPos;
                // The star takes the goal's layer so it is drawn alongside the goal during the
                // flight.
                gameObject.layer = GoalTransform.gameObject.layer;
                // Both flight endpoints are in the new parent's local space, and GoalOffset shifts
                // the landing point.
                FirstPos = transform.localPosition;
                GoalPos = GoalTransform.transform.localPosition + GoalOffset;
            }
        }

        // This is a separate check rather than an else, so the flight starts in the same frame the
        // bounce ends.
        if (!__bounce)
        {
            if (__bounceTime < 1.0f)
            {
                __bounceTime += Time.deltaTime;
                // SpeedCurve maps elapsed time to progress val. The lerp moves by val, and
                // MoveCurve(val) times Screen.height pulls the path downward into an arc. At val
                // 0.5 the star is halfway and its scale is 0.75.
                float val = SpeedCurve.Evaluate(__bounceTime);
                transform.localPosition = Vector3.Lerp(FirstPos, GoalPos, val) + Vector3.down * (MoveCurve.Evaluate(val) * Screen.height);
                transform.localScale = Vector3.one * (1.0f - val * 0.5f);
                var ea = transform.localEulerAngles;
                ea.z -= 5.0f;
                transform.localEulerAngles = ea;
            }
            else
            {
                // A punch starts only when the goal has no iTween component, so stars arriving
                // together do not stack punches.
                if (GoalTransform.gameObject.GetComponent<iTween>() == null)
                {
                    iTween.PunchScale(GoalTransform.gameObject, iTween.Hash("x", GoalScaleUpValue, "y",GoalScaleUpValue,"time",GoalScaleUpTime));
                }
                // Alpha goes from 1 to 0 over one second through UpdateColor, matching the
                // one-second delayed Destroy.
                iTween.ValueTo(gameObject, iTween.Hash("from", 1, "to", 0, "time", 1.0f, "onupdate", "UpdateColor"));
                Destroy(gameObject,1.0f);
                // Update stops here; the fade tween and delayed destroy finish the star.
                enabled = false;
            }
        }

	}

    /// <summary>
    /// Receives each alpha step from the ValueTo tween and writes it to the tk2dSprite colour.
    /// </summary>
    private void UpdateColor(float value)
    {
        tk2dSprite sprite = GetComponent<tk2dSprite>();
        sprite.color = new Color(255, 255, 255,value);
    }
}
