/*
 * Plays a staff cut-in over a building in timed phases. Setup places the given building copy at
 * the real building's screen point, spawns a tap effect and hides the character. Update counts
 * down 0.3 seconds while keeping the copy over the building, then SetupAppear shows the character,
 * wave background, slash lines and text and enlarges the copy. When the character's slide-in ends,
 * OnCompleteCharaAppear starts the exit tweens, and OnCompleteCharaRemove sets the End step that
 * IsComplete reports. The iTween callbacks are looked up by name on this object.
 */
using UnityEngine;

public class SpecialistCutIn : MonoBehaviour {
	private enum MoveType {
		Upper,
		WaveDown,
	}

	/// <summary>
	/// A viewport offset shared by the slash-line placement and the wave material's offset
	/// parameters.
	/// </summary>
	private Vector2 slashPosition = new Vector2(4.35f, 2.0f);
	private float bottomSlashDeg = 22.0f;
	private float topSlashDeg = 30.0f;

	[SerializeField]
	private GameObject tapEffect = null;
	[SerializeField]
	private GameObject text = null;
	[SerializeField]
	private GameObject textSpr = null;
	[SerializeField]
	private GameObject root = null;
	[SerializeField]
	private GameObject bg = null;
	[SerializeField]
	private GameObject waveBg = null;
	[SerializeField]
	private GameObject bgLineTop = null;
	[SerializeField]
	private GameObject bgLineBottom = null;
	[SerializeField]
	private GameObject character = null;
	[SerializeField]
	private GameObject shadow = null;

	/// <summary>
	/// Set in Awake; the slide-in and slide-out positions are both offsets from it.
	/// </summary>
	private Vector3 characterBasePosition = Vector3.zero;
	private Vector3 characterRemoveStartPosition = Vector3.zero;
	/// <summary>
	/// Holds the character's position from the previous frame, so the shadow trails the character
	/// by one frame.
	/// </summary>
	private Vector3 characterOldPosition = Vector3.zero;
	private GameObject temporaryBuildingRoot = null;
	private President.Grid.Building temporaryBuilding = null;
	private Vector3 bgBaseScale = Vector3.one;
	private float counter = 0.0f;

	private enum Step {
		TapEffect,
		Appear,
		Remove,
		End,
	}
	/// <summary>
	/// Drives Update and advances from TapEffect to Appear to Remove to End, never going back.
	/// </summary>
	private Step step = Step.TapEffect;

	private President.Models.Defs.StaffDef staffDef = null;

	private President.Grid.Building baseBuilding = null;

	private float jumpPosY = 0.0f;
	private const float jumpVelocity = 250.0f;


	/// <summary>
	/// The base is the editor position plus 50 to the right, and the exit start is 100 beyond that.
	/// With an editor x of 0, the character enters from -750, stops at 150 and leaves toward 550.
	/// </summary>
	void Awake() {
		characterBasePosition = character.transform.localPosition + new Vector3(50, 0, 0);
		characterRemoveStartPosition = characterBasePosition + new Vector3(100, 0, 0);
	}

	public bool IsComplete {
		get {
			return step == Step.End;
		}
	}

	/// <summary>
	/// Must run after Awake, because it places the character relative to characterBasePosition.
	/// </summary>
	public void Setup(President.Models.BuildingModel buildingModel, President.Models.Defs.StaffDef staffDef, President.Grid.Building tempBuilding, Texture2D bustup) {
		baseBuilding = President.SingletonBehaviour<President.Grid.GridFacade>.Instance.Retrieve(buildingModel);
		this.staffDef = staffDef;
		root.transform.localPosition = new Vector3(0, 0, 0);

		character.renderer.material.mainTexture = bustup;
		shadow.renderer.material.mainTexture = bustup;

		// Keeps the wave background's original scale and sets its x-scale to 0 so that SetupAppear
		// can grow it back.
		bgBaseScale = waveBg.transform.localScale;
		waveBg.transform.localScale = new Vector3(0, bgBaseScale.y, bgBaseScale.z);

		// Converts the building's world position to screen space with the grid camera, then back
		// to world space with the GUI camera, so the copy lands over the building on the UI.
		Vector2 screenPos = President.SingletonBehaviour<President.Grid.GridCamera>.Instance.WorldToScreen(baseBuilding.transform.position);
		Vector3 cutInBuildingPoint = GameUI.Instance.GUICamera.ScreenToWorldPoint(screenPos);
		cutInBuildingPoint.z = -1.0f;
		// Scales the copy by the grid camera's zoom; a default ortho size of 10 at a current size
		// of 5 gives a scale of 2.
		float scale = President.SingletonBehaviour<President.Grid.GridCamera>.Instance.DefaultOrthoSize / President.SingletonBehaviour<President.Grid.GridCamera>.Instance.camera.orthographicSize;
		temporaryBuildingRoot = SetupTempBuilding(cutInBuildingPoint, new Vector3(scale, scale, 0), tempBuilding);

		// The tap effect is parented here, reset to identity rotation and unit scale, and
		// destroyed after one second.
		GameObject obj = (GameObject)Instantiate(tapEffect);
		obj.transform.parent = this.transform;
		cutInBuildingPoint.z = -2.0f;
		obj.transform.position = cutInBuildingPoint;
		obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y, -2.0f);
		obj.transform.localRotation = Quaternion.identity;
		obj.transform.localScale = Vector3.one;
		Destroy(obj, 1.0f);

		// The character starts 800 units left of the base position and stays there until the
		// slide-in.
		character.transform.localPosition = new Vector3(characterBasePosition.x - 800, characterBasePosition.y, characterBasePosition.z);
		shadow.transform.localPosition = new Vector3(character.transform.localPosition.x, character.transform.localPosition.y, shadow.transform.localPosition.z);

		character.SetActive(false);
		shadow.SetActive(false);
		textSpr.SetActive(false);

		Singleton<SoundManager>.I.PlaySE("039_sps_common_tap");

		// Setup resets the phase, so each call restarts the 0.3-second countdown.
		counter = 0.3f;
		step = Step.TapEffect;
	}

	private void SetupAppear() {
		temporaryBuildingRoot.SetActive(true);
		character.SetActive(true);
		shadow.SetActive(true);
		textSpr.SetActive(true);

		// A staff with no effect color falls back to (1, 0.5, 0). Because sharedMaterial is used,
		// the color reaches every renderer that shares the material.
		if (staffDef.effectColor != null) {
			waveBg.renderer.sharedMaterial.SetColor("_AddColor", staffDef.effectColor.color);
		} else {
			waveBg.renderer.sharedMaterial.SetColor("_AddColor", new Color(1.0f, 0.5f, 0.0f, 1.0f));
		}

		// When this tween finishes, OnCompleteCharaAppear runs on this object and begins the exit.
		iTween.MoveTo(character.gameObject, iTween.Hash(
				"position", characterRemoveStartPosition,
				"islocal", true,
				"time", 0.3f,
				"easetype", iTween.EaseType.easeOutCubic,
				"oncomplete", "OnCompleteCharaAppear",
				"oncompletetarget", gameObject));

		iTween.ScaleTo(waveBg.gameObject, iTween.Hash(
				"scale", bgBaseScale,
				"islocal", true,
				"time", 0.2f,
				"easetype", iTween.EaseType.easeOutQuad));

		// Both lines start at the viewport origin shifted by half the slash offset, with the y
		// part multiplied by the camera aspect. With an aspect of 1.5, that shift is (-2.175,
		// -1.5) in viewport units.
		Vector3 baseLinePos = GameUI.Instance.GUICamera.ViewportToWorldPoint(new Vector3(0, 0, 0) - new Vector3(slashPosition.x, slashPosition.y * GameUI.Instance.GUICamera.aspect, 0) / 2);
		bgLineBottom.transform.position = baseLinePos;
		bgLineBottom.transform.localPosition = new Vector3(bgLineBottom.transform.localPosition.x, bgLineBottom.transform.localPosition.y, -3);
		bgLineBottom.transform.localRotation = Quaternion.Euler(0, 0, bottomSlashDeg);
		bgLineBottom.transform.localScale = new Vector3(5, 1, 1);

		bgLineTop.transform.position = baseLinePos;
		bgLineTop.transform.localPosition = new Vector3(bgLineTop.transform.localPosition.x, bgLineTop.transform.localPosition.y, -3);
		bgLineTop.transform.localRotation = Quaternion.Euler(0, 0, topSlashDeg);
		bgLineTop.transform.localScale = new Vector3(5, 1, 1);

		// The wave material receives the same angles and offsets as the lines.
		waveBg.renderer.sharedMaterial.SetFloat("_BottomDeg", bottomSlashDeg);
		waveBg.renderer.sharedMaterial.SetFloat("_TopDeg", topSlashDeg);
		waveBg.renderer.sharedMaterial.SetFloat("_OffsetViewPortX", slashPosition.x);
		waveBg.renderer.sharedMaterial.SetFloat("_OffsetViewPortY", slashPosition.y);

		Vector3 textLinePos = GameUI.Instance.GUICamera.ViewportToWorldPoint(new Vector3(0, 0.5f, 0));
		text.transform.position = textLinePos;
		text.transform.localPosition = new Vector3(text.transform.localPosition.x, text.transform.localPosition.y, 0);
		text.transform.localRotation = Quaternion.Euler(0, 0, topSlashDeg);

		// The text is moved 300 units left, then tweened back to where it stood.
		Vector3 textBasePos = textSpr.transform.localPosition;
		textSpr.transform.localPosition = textSpr.transform.localPosition + new Vector3(-300, 0, 0);
		iTween.MoveTo(textSpr, iTween.Hash(
				"position", textBasePos,
				"islocal", true,
				"time", 0.3f,
				"easetype", iTween.EaseType.easeOutQuad));

		SetupAppearTempBuilding();

		characterOldPosition = character.transform.localPosition;

		Singleton<SoundManager>.I.PlaySE("038_sps_common_cutin");

		step = Step.Appear;
	}

	/// <summary>
	/// Reparents the given building under a new root inside this cut-in, resets its color to white,
	/// and moves the whole root onto the GameUI layer so the GUI camera draws it.
	/// </summary>
	private GameObject SetupTempBuilding(Vector3 position, Vector3 scale, President.Grid.Building tempBuild) {
		temporaryBuilding = tempBuild;
		bg.renderer.enabled = true;

		GameObject obj = new GameObject ("buildingRoot");
		obj.transform.parent = transform;
		obj.transform.position = position;
		obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y, -1.0f);
		obj.transform.localRotation = Quaternion.identity;
		obj.transform.localScale = scale;
		
		temporaryBuilding.transform.parent = obj.transform;
		temporaryBuilding.color = Color.white;
		temporaryBuilding.transform.localPosition = Vector3.zero;
		temporaryBuilding.transform.localRotation = Quaternion.identity;
		temporaryBuilding.transform.localScale = new Vector3(1.0f, 1.0f, 0);
		
		ObjectExtends.SetLayer(obj, LayerMask.NameToLayer("GameUI"), true);

		return obj;
	}

	private void SetupAppearTempBuilding() {
		//サイズ計算を行う
		Vector3 size = GameUI.Instance.GUICamera.ViewportToWorldPoint(new Vector3(0, 0, 0)) - GameUI.Instance.GUICamera.ViewportToWorldPoint(new Vector3(0.0f, 1.0f, 0));
		float cameraHeightOnWorld = Mathf.Abs(size.y);

		//位置の計算を行う
		Vector3 baseMessageUIPos = (GameUI.Instance.Anchors.Bottom.transform.position + GameUI.Instance.Anchors.LeftBottom.transform.position) / 2.0f + Vector3.up * 100;
		temporaryBuildingRoot.transform.position = new Vector3(baseMessageUIPos.x, baseMessageUIPos.y, 0.0f);
		temporaryBuildingRoot.transform.localPosition = new Vector3(temporaryBuildingRoot.transform.localPosition.x, cameraHeightOnWorld * -0.1f, -100);
		temporaryBuildingRoot.transform.localScale = new Vector3(1.0f, 1.0f, 0.0f);

		//建物の大きさを計算
		MeshCollider collider = temporaryBuilding.sprite.Collider;
		// The bounds are recomputed before use so that the size matches the current mesh.
		collider.sharedMesh.RecalculateBounds();
		Bounds bounds = collider.sharedMesh.bounds;

		temporaryBuilding.transform.localPosition = new Vector3(-bounds.center.x, -bounds.center.y, 0.0f);
		temporaryBuilding.transform.localRotation = Quaternion.identity;
		temporaryBuilding.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		// Fits the mesh's height to 60% of the view; a view 640 high and a mesh 200 high give a
		// scale of 1.92. The next line recenters the scaled mesh on the root.
		float scale = (cameraHeightOnWorld / bounds.size.y) * 0.6f;
		temporaryBuilding.transform.localScale = new Vector3(scale, scale, 1.0f);
		temporaryBuilding.transform.localPosition = new Vector3(-bounds.center.x * scale, -bounds.center.y * scale, 0.0f);

		//アニメーションの準備
		Vector3 baseScale = temporaryBuildingRoot.transform.localScale;
		// The root is collapsed to zero height, then popped back with easeOutBack over 0.4
		// seconds.
		temporaryBuildingRoot.transform.localScale = new Vector3(baseScale.x, 0, baseScale.z);
		iTween.ScaleTo(temporaryBuildingRoot.gameObject, iTween.Hash(
				"scale", baseScale,
				"time", 0.4f,
				"easetype", iTween.EaseType.easeOutBack));
	}

	private void OnUpdateBGAppear(float value) {

	}

	private void OnCompleteBGAppear() {
		
	}

	private void OnCompleteCharaAppear() {
		// After a 0.2-second pause, a 0-to-1 value tween drives OnUpdateCharaRemove. At the same
		// time, the wave collapses vertically, the building copy squeezes to zero width while
		// stretching to five times its height, and the text slides 400 units right.
		iTween.ValueTo(gameObject, iTween.Hash(
				"from", 0.0f,
				"to", 1.0f,
				"delay", 0.2f,
				"time", 0.2f,
				"easetype", iTween.EaseType.easeInQuad,
				"onupdate", "OnUpdateCharaRemove",
				"oncomplete", "OnCompleteCharaRemove"
			));
		
		iTween.ScaleTo(waveBg.gameObject, iTween.Hash(
				"scale", new Vector3(bgBaseScale.x, 0, bgBaseScale.z),
				"delay", 0.2f,
				"time", 0.2f,
				"easetype", iTween.EaseType.easeInQuad));
		
		iTween.ScaleTo(temporaryBuildingRoot, iTween.Hash(
				"scale", new Vector3(0.0f, temporaryBuildingRoot.transform.localScale.y * 5, bgBaseScale.z),
				"delay", 0.2f,
				"time", 0.2f,
				"easetype", iTween.EaseType.easeInQuad));
		
		iTween.MoveTo(textSpr, iTween.Hash(
				"position", textSpr.transform.localPosition + new Vector3(400, 0, 0),
				"islocal", true,
				"delay", 0.2f,
				"time", 0.3f,
				"easetype", iTween.EaseType.easeInQuad));

		// Remove lasts until the value tween calls OnCompleteCharaRemove.
		step = Step.Remove;
	}

	private void Start () {
	}

	private void Update () {
		switch (step) {
			case Step.TapEffect:
				// The counter was set to 0.3 in Setup.
				counter -= Time.deltaTime;
				if (counter <= 0.0f) {
					SetupAppear();
				} else if (temporaryBuilding != null) {
					Vector2 screenPos = President.SingletonBehaviour<President.Grid.GridCamera>.Instance.WorldToScreen(baseBuilding.transform.position);
					Vector3 cutInBuildingPoint = GameUI.Instance.GUICamera.ScreenToWorldPoint(screenPos);
					cutInBuildingPoint.z = -1.0f;
					temporaryBuilding.transform.position = cutInBuildingPoint;
				}
				break;
			case Step.Appear:
				break;
			case Step.Remove:
				break;
			case Step.End:
				break;
		}

		// The shadow takes the previous frame's character position before that position is
		// updated, which makes it lag one frame.
		shadow.transform.localPosition = new Vector3(characterOldPosition.x, characterOldPosition.y, shadow.transform.localPosition.z);
		characterOldPosition = character.transform.localPosition;
	}

	private void OnUpdateCharaRemove(float value) {
		// As value goes from 0 to 1, the character moves from the exit start to 500 units right of
		// the base. With a base x of 50, the halfway point is 350.
		Vector3 pos = Vector3.Lerp(characterRemoveStartPosition, characterBasePosition + Vector3.right * 500, value);
		character.transform.localPosition = pos + new Vector3(0, jumpPosY, 0);
	}

	/// <summary>
	/// Once this sets End, IsComplete returns true.
	/// </summary>
	private void OnCompleteCharaRemove() {
		step = Step.End;
	}
}
