/*
 * Each refresh destroys the previously created character and loads a new one from the path string
 * bound at m_targetPath. The new character is parented under this object at zero local position
 * and unit scale, faces according to m_isRight, and plays m_motion. Say forwards voice keys to the
 * current character.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using President.TalkChara;

namespace President.Binders
{
    /// <summary>
    /// インスペクタで指定したパスをバインドし、1つ目のパスで指定したトークキャラを
    /// 2つ目のパスで指定した座標に生成する
    /// </summary>
    public class CharacterBinder : Binder
    {
        [SerializeField]
        protected string m_targetPath;

        [SerializeField]
        protected string m_positionPath;

        [SerializeField]
        protected string m_scalePath;

        [SerializeField]
        protected string m_motion = "Default";

        [SerializeField]
        protected bool m_isRight;

        public Character m_character;

        public override IEnumerable<string> GetTargets()
        {
            yield return m_targetPath;
            yield return m_positionPath;
            yield return m_scalePath;
        }

        public override void Refresh()
        {
            if (m_character)
            {
                UnityEngine.Object.Destroy(m_character.gameObject);
            }
            string path = this.GetValue<string>(m_targetPath);
            // If loading yields nothing, m_character stays empty and no character is shown until a
            // later refresh loads one.
            m_character = Character.Load(path);

            if (m_character)
            {
                m_character.SetPosition(this.GetValue<UnityEngine.Vector2>(this.m_positionPath));
                m_character.SetDirection(m_isRight);
                m_character.transform.parent = base.transform;
                m_character.transform.localPosition = UnityEngine.Vector3.zero;
                m_character.transform.localScale = UnityEngine.Vector3.one;

                m_character.motionAnimator.Play(m_motion);
                
            }
        }


        /// <summary>
        /// Requires a loaded character, because the call fails when m_character is null.
        /// </summary>
        public void Say(string key)
        {
            m_character.PlayVoice(key);
        }
    }
}
