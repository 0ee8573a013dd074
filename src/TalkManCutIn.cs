/*
 * Shows a speaker with a speech bubble and a message for a fixed time, then removes itself. Setup
 * fills in the text and collapses the parts. Start slides the object in from the right anchor
 * while tinting the background. OnCompleteApper pops the speaker and bubble into view and starts a
 * 3-second idle during which the bubble jitters. The object then shrinks vertically and is
 * destroyed, and OnDestroy calls the completion callback once.
 */
using UnityEngine;

public class TalkManCutIn : MonoBehaviour {
	[SerializeField]
	private TextMesh message = null;
	[SerializeField]
	private GameObject bg = null;
	[SerializeField]
	private GameObject bgPlane = null;
	[SerializeField]
	private tk2dBaseSprite fukidashi = null;
	[SerializeField]
	private tk2dBaseSprite talkMan = null;

	System.Action onComplete;
	private float counter = 0;
	private Vector3 fukidashiBasePos = Vector3.zero;
	private Vector2 bgScroll = new Vector2(0, 0);
	private Color bgEndColor = Color.white;
	
	private enum Step {
		Appear,
		Idle,
		Remove,
	}
	private Step step = Step.Appear;

	/// <summary>
	/// Setup should run before Start, since Start's tint tween reads bgEndColor and the later scale
	/// tweens grow the parts from the scales set here.
	/// </summary>
	public void Setup (string message, Color bgColor, System.Action onComplete) {
		this.message.text = message;
		this.onComplete = onComplete;
		this.bgEndColor = bgColor;
		bg.transform.localScale = new Vector3(100, bg.transform.localScale.y, bg.transform.localScale.z);
		talkMan.transform.localScale = new Vector3(1, 0, 1);
		fukidashi.transform.localScale = new Vector3(0, 0, 1);
		fukidashiBasePos = fukidashi.transform.localPosition;
	}
	
	private void Start () {
		transform.position = GameUI.Instance.Anchors.Right.transform.position;
		iTween.MoveTo(gameObject, iTween.Hash("position", Vector3.zero, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeInQuad, "oncomplete", "OnCompleteApper"));
		iTween.ValueTo(gameObject, iTween.Hash("from", 0.0f, "to", 1.0f, "time", 0.5f, "onupdate", "OnUpdateBGColor"));
	}
	
	private void Update () {
		switch (step) {
			case Step.Appear:
				break;
			case Step.Idle:
				// The counter was set to 3 in OnCompleteApper.
				counter -= Time.deltaTime;
				if (counter <= 0) {
					step = Step.Remove;
					// Changing the step first ensures this tween starts only once and is not
					// restarted on later frames.
					iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(1, 0, 1), "time", 0.5f, "oncomplete", "OnCompleteRemove"));
				}
				
				float rangle = 5;
				// Moves the bubble up to 5 units from its base position in each axis every frame.
				fukidashi.transform.localPosition = fukidashiBasePos + new Vector3(Random.Range(-rangle, rangle), Random.Range(-rangle, rangle), 0);
				break;
			case Step.Remove:
				break;
		}

		bgScroll.x -= Time.deltaTime * 4;
		// Keeps the offset within [0, 1); for example, -0.3 becomes 0.7.
		bgScroll.x -= Mathf.FloorToInt(bgScroll.x);
		bgPlane.renderer.material.mainTextureOffset = bgScroll;
	}

	private void OnUpdateBGColor(float value) {
		// The tint goes from half-transparent white at 0 to the color passed to Setup at 1.
		bgPlane.renderer.material.SetColor("_TintColor", Color.Lerp(new Color(1, 1, 1, 0.5f), bgEndColor, value));
	}

	public void OnCompleteApper() {
		step = Step.Idle;
		iTween.ScaleTo(talkMan.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
		iTween.ScaleTo(fukidashi.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
		counter = 3.0f;
	}

	public void OnCompleteRemove() {
		Destroy(gameObject);
	}

	void OnDestroy() {
		// This runs however the object is destroyed; clearing the field prevents a second call.
		if (onComplete != null) {
			onComplete();
			onComplete = null;
		}
	}
}
