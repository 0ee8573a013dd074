/*
 * Keeps each attacker's level, keyed by attacker definition id, and resolves it to a level
 * definition. Raising a level never lowers the stored one. The map is saved as a list of attacker
 * and level pairs and read back from that list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using President.Models.Defs;

namespace President.Models {
    public class AttackerLevels : IObjSerializable, IObjDeserializable {
        /// <summary>
        /// Attacker definition id mapped to the highest level recorded for it; an id missing here
        /// resolves to the default level definition.
        /// </summary>
        Dictionary<int, int> m_attackerLevels = new Dictionary<int, int>();

        private static DicKey __attacker = new DicKey("attacker");
        private static DicKey __level = new DicKey("level");
        /// <summary>
        /// Each entry becomes a dictionary holding the id under "attacker" and the level under
        /// "level". If anything throws, an empty list is returned in place of the partly built one.
        /// </summary>
        object IObjSerializable.Serialize(SerializationContext ctx) {
            var d = new List<object>();

            try {
                if (m_attackerLevels != null) {
                    foreach (var kv in m_attackerLevels) {
                        d.Add(new Dictionary<string, object> {
                            {"attacker", ObjSerializer.Serialize(kv.Key, ctx)},
                            {"level", ObjSerializer.Serialize(kv.Value, ctx)},
                        });
                    }
                }
            } catch(Exception e) {
                ExceptionDebugger.DetectUnsupportedException(e);
                return new List<object>();
            }
            return d;
        }

        void IObjDeserializable.Deserialize(SerializationContext ctx, IDeserializationRoot o){
            try {
                var root = o;
                if (!root.isList)
                    return;
                // Entries without an attacker key are skipped. Each key is pushed, read and popped
                // before the next key is read, so the cursor is back on the entry each time. If an
                // exception stops the loop, the entries already read stay in the map.
                root.EachList(()=>{
                    var dic = root;
                    if (dic.ContainsKey(__attacker)){
                        var attacker = ObjSerializer.Deserialize<Def<AttackerDef>.Ref>(dic.Push(__attacker), ctx);
                        dic.Pop();

                        var level = ObjSerializer.Deserialize<int>(dic.Push(__level), ctx);
                        dic.Pop();

                        m_attackerLevels[attacker.id] = level;
                    }
                });
            } catch(Exception e) {
                ExceptionDebugger.DetectUnsupportedException(e);
            }
        }



        /// <summary>
        /// The stored level is resolved together with the attacker's definition; an attacker never
        /// updated gets the default definition.
        /// </summary>
        public AttackerLevelDef GetAttackerLevel(Def<AttackerDef>.Ref attacker) {
            if (m_attackerLevels.ContainsKey(attacker.id)) {
                return AttackerLevelDef.Get(attacker.Value, m_attackerLevels[attacker.id]);
            }
            return AttackerLevelDef.GetDefault(attacker.Value);
        }

        public void UpdateAttackerLevel(Def<AttackerDef>.Ref attacker, int level) {
            if (!m_attackerLevels.ContainsKey(attacker.id)) {
                m_attackerLevels.Add(attacker.id, 1);
            }
            // A new id starts at 1, so the result is never below 1. Stored 3 followed by an update
            // to 2 keeps 3; an update to 5 stores 5.
            m_attackerLevels[attacker.id] = Math.Max(m_attackerLevels[attacker.id], level);
        }
    }
}
