/*
 * Applies a bound Color either to the MeshRenderer's material or to each tk2d sprite, TextMesh and
 * tk2d text mesh on the object. The m_materialColor flag chooses between the two routes.
 */
using System.Collections.Generic;
using UnityEngine;

namespace President.Binders
{
    public class ColorBinder : Binder
    {
        [SerializeField]
        private string m_targetPath;

        [SerializeField]
        private bool m_materialColor = false;

        private tk2dBaseSprite m_sprite;

        private TextMesh m_text;

        private tk2dTextMesh m_spriteMesh;


        public override IEnumerable<string> GetTargets()
        {
            yield return m_targetPath;
        }
  

        /// <summary>
        /// These are looked up once at Awake; components added later are never coloured.
        /// </summary>
        protected override void AwakeImpl()
        {
            m_sprite = GetComponent<tk2dBaseSprite>();
            m_text = GetComponent<TextMesh>();
            m_spriteMesh = GetComponent<tk2dTextMesh>();
        }

        public void Set(string path)
        {
            m_targetPath = path;
        }

        public override void Refresh()
        {
            Color color = GetValue<Color>(m_targetPath);
            if (m_materialColor)
            {
                // Reading .material gives this renderer its own material instance, so objects
                // sharing the material keep their colour. A MeshRenderer must be present when this
                // flag is set.
                GetComponent<MeshRenderer>().material.color = color;
            }
            else
            {
                // Components that are missing are skipped, and every one that is present gets the
                // same colour.
                if (m_sprite)
                {
                    m_sprite.color = color;
                }
                
                if (m_text)
                {
                    m_text.color = color;
                }
                if (m_spriteMesh)
                {
                    m_spriteMesh.color = color;
                }
            }
        }
    }
}
