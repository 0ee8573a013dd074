/*
 * Field collection that also marks each field's area in a position map, so a position can be
 * tested for ownership and the owned positions regrouped into areas.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using President.Models.Defs;

namespace President.Models
{
    public class Fields : CollectionManager<FieldModel>, IDeserializationHandler
    {
        private PositionMap<FieldModel> m_collisionMap = new PositionMap<FieldModel>(x => x.GetArea());

        public Fields() : base() {
        }

        /// <summary>
        /// Loaded fields are marked here, since Fields does not override OnAddElement.
        /// </summary>
        void IDeserializationHandler.OnDeserialize()
        {
            foreach(var f in elements)
            {
                Manage(f);
            }
        }

        private void Manage(FieldModel field)
        {
            m_collisionMap.Mark(field);
        }

        public bool Contains(Vector2 pos)
        {
            return m_collisionMap.Contains(pos);
        }

        public IEnumerable<IArea> GetOwnedFields()
        {
            var area = new FreeArea(m_collisionMap.GetPositions());
            return area.Split();
        }

        /// <summary>
        /// Hides base Add rather than overriding it, so only calls made through a Fields reference
        /// mark the map.
        /// </summary>
        public new void Add(FieldModel field)
        {
            base.Add(field);
            Manage(field);
        }
    }
}
