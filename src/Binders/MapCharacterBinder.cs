/*
 * Shows a character model named by the string at m_targetPath, loaded as a prefab from the
 * MapCharacter bundle, and plays the animation state named at m_targetAnimationPath. Each Refresh
 * also copies the Vector3 values at m_position and m_scale onto this object's local transform.
 * Loads finish asynchronously, and each request takes a new m_loadId value so that only the latest
 * one can place a model.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using President.Models;
using President.Models.Defs;
using President.UI;

namespace President.Binders
{
	public class MapCharacterBinder : Binder
	{
		#region Constructors

		#endregion
		
		#region Fields
		[SerializeField] protected string m_targetPath;
		[SerializeField] protected string m_targetAnimationPath;
		[SerializeField] protected string m_position;
		[SerializeField] protected string m_scale;
		
		protected string m_prevMob;
		protected string m_prevAnimation;
		protected GameObject m_mob = null;
		private int m_loadId = 0;
		#endregion
		
		#region Methods
		public override IEnumerable<string> GetTargets()
		{
			yield return m_targetPath;
			yield return m_targetAnimationPath;
		}
		
		public override void Refresh()
		{
			string target = GetValue<string>(m_targetPath);
			if (!string.IsNullOrEmpty(target))
			{
				// m_prevMob changes as soon as a request starts, so refreshing with the same name
				// during the load starts no second load; a null or empty name keeps the current
				// model.
				if (target != m_prevMob)
				{
					LoadMob(target);
					m_prevMob = target;
				}
			}
			
			string animation = GetValue<string>(m_targetAnimationPath);
			if (!string.IsNullOrEmpty(animation))
			{
				if (animation != m_prevAnimation)
				{
					if (m_mob != null)
					{
						m_mob.GetComponent<Animator>().CrossFade(animation, 0.1f);
					}
					// Stored even when no model exists yet, so a model that loads later starts in
					// this state through Play.
					m_prevAnimation = animation;
				}
			}
			
			Vector3 position = GetValue<Vector3>(m_position);
			transform.localPosition = position;

			Vector3 scale = GetValue<Vector3>(m_scale);
			transform.localScale = scale;
		}

		public void LoadMob(string fileName)
		{
			AssetLocation location = AssetLocation.PrefabBundle("MapCharacter", fileName);
			AssetRequester requester = new AssetRequester();
			int loadId = ++m_loadId;
			requester.OnUpdateHolder += (holder) => 
			{
				// Only the most recent request may replace the model.
				if (loadId != m_loadId)
					return;
				if (holder.asset == null)
					return;

				// The old model is destroyed only once a newer asset has arrived, so it stays in
				// place while the load runs.
				if (m_mob != null)
					GameObject.Destroy(m_mob);

				if (!gameObject)
					return;
				
				m_mob = (GameObject)GameObject.Instantiate (holder.asset);
				m_mob.transform.parent = transform;
				m_mob.transform.localPosition = Vector3.zero;
				m_mob.transform.localScale = Vector3.one;
				m_mob.transform.localRotation = Quaternion.identity;
				m_mob.SetLayerRecursively (Grid.LayerManager.GameUI);

				m_mob.GetComponent<Animator>().Play(m_prevAnimation);
			};
			requester.asset = location;
		}

		#endregion
	}
}
