/*
 * Binds the view-model list at m_targetPath to a Scroller on the same object. Existing items are
 * reused in order, new items are added for extra entries, and leftover items are removed.
 * RefreshImpl reads the list and passes it through the overridable PreProcess. It stamps the call
 * with a new m_updateContext value and hands the list to ProcessObjects, or to
 * ProcessObjectsWithDsc when m_useDynamicScrollContent is set, which wraps each entry in a
 * DynamicScrollContent that holds a PrefabCache element. Processing can wait while the parent
 * Panel is showing, and a waited call whose context is no longer current is dropped.
 * ScrollerExtensions keep the scroll position fixed while items are added.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using President.ViewModels;
using UnityEngine;
using President.Models.Defs;
using President.Views;

namespace President.Binders
{
	public class ListBinder : Binder
	{
				
		[SerializeField] private string	m_targetPath;
				
		[SerializeField] private GameObject m_elementPrefab = null;
		[SerializeField] private Vector3 m_offset = Vector3.zero;
		[SerializeField] private float m_size;
		
		[SerializeField] private bool m_reposition = false;
		
		/// <summary>
		/// Every RefreshImpl increments this value, and a processing call that carries an older
		/// value is skipped, so only the latest refresh changes the list.
		/// </summary>
		private int m_updateContext = 0;

		[SerializeField, HeaderAttribute("PrefabCacheを使う")] private bool m_useDynamicScrollContent;
		[SerializeField, HeaderAttribute("PrefabCacheをAcquireするためのバウンディングボックス")] private Rect m_dscRect;
		[SerializeField, HeaderAttribute("アニメーション中はPrefabを生成しない")] private bool m_postpone;
		[SerializeField, HeaderAttribute("Refreshのタイミングを1フレームずらす")] private bool m_refreshAfterFrame;	// Scroller初期化のタイミング対策

		/// <summary>
		/// Set only in AwakeImpl when dynamic scroll content is used; otherwise null, and the
		/// postpone checks treat it as absent.
		/// </summary>
		private Panel m_panel;

		protected override void AwakeImpl()
		{
			if (m_useDynamicScrollContent)
			{
				// A Panel is required among the parents in this mode; the Scroller on this object
				// is frozen when the panel starts discarding and discarded together with it.
				var panel = this.GetComponentInParent<Panel>();
				panel.PanelDiscarding += OnDiscardingPanel;
				panel.PanelDiscard += OnDiscardPanel;
				m_panel = panel;
			}
		}

		private void OnDiscardingPanel()
		{
			var scroller = this.GetComponent<Scroller>();
			scroller.Freeze();
		}

		private void OnDiscardPanel()
		{
			var scroller = this.GetComponent<Scroller>();
			scroller.Discard();
		}

		public override IEnumerable<string> GetTargets()
		{
			yield return m_targetPath;
		}

		/// <summary>
		/// Waits one frame at a time while the panel is in Showing or Intro, then processes; the
		/// loop also ends if the panel has been destroyed.
		/// </summary>
		private IEnumerator PostponeProcessObjectsWithDsc(List<ViewModel> objects, int context)
		{
			while (m_panel && (m_panel.Status == Panel.PanelStatus.Showing || m_panel.Status == Panel.PanelStatus.Intro))
			{
				yield return 0;
			}

			ProcessObjectsWithDsc(objects, context);
		}

		private void ProcessObjectsWithDsc(List<ViewModel> objects, int context)
		{
			// The postpone check comes before the context check, so a stale call still waits and
			// is then dropped. Example: refreshes during the intro with contexts 1 and 2 both
			// start coroutines; afterwards call 1 exits at the context check and only call 2
			// changes the list.
			if (m_postpone && m_panel)
			{
				if (m_panel.Status == Panel.PanelStatus.Showing || m_panel.Status == Panel.PanelStatus.Intro)
				{
					this.StartCoroutine(PostponeProcessObjectsWithDsc(objects, context));
					return;
				}
			}

			if (context != m_updateContext)
			{
				// skip old update
				return;
			}

			bool added = false;
			bool removed = false;
			var scroll = this.GetComponent<Scroller>();
			// Existing items are consumed front to back, one per view model. Example: 5 placed
			// items and 3 view models reuse the first 3 and remove 2, while 2 placed items and 4
			// view models reuse 2 and add 2.
			var placedObjects = new Queue<GameObject>(scroll.GetObjects());
			foreach (ViewModel vm in objects)
			{
				if (placedObjects.Any())	// 既に配置済みのObjがあれば再利用
				{
					// no changes if already bound with dynamic scroll content
					var go = placedObjects.Dequeue();
					var dsc = go.GetComponent<DynamicScrollContent>();
					// A reused item only gets its DynamicScrollContent context replaced; the last
					// callback passed to Acquire is the one that rebinds an active child element
					// to that context.
					dsc.context = vm;
				}
				else		// 不足分は０からダミーObjを生成し接続。座標はこの段階では適当な値を設定。
				{
					// 再利用可能なPrefabCacheから取得

					var dscObj = DynamicScrollContent.Acquire(
						LayerMask.NameToLayer("GameUI"),
						"DSC",
						m_dscRect,
						vm,
						tabGo =>
						{
						},
						tabGo =>
						{
							// Pool からオブジェクト取得
							var go = (GameObject)PrefabCache.Instance.Acquire(m_elementPrefab, default(Vector3), default(Quaternion), false);
							// Takes an element from PrefabCache, activates it, parents it under
							// the content object with an identity local transform and binds it to
							// the content's current context.
							go.SetActiveWeak(true);
							
							// リソース設定 
							go.transform.parent = tabGo.transform;
							go.transform.localPosition = Vector3.zero;
							go.transform.localScale = Vector3.one;
							go.transform.localRotation = Quaternion.identity;
							
							go.GetComponent<BindingContext>().SetViewModel(tabGo.GetDynamicScrollContext() as ViewModel);
						},
						tabGo =>
						{
							// Release child game object
							var go = tabGo.transform.GetChild(0).gameObject;

							// リソースをプールから解除
							PrefabCache.Instance.Release(go);

							// The element is assumed to be child 0; it is returned to the cache,
							// parked under invalidObjectRoot and deactivated.
							go.transform.parent = PrefabCache.Instance.invalidObjectRoot;

							go.SetActiveWeak(false);
						},
						tabGo =>
						{
							// Content without a child element is skipped, and an inactive child is
							// left unbound.
							if (tabGo.transform.childCount > 0)
							{
								var go = tabGo.transform.GetChild(0).gameObject;
								if (go.activeInHierarchy)
								{
									go.GetComponent<BindingContext>().SetViewModel(tabGo.GetDynamicScrollContext() as ViewModel);
								}
							}
						}
					);
					
					// Passes false so the scroller is not reset for each item; PostProcess resets
					// once after the loop.
					scroll.AddClonedObjectWithoutResetPosition(dscObj.gameObject, m_size, m_offset, false);
					
					added = true;
				}
			}

			// 余っているオブジェクトを削除
			while (placedObjects.Any())
			{
				removed = true;
				// Items left over after every view model has one are removed, also without a
				// per-item reset.
				scroll.RemoveObject(placedObjects.Dequeue(), false);
			}

			PostProcess(scroll, added, removed);
		}

		private IEnumerator PostponeProcessObjects(List<ViewModel> objects, int context)
		{
			while (m_panel && (m_panel.Status == Panel.PanelStatus.Showing || m_panel.Status == Panel.PanelStatus.Intro))
			{
				yield return 0;
			}

			ProcessObjects(objects, context);
		}

		private void ProcessObjects(List<ViewModel> objects, int context)
		{
			if (m_postpone && m_panel)
			{
				if (m_panel.Status == Panel.PanelStatus.Showing || m_panel.Status == Panel.PanelStatus.Intro)
				{
					this.StartCoroutine(PostponeProcessObjects(objects, context));
					return;
				}
			}

			if (context != m_updateContext)
			{
				// skip old update
				return;
			}

			bool added = false;
			bool removed = false;
			var scroll = this.GetComponent<Scroller>();
			var placedObjects = new Queue<GameObject>(scroll.GetObjects());
			foreach (ViewModel vm in objects)
			{
				if (placedObjects.Any())
				{
					// no changes if already bound
					var go = placedObjects.Dequeue();
					if (m_useDynamicScrollContent)
					{
						go.transform.GetChild(0).GetComponent<BindingContext>().SetViewModel(vm);		// 1つ下の階層に入る。
					}
					else
					{
						go.GetComponent<BindingContext>().SetViewModel(vm);
					}
				}
				else
				{
					// add
					added = true;
					var go = scroll.AddObjectWithoutResetPosition(m_elementPrefab, m_size, m_offset, false);
					go.GetComponent<BindingContext>().SetViewModel(vm);
				}
			}
			// remove rests
			while (placedObjects.Any())
			{
				removed = true;
				scroll.RemoveObject(placedObjects.Dequeue(), false);
			}

			PostProcess(scroll, added, removed);
		}

		/// <summary>
		/// After additions, Reset rebuilds the scroller and the saved ScrollPosition is put back so
		/// the view does not jump; after removals, Reposition is called. Both can happen in one
		/// call.
		/// </summary>
		private void PostProcess(Scroller list, bool added, bool removed)
		{
			if (added)
			{
				var pos = list.ScrollPosition;
				list.Reset();
				list.ScrollPosition = pos;
			}
			if (removed)
			{
				list.Reposition();
			}
		}
				
		public override void Refresh()
		{
			// The refresh is deferred one frame only while this component is active and enabled;
			// otherwise it runs at once.
			if (m_refreshAfterFrame && this.isActiveAndEnabled)
			{
				this.InvokeAfterFrame(RefreshImpl);
			}
			else
			{
				RefreshImpl();
			}
		}
		public void RefreshImpl()
		{
			var target = GetValue(m_targetPath);
			var scroller = this.GetComponent<Scroller>();
			// If the target is neither IHasChildren nor IEnumerable, or there is no Scroller, the
			// list is left unchanged. IHasChildren wins when both apply, and every element of a
			// plain IEnumerable must be a ViewModel, or Cast throws while the list is built.
			if (target is IHasChildren || target is IEnumerable)
			{
				if (scroller != null)
				{
					List<ViewModel> viewObjects;
					if (target is IHasChildren)
					{
						viewObjects = PreProcess((target as IHasChildren).GetChildren()).ToList();
					}
					else
					{
						viewObjects = PreProcess((target as IEnumerable).Cast<ViewModel>()).ToList();
					}
					
					if (m_useDynamicScrollContent)
					{
						ProcessObjectsWithDsc(viewObjects, ++m_updateContext);
					}
					else
					{
						ProcessObjects(viewObjects, ++m_updateContext);
					}

					// Runs right after the processing call, even when that call was deferred into
					// a coroutine.
					if (m_reposition && scroller != null)
					{
						scroller.Reposition();
					}
				}
			}
		}

		/// <summary>
		/// Hook for subclasses to filter or reorder entries before binding; the base returns them
		/// unchanged.
		/// </summary>
		protected virtual IEnumerable<ViewModel> PreProcess(IEnumerable<ViewModel> objects)
		{
			return objects;
		}
	}

	static class ScrollerExtensions
	{
		/// <summary>
		/// Saves ScrollPosition before the add and restores it afterwards, so adding an item does
		/// not move the visible position.
		/// </summary>
		public static GameObject AddObjectWithoutResetPosition(this Scroller scroller, GameObject obj, float size, Vector3 offset, bool reset = true)
		{
			var pos = scroller.ScrollPosition;
			var newObj = scroller.AddObject(obj, size, offset, reset);
			scroller.ScrollPosition = pos;
			return newObj;
		}

		/// <summary>
		/// Same position save and restore as above, but for AddClonedObject.
		/// </summary>
		public static GameObject AddClonedObjectWithoutResetPosition(this Scroller scroller, GameObject obj, float size, Vector3 offset, bool reset = true)
		{
			var pos = scroller.ScrollPosition;
			var newObj = scroller.AddClonedObject(obj, size, offset, reset);
			scroller.ScrollPosition = pos;
			return newObj;
		}
	}
}
