/*
 * Shows a bound BuildingDef as a display building from GridFacade, fitted into an m_size box.
 * Refresh destroys the previous building, creates the new one and starts Process on it. Process
 * waits for the collider, then scales, centres and moves the building to the GameUI layer and
 * plays its drop animation. Half a second later it adds smoke for three seconds and restarts
 * m_playAnimation.
 */
using UnityEngine;
using System.Collections.Generic;
using President;
using President.Grid;
using President.Models;
using President.Models.Defs;

namespace President.Binders
{
    public class GachaItemBinder : Binder
    {
        [SerializeField]
        protected string m_targetPath;

        [SerializeField]
        protected Vector2 m_size = new Vector2(10f, 10f);

        [SerializeField]
        protected GameObject m_smoke;

        [SerializeField]
        protected Animation m_playAnimation;

        BuildingDef m_def;

        Building m_temp;

        public override IEnumerable<string> GetTargets()
        {
            yield return m_targetPath;
        }
        

        public override void Refresh()
        {
            BuildingDef def = GetValue<BuildingDef>(m_targetPath);
            // Once a def is shown, a null value or one with the same id keeps the current
            // building; only a different id replaces it.
            if(m_def != null)
            {
                if(def == null || def.id == m_def.id)
                {
                    return;
                }
            }

            // Hidden until the new drop finishes, so the old animation does not play over the
            // swap.
            m_playAnimation.gameObject.SetActive(false);

            if (m_temp)
            {
                GameObject.Destroy(m_temp.gameObject);
            }
            
            m_def = def;

            if(def == null)
            {
                return;
            }

            m_temp = GridFacade.Instance.CreateBuildingForDisplay(def);
            // The coroutine runs on the building, so it stops if the building is destroyed; the
            // checks in Process cover this binder being destroyed instead.
            m_temp.StartCoroutine(Process());
        }

        public System.Collections.IEnumerator Process()
        {
            // Waits one frame at a time until the sprite has built its collider, because the
            // bounds come from that mesh.
            while (m_temp.sprite.Collider == null)
            {
                yield return 0;
            }

            // Unity reports a destroyed component as null, so a binder gone mid-wait gets its
            // unparented building destroyed here.
            if (this == false)
            {
                GameObject.Destroy(m_temp.gameObject);
                yield break;
            }

            MeshCollider collider = m_temp.sprite.Collider;
            collider.sharedMesh.RecalculateBounds();
            Bounds bounds = collider.sharedMesh.bounds;
            float scaleY = m_size.y / bounds.size.y;
            float scaleX = m_size.x / bounds.size.x;
            // Uses the smaller axis scale so the building fits both ways. For a 10×10 box and
            // bounds of 20×5, scaleX is 0.5 and scaleY is 2, so 0.5 is used.
            float baseScale = Mathf.Min(scaleY,scaleX);
            // Parenting comes first so the scale and position set next are relative to this
            // binder.
            m_temp.transform.parent = transform;
            
            m_temp.transform.localScale = new Vector3(baseScale, baseScale, 1f);
            // Shifts by the scaled bounds centre so the mesh centre lands on the binder's origin;
            // a centre of (4,2) at scale 0.5 gives (-2,-1).
            m_temp.transform.localPosition = new Vector3(-bounds.center.x * (baseScale), -bounds.center.y * (baseScale), 0f);
            
            m_temp.gameObject.SetLayer((int)LayerManager.GameUI, true);

            m_temp.animationPlayer.PlayDropOnStoreAnimation();
            yield return new WaitForSeconds(0.5f);

            // The building is a child by now, so it is destroyed along with the binder and only an
            // exit is needed here.
            if (this == false)
            {
                yield break;
            }

            GameObject go = (GameObject)GameObject.Instantiate(m_smoke);

            go.transform.parent = transform;
            // The smoke goes at the bottom edge of the fit box and is removed after three seconds.
            go.transform.localPosition = new Vector3(0f, -m_size.y / 2f, 100);
            go.transform.localScale = Vector3.one;

            GameObject.Destroy(go, 3f);
            m_playAnimation.gameObject.SetActive(true);
            m_playAnimation[m_playAnimation.clip.name].time = 0f;
            m_playAnimation.Play();
            
        }

        /// <summary>
        /// Draws the m_size fit box in the editor with this object's transform applied.
        /// </summary>
        protected void OnDrawGizmos()
        {
            Gizmos.matrix = transform.localToWorldMatrix;
            Gizmos.DrawWireCube(Vector3.zero, m_size);
        }
    }
}
