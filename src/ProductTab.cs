/*
 * Makes a scroll-list tab for one producible building product. Init stores the def and binds a
 * PanelItemViewModel to it. On a product tap, OnProduct calls ProductAction with the def when
 * producing is allowed and the action is set. Otherwise, if the main state is Base, it shows an
 * insufficient-coin panel that hides on forward or back. Scrolling squashes the x scale.
 */
using UnityEngine;
using President;
using President.Binders;
using President.Models;
using President.Models.Defs;
using static Scroller;
using President.ViewModels;
using Message;

public class ProductTab : ScrollObject
{
	public UIAnimationParameter Animation;
	public System.Action<BuildingProductItemDef> ProductAction;
	private BuildingProductItemDef def;
	private bool canProduce = true;

	public void Init(BuildingProductItemDef def) {
		this.def = def;
		GetComponent<BindingContext>().SetViewModel(new PanelItemViewModel(def));
	}

	private void OnProduct() {
		if (canProduce && null != ProductAction) {
			ProductAction(def);
		}else {
			var currentMainState = President.App.Main.Instance.GetCurrentState();
			var baseState = currentMainState as President.App.MainStates.Base;
			if(baseState == null) return;

			var vm = new InsufficientViewModel(PayableResult.InsufficientCoin);
			PanelInsufficient panel = null;
			// Both callbacks capture panel by reference; it is assigned just below, and they read
			// it only when they are invoked.
			vm.OnForward += () => { baseState.panels.Hide(panel); };
			vm.OnBack += () => { baseState.panels.Hide(panel); };
			panel = President.Views.PanelManager.Instance.Show<PanelInsufficient>("InsufficientPanel", vm);
			panel.title.SetText( GameString.GetString(Common_msg.CONFIRM_COIN) );
			panel.SetButton(PayableResult.InsufficientCoin);
			// Registering the panel with the Base state's panel set lets the same set hide it
			// later.
			baseState.panels.Manage(panel);
	    }
	}

	private string GetTimeString(int seconds) {
		System.TimeSpan t = new System.TimeSpan(0, 0, seconds);
		// Only minutes and seconds are used, with no zero padding: 125 seconds gives "2 : 5", and
		// whole hours are dropped.
		return t.Minutes.ToString() + " : " + t.Seconds.ToString();
	}

	public override void ScrollStart() {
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
		// This is the same sine squash as the storage tab, but on x.
		temp.x = Mathf.Sin (value);
		transform.localScale = temp;
	}

	public override void ScrollFinish() {
		iTween.Stop (gameObject);
		iTween.ScaleTo (gameObject, iTween.Hash (
			"x", 1,
			"time", 0.7
		));
	}

    public override void Scrolling()
    {
    }

	private void Start(){

	}
}
