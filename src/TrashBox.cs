/*
 * Slides a trash box on screen while garbage is in flight or a catch animation runs, and slides it
 * back off otherwise. RequestThrowGarbage tracks each ThrowGarbage and, on arrival, emits
 * particles, removes and destroys it, plays a sound and wobbles the box; isAction stays true from
 * arrival until the wobble ends. Update watches IsDisp for changes, stops all six named tweens and
 * starts the matching appear or remove set. It then leans the box towards the oldest garbage once
 * that garbage is past half its flight.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrashBox :  MonoBehaviour {
	[SerializeField]
	tk2dSprite sprite;
	[SerializeField]
	tk2dSprite lid;
	[SerializeField]
	ParticleSystem effect;

	tk2dCameraAnchor anchor;

	List<ThrowGarbage> garbages = new List<ThrowGarbage>();

	private Vector3 basePositon = Vector3.zero;
	private float anchorX;
	/// <summary>
	/// Overwritten in Awake by the anchor's starting x offset, which counts as the hidden position;
	/// the shown position is 100 pixels less.
	/// </summary>
	private float invisibleAnchorX = 300.0f;

	// true中はcatch
	private bool isAction;
	private bool isDispOn;

	private bool IsDisp {
		get { return garbages.Count > 0 || isAction;}
	}

	private Vector3 lidBasePositon = Vector3.zero;

	void Awake() {
		// Captured once, so every garbage aims at this world position even if the box moves later.
		basePositon = transform.position;

		anchor = GetComponent<tk2dCameraAnchor>();
		invisibleAnchorX = anchor.AnchorOffsetPixels.x;
		anchorX = invisibleAnchorX - 100f;
		anchor.AnchorOffsetPixels = new Vector2(invisibleAnchorX, anchor.AnchorOffsetPixels.y);

		// The lid starts hidden at zero scale.
		lid.transform.localScale = Vector3.zero;
		lidBasePositon = lid.transform.localPosition;
	}

	public void RequestThrowGarbage(ThrowGarbage obj){
		garbages.Add(obj);
		obj.Setup(basePositon,() => {
			// Arrival callback, invoked by ThrowGarbage when its flight time is up.
			effect.Emit(30);

			garbages.Remove(obj);
			Destroy(obj.gameObject);

			// 爆発アニメーションON
			isAction = true;
			Singleton<SoundManager>.Instance.PlaySE("025_e_depot_item");
			// 適度に揺らす
			iTween.ValueTo(gameObject,iTween.Hash(
									"from", 0.0f,
									"to", 1.0f,
									"time", 0.5f,
									"easetype", iTween.EaseType.easeInOutBack,
									"onupdate", "OnUpdateCatch",
									"oncomplete", "OnCompleteCatch"
									));
		});
	}

	// 収集中時に適度に揺らす
	void OnUpdateCatch(float value)
	{
		// At value 0 the box is 1.2 wide by 0.8 tall; at 1 it is back to 1 by 1.
		transform.localScale = new Vector3(1.0f + (1.0f - value) * 0.2f, 1.0f - (1.0f - value) * 0.2f, 1.0f);
	}

	void OnCompleteCatch()
	{
		// 爆発アニメーションOFF
		isAction = false;
	}

	void Start() {
	}

	void Update() {
		if(IsDisp){
			// isDispOn latches the last state so tweens start only on a change.
			if(isDispOn == false){
				isDispOn = true;
				// 逆に片付けてたらキャンセル
				iTween.StopByName(gameObject,"AppearMove");
				iTween.StopByName(lid.gameObject,"AppearScale");
				iTween.StopByName(lid.gameObject,"AppearLidMove");
				iTween.StopByName(gameObject,"RemoveMove");
				iTween.StopByName(lid.gameObject,"RemoveScale");
				iTween.StopByName(lid.gameObject,"RemoveLidMove");
				// Starting from the current offset lets an interrupted slide carry on from where
				// it stopped.
				iTween.ValueTo(gameObject,iTween.Hash(
										"name", "AppearMove",
										"from", anchor.AnchorOffsetPixels.x,
										"to", anchorX,
										"time", 0.5f,
										"easetype", iTween.EaseType.easeOutQuad,
										"onupdate", "OnUpdateMove"
										));
				// On appear the lid shrinks to zero while rising 50 units.
				iTween.ScaleTo(lid.gameObject,iTween.Hash(
										"name", "AppearScale",
										"scale", Vector3.zero,
										"time", 0.5f,
										"easetype", iTween.EaseType.easeInQuad
										));
				iTween.MoveTo(lid.gameObject,iTween.Hash(
										"name", "AppearLidMove",
										"position", lidBasePositon + Vector3.up * 50.0f,
										"islocal", true,
										"time", 0.3f,
										"easetype", iTween.EaseType.easeOutQuad
										));
			}
		}
		else{
			if(isDispOn){
				isDispOn = false;
                // 逆に片付けてたらキャンセル
				iTween.StopByName(gameObject,"AppearMove");
				iTween.StopByName(lid.gameObject,"AppearScale");
				iTween.StopByName(lid.gameObject,"AppearLidMove");
				iTween.StopByName(gameObject,"RemoveMove");
				iTween.StopByName(lid.gameObject,"RemoveScale");
				iTween.StopByName(lid.gameObject,"RemoveLidMove");
				iTween.ValueTo(gameObject,iTween.Hash(
										"name", "RemoveMove",
										"from", anchor.AnchorOffsetPixels.x,
										"to", invisibleAnchorX,
										"time", 0.5f,
										"easetype", iTween.EaseType.easeInQuad,
										"onupdate", "OnUpdateMove"
										));
				// On remove the lid scales back to full and drops from 50 units above into its
				// base position.
				iTween.ScaleTo(lid.gameObject,iTween.Hash(
										"name", "RemoveScale",
										"scale", Vector3.one,
										"time", 0.25f
										));
				// lidを用意した状態で戻す
				lid.transform.localPosition = lidBasePositon + Vector3.up * 50.0f;
				iTween.MoveTo(lid.gameObject,iTween.Hash(
										"name", "RemoveLidMove",
										"position", lidBasePositon,
										"islocal", true,
										"time", 0.3f,
										"easetype", iTween.EaseType.easeInBack
										));
			}
		}

		// あったら向きを投げられてる方向にセット
		float rot = 0.0f;
		if(garbages.Count > 0) {
		// Aims only at the first garbage in the list, and only in the second half of its flight.
		if(garbages[0].TimeRate > 0.5f) {
			var  target = garbages[0].transform.position;
			var dir = target - transform.position;
			if(dir.sqrMagnitude > 0.0f) {
				// Atan2(-x, y) measures from the up axis, positive towards the left; a target
				// straight to the left gives 90°, clamped to 45.
				rot = Mathf.Clamp(Mathf.Atan2(-dir.x,dir.y) * Mathf.Rad2Deg,-45,45);
			}
		}
		}

		{
			// Each frame closes 20% of the remaining angle, easing the lean in and back to 0 when
			// no target applies.
			transform.localRotation = Quaternion.Lerp(transform.localRotation,Quaternion.Euler(0,0,rot),0.2f);
		}
	}

	void OnUpdateMove(float value) {
		// onupdate target for both slide tweens.
		anchor.AnchorOffsetPixels = new Vector2(value, anchor.AnchorOffsetPixels.y);
	}
}
