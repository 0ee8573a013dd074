/*
 * Shows a character model chosen by the MobDef at m_targetPath and plays the animation state named
 * at m_targeetAnimationPath. A model is loaded only when the definition's id differs from the
 * current one. The prefab comes from the MapCharacter bundle by the definition's fileName and gets
 * an animator controller from Resources. m_loadId ties each asynchronous load to its request, so
 * only the latest load replaces the model.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using President.Models;
using President.Models.Defs;
using President.UI;

namespace President.Binders
{
    public class MobBinder : Binder
    {
        #region Constructors
        #endregion
        
        #region Fields
        [SerializeField] protected string m_targetPath;
        [SerializeField] protected string m_targeetAnimationPath;
        
        protected MobDef m_mobDef;
        protected string m_animation;
        protected GameObject m_mob = null;
        private int m_loadId = 0;
        #endregion
        
        #region Methods
        public override IEnumerable<string> GetTargets()
        {
            yield return m_targetPath;
            yield return m_targeetAnimationPath;
        }
        
        public override void Refresh()
        {
            MobDef def = GetValue<MobDef>(m_targetPath);
            // Definitions are compared by id only, so a different object with the same id loads
            // nothing, and a null definition keeps the current model.
            if (def != null && (m_mobDef == null || def.id != m_mobDef.id))
            {
                LoadMob(def);
                m_mobDef = def;
            }
            else
            {
                // When no load starts, the model's local transform is set back to identity on
                // every refresh, so position, scale and rotation set on it elsewhere do not
                // outlast a refresh.
                if (m_mob != null)
                {
                    m_mob.transform.localPosition = Vector3.zero;
                    m_mob.transform.localScale = Vector3.one;
                    m_mob.transform.localRotation = Quaternion.identity;
                }
            }

            string animation = GetValue<string>(m_targeetAnimationPath);
            // Only null is ignored here; an empty string still counts as a new state and is passed
            // to CrossFade with a 0.1 blend.
            if (animation != null)
            {
                if (animation != m_animation)
                {
                    if (m_mob != null)
                    {
                        m_mob.GetComponent<Animator>().CrossFade(animation, 0.1f);
                    }
                    // Kept even without a model, so the load callback can start the new model in
                    // this state.
                    m_animation = animation;
                }
            }
        }

        public void LoadMob(MobDef def)
        {
            AssetLocation location = AssetLocation.PrefabBundle("MapCharacter", def.fileName);
            AssetRequester requester = new AssetRequester();
            int loadId = ++m_loadId;
            requester.OnUpdateHolder += (holder) => 
            {
                // Only the most recent request may replace the model.
                if (loadId != m_loadId)
                    return;
                if (holder.asset == null)
                    return;
                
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
                // The controller is assigned before Play so that the stored state name is looked
                // up in it.
                m_mob.GetComponent<Animator>().runtimeAnimatorController = (RuntimeAnimatorController)Resources.Load("MapCharacter/CB_CharaAnim");
                m_mob.GetComponent<Animator>().Play(m_animation);
            };
            requester.asset = location;
        }
        #endregion
    }
}
