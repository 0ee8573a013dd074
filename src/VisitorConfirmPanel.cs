/*
 * Creates the visitor model for a passport. Once it loads, it replaces whatever was under
 * modelParent, gets a reset local transform, is moved to the GameUI layer and starts in the idle
 * state.
 */
using UnityEngine;

using President;
using President.ViewModels;

public class VisitorConfirmPanel : Panel
{
	[SerializeField] private Transform modelParent;

	public void CreateModel(President.Models.PassportModel passport){
		President.Grid.Visitor.Create(passport, delegate(President.Grid.Visitor v, President.MultiAssetBundleHolder holder, bool e) {
			// 親にぶら下がってる子を削除する
			foreach(Transform t in modelParent) Destroy(t.gameObject);
			
			// モデルを設置する
			v.transform.parent = modelParent;
			// A zeroed local transform puts the model at the parent's origin with no rotation and
			// unit scale.
			v.transform.localPosition = Vector3.zero;
			v.transform.localRotation = Quaternion.identity;
			v.transform.localScale    = Vector3.one;
			// The layer is set on the whole hierarchy so that every child mesh shares it.
			v.gameObject.SetLayerRecursively(President.Grid.LayerManager.GameUI);

			v.stateManager.Enter<President.Grid.VisitorIdle>();
		});
	}

}
