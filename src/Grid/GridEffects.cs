/*
 * Pools grid effect objects per Type, with two queues each: first holds idle, deactivated effects,
 * and second holds effects released with RequestDiscard that stay active until CommitDiscard runs
 * in LateUpdate. Acquire takes from the pending queue first, then from the idle one, and only
 * loads and instantiates a prefab when both are empty. As a result, an effect released and reused
 * in the same frame is never switched off.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace President.Grid
{
    public class GridEffects : MonoBehaviour
    {
        [SerializeField]
        GameObject root;
        public GameObject Root
        {
            get { return root; }
        }

        [SerializeField]
        Material areaEffectGoodMaterial;
        public Material AreaEffectGoodMaterial
        {
            get { return areaEffectGoodMaterial; }
        }

        [SerializeField]
        Material areaEffectBadMaterial;
        public Material AreaEffectBadMaterial
        {
            get { return areaEffectBadMaterial; }
        }

        [SerializeField]
        GameObject fieldRegionLine;
        public GameObject FieldRegionLine
        {
            get { return fieldRegionLine; }
        }

        /// <summary>
        /// Member names are concatenated into the Resources path, e.g. AREA_EDGE loads
        /// GridEffects/AREA_EDGE, so renaming a member changes which prefab loads.
        /// </summary>
        public enum Type
        {
            AREA_EDGE,
            COVER_L1,
            COVER_L2,
            COVER_L3,
            COVER_L4,
            COVER_R1,
            COVER_R2,
            COVER_R3,
            COVER_R4,
            POLICE_LINE_SMALL_EDGE_L1,
            POLICE_LINE_SMALL_EDGE_L2,
            POLICE_LINE_SMALL_EDGE_R1,
            POLICE_LINE_SMALL_EDGE_R2,
            POLICE_LINE_MEDIUM_EDGE_L1,
            POLICE_LINE_MEDIUM_EDGE_L2,
            POLICE_LINE_MEDIUM_EDGE_R1,
            POLICE_LINE_MEDIUM_EDGE_R2,
            POLICE_LINE_LARGE_EDGE_L1,
            POLICE_LINE_LARGE_EDGE_L2,
            POLICE_LINE_LARGE_EDGE_R1,
            POLICE_LINE_LARGE_EDGE_R2,
            GROUND_EFFECT,
            LINE_EFFECT,
            DOTTED_LINE_EFFECT,
            ELECTRICITY_LINE_EFFECT,
            WATER_LINE_EFFECT,
            GROUND_EFFECT_FOR_EXTEND,
            AREA_EDGE2,
        }

        Dictionary<Type, STuple<Queue<GridEffect>, Queue<GridEffect>>> m_effects = new Dictionary<Type, STuple<Queue<GridEffect>, Queue<GridEffect>>>();
		
		public T Acquire<T>(Type type) where T : GridEffect
		{
			CheckAndCreateQueue(type);

			var queues = m_effects[type];
			if (queues.second.Count > 0)
			{
				var m_queue = queues.second.Dequeue();	
				// Destroyed objects compare false under Unity's null check and are dropped,
				// falling through to the next source.
				if(m_queue) return m_queue as T;
			}

			if (queues.first.Count > 0)
			{
				var m_queue = queues.first.Dequeue();
				if (m_queue)
				{
					// Idle effects were deactivated by Discard, so they must be switched back on.
					m_queue.gameObject.SetActive(true);
					return m_queue as T;
				}
			}
			
			var prefab = GetEffectPrefab(type);
			var obj = UnityUtils.Instantiate(prefab);
			// The type is stored on the instance so Discard and RequestDiscard know which queue it
			// returns to.
			obj.type = type;
			obj.transform.parent = root.transform;
			return obj as T;
		}

        GridEffect GetEffectPrefab( Type type )
        {
			return Resources.Load("GridEffects/" + type, typeof(GridEffect)) as GridEffect;
        }

        public void Discard(GridEffect effect)
        {
            // Also true for an object that Unity has already destroyed.
            if (effect == null) return;

            var type = effect.type;

            CheckAndCreateQueue(type);
            var queue = m_effects[type].first;

            effect.gameObject.SetActive(false);
            queue.Enqueue(effect);
        }

        public void RequestDiscard(GridEffect effect)
        {
            var type = effect.type;

            CheckAndCreateQueue(type);
            var queue = m_effects[type].second;
            queue.Enqueue(effect);
        }

        void LateUpdate()
        {
            CommitDiscard();
        }

        public void CommitDiscard()
        {
            // Moves each pending effect into its idle queue and deactivates it; Discard uses the
            // same type key that RequestDiscard already created, so the dictionary is not changed
            // during the loop.
            foreach (STuple<Queue<GridEffect>, Queue<GridEffect>> queues in m_effects.Values)
            { 
                while (queues.second.Count > 0) { 
                    GridEffect m_queue = queues.second.Dequeue();
                    Discard(m_queue);
                }
            }
        }

        void CheckAndCreateQueue(Type type)
        {
            // Creates both queues the first time a type is used.
            if (!m_effects.ContainsKey(type))
            {
                m_effects[type] = STuple.Create(new Queue<GridEffect>(), new Queue<GridEffect>());
            }
        }
    }
}
