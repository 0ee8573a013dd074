/*
 * Shows a visitor model passed to SetModel under modelParent and replaces any previous one.
 * DestroyModelRoot destroys that parent and clears the reference. Any model that arrives after
 * that is destroyed instead of shown.
 */
using UnityEngine;
using System;

using President;
using President.Grid;
using President.ViewModels;
using President.Models;
using President.Models.Defs;

public class VisitorSettingPanel : Panel {

	// モデル
	[SerializeField] private Transform modelParent;
	public Visitor m_model = null;

	// 決定されたらモデルのルートを解除する
	public void DestroyModelRoot(){
		Destroy(this.modelParent.gameObject);
		// The null reference is what SetModel checks to detect models that arrive late.
		this.modelParent = null;
	}

	// モデルを外部から受け取り、それを親に設定する
	public void SetModel(Visitor visitor){
		
		// モデル捨てられた
		if(this.modelParent == null) {
			// モデルの削除
			UnityEngine.Object.Destroy(visitor.gameObject);
			// A model that loads after the root is gone is destroyed so it does not stay in the
			// scene.
			return;
		}
		
		// 親にぶら下がってる子を削除する
		foreach(Transform t in modelParent) Destroy(t.gameObject);
		
		// モデルを設置する
		visitor.transform.parent = modelParent;
		visitor.transform.localPosition = Vector3.zero;
		visitor.transform.localRotation = Quaternion.identity;
		visitor.transform.localScale    = Vector3.one;
		// The layer is applied down the whole hierarchy, and the transform is reset so the model
		// sits at the parent's origin.
		visitor.gameObject.SetLayerRecursively(LayerManager.GameUI);
		
		visitor.stateManager.Enter<VisitorIdle>();
	}
	
}
