/*
 * Makes a scroll-list tab for a stored item. Setting Data fills the icon, name and count and
 * resets the buttons to the normal layout. The info button toggles between ChangeView and BackView
 * by rewriting its Button.Method name and its sprite; ChangeView records the original positions
 * that BackView tweens back to. Start staggers each tab's intro animation by its sibling index.
 * Scrolling squashes the y scale.
 */
using UnityEngine;
using President.ViewModels;
using President.Models;
using static Scroller;
using President.Models.Defs;

public class ProductStorageTab : ScrollObject
{
	/// <summary>
	/// These are the info button's sprites for the normal state and the detail state.
	/// </summary>
	private const string InfoImageString = "CB_UI_Button_Info01_A_001";
	private const string BackImageString = "CB_UI_Button_Close01_A_001";

	public tk2dSprite Image;
	public UIAnimationParameter Animation;
	public TextMesh TextName;
	public tk2dTextMesh TextCount;
	public System.Action<BuildingProductItemDef> ProductAction;

	public GameObject OKButton;
	public GameObject SellButton;
	public GameObject GiftButton;
	public GameObject InfoButton;
	public GameObject ShipButton;
	private Vector3 SellButtonOrigPosition;
	private Vector3 TextCountOrigPosition;
	private Vector3 ImageOrigPosition;

	public enum Status {
		NORMAL,
		INFO
	}

	public ItemModel Data {
		get{
			return _data;
		}
		set {
			_data = value;
			SetItemIconImage ();
			if( SellButton ) SellButton.SetActive(false);
			if( GiftButton ) GiftButton.SetActive(false);
			if( OKButton ) OKButton.SetActive(true);
			if( ShipButton ) ShipButton.SetActive(true);
			if( InfoButton )
			{
				// The button calls its method by name, so resetting it here makes the next tap
				// open the detail view again.
				InfoButton.GetComponent<Button>().Method = "ChangeView";
				InfoButton.GetComponent<tk2dSprite>().SetSprite(InfoImageString);
			}

			TextName.SetText( value.Item.name );
			TextCount.SetText("x " + value.Count);
		}
	}
	private ItemModel _data;
	public System.Action<ItemModel> OnUse;

	public override void ScrollStart() {
		// The tween runs from π/2 to π/3, so ScrollStartValueTo takes the y scale from sin(π/2)=1
		// down to about 0.866.
		iTween.ValueTo (gameObject, iTween.Hash (
			"from", Mathf.PI / 2,
			"to", Mathf.PI/3,
			"time", 0.5,
			"easeType", iTween.EaseType.easeOutBack,
			"onUpdate", "ScrollStartValueTo"
		));
	}
	public void ScrollStartValueTo(float value) {
		var temp = transform.localScale;
		temp.y = Mathf.Sin (value);
		transform.localScale = temp;
	}

	public override void ScrollFinish() {
		// Running tweens are stopped first so the squash does not fight the 0.7 s return to full
		// height.
		iTween.Stop (gameObject);
		iTween.ScaleTo (gameObject, iTween.Hash (
			"y", 1,
			"time", 0.7
		));
	}

    public override void Scrolling()
    {
    }

	private void Start(){
		int count = 0;
		int index = 0;
		// The index is this tab's place among its siblings; the third child waits 0.12 s before
		// playing.
		foreach( Transform child in transform.parent ) {
			if( child == transform ) {
				index = count;
				break;
			}
			count++;
		}
		UnityUtils.InvokeAfterSeconds( this, 0.06f * index, delegate() {
			Animation.Play(gameObject.transform.GetChild(0).gameObject);
		});
	}

	private void SetItemIconImage() {
		// Assigning name also renames the GameObject; item id 7 formats as "Product007".
		name = string.Format("CB_UI_Icon_Product{0:D3}_A_001",_data.Item.id);
		if( Image != null ) {
			Image.SetSprite(name);
		}
	}

	public void Sell() {
	}

	public void Gift() {
	}

	public void Use() {
		if( null != OnUse ) OnUse(Data);
	}

	private void ChangeView() {
		// The current positions are stored before anything moves, so BackView can tween back to
		// them.
		SellButtonOrigPosition = SellButton.transform.localPosition;
		ImageOrigPosition = Image.transform.localPosition;
		TextCountOrigPosition = TextCount.transform.localPosition;
		// The button is retargeted so the next tap returns to the normal view.
		InfoButton.GetComponent<Button>().Method = "BackView";
		InfoButton.GetComponent<tk2dSprite>().SetSprite(BackImageString);
		OKButton.SetActive(false);
		ShipButton.SetActive(false);
		SellButton.SetActive(true);
		GiftButton.SetActive(true);
		MoveAnimation(SellButton, new Vector3(0,-20,-1) );
		MoveAnimation(Image.gameObject, new Vector3(-30,-10,-1) );
		MoveAnimation(TextCount.gameObject, new Vector3(5,25,-1) );
		ScaleAnimation(Image.gameObject, 0.7f);
		ScaleAnimation(TextCount.gameObject, 0.7f);
	}
	private System.Collections.IEnumerator BackView() {
		InfoButton.GetComponent<Button>().Method = "ChangeView";
		InfoButton.GetComponent<tk2dSprite>().SetSprite(InfoImageString);
		MoveAnimation(SellButton, SellButtonOrigPosition);
		MoveAnimation(Image.gameObject, ImageOrigPosition);
		MoveAnimation(TextCount.gameObject, TextCountOrigPosition);
		ScaleAnimation(Image.gameObject, 1.0f);
		ScaleAnimation(TextCount.gameObject, 1.0f);
		// The button swap waits 0.5 s, which matches the move and scale tweens, so the hidden
		// buttons stay visible while they animate back.
		yield return new WaitForSeconds(0.5f);
		SellButton.SetActive(false);
		GiftButton.SetActive(false);
		OKButton.SetActive(true);
		ShipButton.SetActive(true);
	}

	/// <summary>
	/// Moves run in local space with easeInBack over 0.5 s, so the targets dip back slightly before
	/// moving.
	/// </summary>
	private void MoveAnimation(GameObject target, Vector3 position) {
		iTween.MoveTo( target, iTween.Hash(
			"position", position,
			"time", 0.5f,
			"delay", 0.0f,
			"islocal", true,
			"easetype", iTween.EaseType.easeInBack,
			"oncomplete", "AnimationComplete"
		));
	}

	private void ScaleAnimation(GameObject target, float scale) {
		iTween.ScaleTo(target, iTween.Hash(
			"x", scale, "y", scale,
			"time", 0.5f,
			"easetype", iTween.EaseType.easeInBack
			));
	}

	private void AnimationComplete(GameObject target) {
		Debug.Log("ANIMATIONCOMPLETE");
	}
}
