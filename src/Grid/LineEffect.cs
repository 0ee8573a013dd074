/*
 * Draws one grid cell's lines and wall. SetPosition stores the cell, and SetRotation reads the
 * rotation as bit flags to show the four corner sprites, then picks one wall sprite from the
 * background atlas for all wall objects. SetPosition should run before SetRotation, because the
 * wall choice depends on the stored cell.
 */
using System.Linq;
using UnityEngine;

namespace President.Grid
{
    public class LineEffect : GridEffect
    {
        public enum Type
        {
            NORMAL,
            DOTTED
        }

        [SerializeField]
        protected tk2dSprite m_ul;
        [SerializeField]
        protected tk2dSprite m_ur;
        [SerializeField]
        protected tk2dSprite m_bl;
        [SerializeField]
        protected tk2dSprite m_br;
        [SerializeField]
        protected tk2dSprite[] m_walls;

        private Vector2 m_pos;
        
        protected override void SetPosition(Vector2 pos)
        {
            this.m_pos = pos;
        }

        /// <summary>
        /// Picks a wall sprite id for the cell. An exact Wall_x:y name wins. Otherwise, if a plain
        /// Wall sprite exists, the first Wall_{x|y}{&gt;|&lt;}N rule in atlas order that fits is
        /// used, falling back to Wall itself; 0 means no match. An x rule tests the cell's y and a
        /// y rule tests its x, e.g. Wall_x&gt;10 matches cell (3, 12).
        /// </summary>
        int SelectWallSprite(tk2dSpriteCollectionData atlas)
        {
            string xy = m_pos.x + ":" + m_pos.y;
            int targetId = atlas.GetSpriteIdByName("Wall_"+ xy);
            if (targetId != 0) return targetId;

            targetId = atlas.GetSpriteIdByName("Wall");
            if (targetId == 0) return 0;

            for (int i = 0; i < atlas.spriteDefinitions.Length; i++)
            {
                var def = atlas.spriteDefinitions[i];
                var m = new System.Text.RegularExpressions.Regex("^Wall_([xy])([><])(\\d+)$")
                    .Match(def.name);
                if (!m.Success) continue;

                int number = int.Parse(m.Groups[3].ToString());
                int pos = m.Groups[1].ToString() == "x" ? (int)m_pos.y : (int)m_pos.x;
                if (m.Groups[2].ToString() == ">" && pos > number) return i;
                if (m.Groups[2].ToString() == "<" && pos < number) return i;
            }
            return targetId;
        }

        protected override void SetRotation(Rotation rot)
        {
            // Each corner sprite shows when its flag is set in rot.
            this.m_ul.gameObject.SetActive((rot & Rotation.Y_PLUS) > 0);
            this.m_ur.gameObject.SetActive((rot & Rotation.X_PLUS) > 0);
            this.m_bl.gameObject.SetActive((rot & Rotation.X_MINUS) > 0);
            this.m_br.gameObject.SetActive((rot & Rotation.Y_MINUS) > 0);

            foreach (var wall in m_walls) wall.gameObject.SetActive(false);

            var atlas = SingletonBehaviour<BGManager>.Instance.bgAtlas;
            if (atlas == null) return;

            int targetId = SelectWallSprite(atlas);
            if (targetId == 0) return;

            string objName = "wall_"+m_pos.x+":"+m_pos.y;
            foreach (var wall in m_walls)
            {
                wall.SetSprite(atlas, targetId);
                wall.gameObject.SetActive(true);
                wall.name = objName;
                foreach (var m in wall.GetComponentsInChildren<Renderer>()
                    .SelectMany(r => r.sharedMaterials)
                    .Where(mat => mat != null)
                    ){
                    // Reassigns each material's shader with the one found under the same name.
                    m.shader = Shader.Find(m.shader.name);
                }
            }
        }
    }
}
