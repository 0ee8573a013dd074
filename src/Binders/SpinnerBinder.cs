/*
 * Fills a Spinner with one pooled prefab instance per view model in the bound list, binding each
 * instance to its model and numbering SpinnerItems in order. Refresh returns earlier items to the
 * pool before building new ones, and AwakeImpl must run first so the Spinner is found.
 */
using System.Collections.Generic;
using UnityEngine;
using President.ViewModels;

namespace President.Binders
{
	public class SpinnerBinder : Binder 
	{
		[SerializeField]private string m_targetPath;
		[SerializeField]private GameObject m_itemPrefab;
		[SerializeField]private bool m_isUpdate;
		
		private bool m_updated;
		private Spinner m_spinner;
		private List<GameObject> m_items = new List<GameObject>();
		
		public override IEnumerable<string> GetTargets() { yield return m_targetPath; }
		
		protected override void AwakeImpl()
		{
			m_spinner = GetComponent<Spinner>();
		}
		
		public override void Refresh()
		{
			// Unless m_isUpdate is set, only the first Refresh that finds a list builds items, and
			// later calls return early.
			if (!m_isUpdate && m_updated) {
				return;
			}
			
			var models = GetValue(m_targetPath) as List<ViewModel>;
			if (models == null) {
				return;
			}
			
			var index = 0;
			Discard();
			m_items.Clear();
			
			foreach (var model in models) {
				var newItem = PrefabCache.Instance.Acquire(m_itemPrefab.gameObject) as GameObject;
				
				if (newItem == null) {
					continue;
				}
				newItem.SetActive(true);
				
				var bindingContext = newItem.GetComponent<BindingContext>();
				
				if (bindingContext == null) {
					continue;
				}
				
				var spinnerItem = newItem.GetComponent<SpinnerItem>();
				if (spinnerItem != null) {
					// The index counts only instances that reach this point, so skipped ones leave
					// no gaps.
					spinnerItem.index = index++;
				}
				
				bindingContext.SetViewModel(model);
				m_items.Add(newItem);
			}
			
			m_spinner.Reset(m_items);
			
			m_updated = true;
		}
		
		public void Discard()
		{
			foreach (var item in m_items) {
				PrefabCache.Instance.Release(item);
				item.SetActive(false);
				item.transform.parent = App.Main.Instance.transform;
			}
		}
	}
}
