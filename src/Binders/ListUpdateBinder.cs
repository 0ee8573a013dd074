/*
 * Updates a Scroller list in place. Refresh keeps the leading items whose bound view models match
 * the new list in order, removes the rest, and starts an enumerator that UpdateImpl advances once
 * per frame. Each step either binds an inactive kept item or adds a new one for the next entry, so
 * item creation is spread over frames.
 */
using System;
using President.Grid;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using President.ViewModels;
namespace President.Binders
{
	/// <summary>
	/// リスト全体を更新せず、必要な要素だけ更新するやつ
	/// </summary>
	public class ListUpdateBinder : Binder
	{
		[SerializeField] private string m_targetPath;
		[SerializeField] private GameObject m_elementPrefab = null;
		[SerializeField] private Vector3 m_offset;
		[SerializeField] private float m_size;
		
	    private Scroller scroll;
		
		
		public override IEnumerable<string> GetTargets()
		{
			yield return m_targetPath;
		}

		protected override void AwakeImpl()
		{
		    scroll = this.GetComponent<Scroller>();
		}

		IEnumerator scrollUpdateEnumerator;

		protected override void UpdateImpl()
		{
			// Stepped once per frame and cleared when it finishes; each Refresh replaces it.
			if (scrollUpdateEnumerator != null)
			{
				if (!scrollUpdateEnumerator.MoveNext())
				{
					scrollUpdateEnumerator = null;
				}
			}
		}
		
		List<ViewModel> viewObjects;
		IEnumerator ScrollUpdate()
		{
		    if (viewObjects != null)
			{
				var placedObjects = new Queue<GameObject>(scroll.GetObjects());
				for (int i = 0; i < viewObjects.Count; i++)
				{
					if (placedObjects.Any())
					{
						GameObject go = placedObjects.Dequeue();
						// An active kept item is left as it is and costs no frame; only an
						// inactive one is rebound, shown and followed by a one-frame pause.
						if (!go.activeInHierarchy)
						{
							go.GetComponent<BindingContext>().SetViewModel(viewObjects[i]);
							go.SetActive(true);
							yield return 0;
						}
					}
					else
					{
						var go = scroll.AddObjectWithoutResetPosition(m_elementPrefab, m_size, m_offset, true);
						go.GetComponent<BindingContext>().SetViewModel(viewObjects[i]);
						yield return 0;
					}
				}
			}
		}

	    public override void Refresh()
		{
		    // Created before viewObjects is set, but its body only runs on the first MoveNext in
		    // UpdateImpl, so it sees the list built below.
		    scrollUpdateEnumerator = ScrollUpdate();
		    object target = GetValue(m_targetPath);
		    if (target is IHasChildren || target is IEnumerable)
		    {
		        if (scroll != null)
		        {
		            if (target is IHasChildren)
		            {
		                viewObjects = (target as IHasChildren).GetChildren().ToList();
		            }
		            else
		            {
		                viewObjects = (target as IEnumerable).Cast<ViewModel>().ToList();
		            }
		        }
		    }
		    
			int removeMinIndex = 0;
			List<GameObject> removeObjects = new List<GameObject>();
			// Compares items with viewObjects position by position until the first mismatch; after
			// that removeMinIndex stays -1 and every later item is removed. Example: items bound
			// to A, B, C with a new list of A, C keep A and remove B and C.
			foreach (var obj in scroll.GetObjects())
			{
				if (removeMinIndex >= 0 && viewObjects.Count > removeMinIndex 
				    && obj.GetComponent<BindingContext>().viewModel.Equals(viewObjects[removeMinIndex]))
				{
					removeMinIndex++;
				}
				else
				{
					removeObjects.Add(obj);
					removeMinIndex = -1;
				}
			}

			foreach (var removeObj in removeObjects)
			{
				scroll.RemoveObject(removeObj, true);
			}
		}
	}
}
