/*
 * Fades the TextMeshes under m_target in step with a sibling AnimatedButtons. When showing starts,
 * every text is set to the selected building's name, or emptied for a releasable building, and
 * faded to full alpha over 0.3 seconds. When hiding starts, the texts fade back to zero.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using President;
using President.Grid;


namespace President.UI
{
	public class AnimatedTextLabel : MonoBehaviour
	{		
		[SerializeField]
		private GameObject m_target;
		
		private List<TextMesh> m_texts;
		
		private void Start()
		{
			m_texts = m_target.GetComponentsInChildren<TextMesh>().ToList();
			var animatedButton = GetComponent<AnimatedButtons>();
			// Requires an AnimatedButtons on the same GameObject.
			animatedButton.OnStartShow += OnStartShow;
			animatedButton.OnStartHide += OnStartHide;
		}
		
		private void OnStartShow()
		{
			// With no selected building neither the text nor the fade changes.
			if(GridInput.Instance.selectedBuilding == null){
				return;
			}
			
			EachText(t =>
			{
				t.SetText(GridInput.Instance.selectedBuilding.buildingModel.def.isReleasable ? string.Empty : GridInput.Instance.selectedBuilding.buildingModel.name);
			});
			
			iTween.ValueTo(
				gameObject,
				iTween.Hash(
					"from", 0,
					"to", 1,
					"onupdate", "UpdateAnimation",
					"time", 0.3f
				)
			);
		}
		
		private void OnStartHide()
		{
			iTween.ValueTo(
				gameObject,
				iTween.Hash(
					"from", 1,
					"to", 0,
					"onupdate", "UpdateAnimation",
					"time", 0.3f
				)
			);
		}
		
		private void EachText(Action<TextMesh> action)
		{
			foreach (var t in m_texts)
			{
				action(t);
			}
		}
		
		/// <summary>
		/// Called by name from iTween, so the method name must match the onupdate key.
		/// </summary>
		private void UpdateAnimation(float f)
		{
			EachText(t =>
			{
				t.color = new Color(t.color.r, t.color.g, t.color.b, f);
			});
		}
	}
}
