/*
 * Parses an underscore-separated material name into prefix, category, name, variation, time, state
 * and rotation flags, then builds four derived names: upper (B) and lower (A), each in a left and
 * right form. Deserialize must run before OnDeserialize, because OnDeserialize formats only fields
 * that Deserialize filled; the string constructor does both in that order. Serialize writes back
 * one derived name, GetName picks among the four, and the road helpers build names from a 4-bit
 * connectivity mask.
 */
using UnityEngine;

using System;

namespace President.Models
{
    public class GraphicsResourceRepresentation : IObjDeserializable, IObjSerializable, IDeserializationHandler
    {
        public string leftName { get; private set; }
        public string rightName { get; private set; }
        public string lowerLeftName { get; private set; }
        public string lowerRightName { get; private set; }
        
        public string prefix;
        public string category;
        public string name;
        public string variation;
        public string time;
        public string state;
        public bool hasRotation;
        public bool reverseRotation;
        public bool isRoad;
        public bool defaultRoad;

        public GraphicsResourceRepresentation() { }
        public GraphicsResourceRepresentation(string str)
        {
            var ctx = new SerializationContext();
            ((IObjDeserializable)this).Deserialize(ctx, new DeserializationRoot(str));
            ((IDeserializationHandler)this).OnDeserialize();
        }

        object IObjSerializable.Serialize(SerializationContext ctx)
        {
            // Writes the upper-left name, or the upper-right name when the parsed name carried an
            // "R" rotation part.
            return (!this.reverseRotation)?this.leftName:this.rightName;
        }

        void IObjDeserializable.Deserialize(SerializationContext ctx, IDeserializationRoot o)
        {
            var materialName = o.stringValue;
            // At least six parts are needed on both paths; fewer makes the index reads throw.
            var splittedMaterialName = materialName.Split('_');
            
            this.prefix = splittedMaterialName[0];
            this.category = splittedMaterialName[1];
            
            if (this.category == "rd")
            {
                this.isRoad = true;
                int currentN = 0;
                // Example: "p_rd_1111_v_t_s" has six parts, so it is a default road; currentN
                // starts at 3, part 2 is ignored and name becomes "DEFAULT".
                // "p_rd_main_1111_v_t_s" has seven parts, so name is "main", part 3 is skipped and
                // variation is read from part 4.
                if (splittedMaterialName.Length > 6)
                {
                    this.name = splittedMaterialName[2];
                    currentN = 4;
                }
                else
                {
                    currentN = 3;
                    this.name = "DEFAULT";
                    this.defaultRoad = true;
                }
                this.variation = splittedMaterialName[currentN++];
                this.time = splittedMaterialName[currentN++];
                this.state = splittedMaterialName[currentN++];
            }
            else
            {
                this.name = splittedMaterialName[2];
                
                this.variation = splittedMaterialName[3];
                this.time = splittedMaterialName[4];
                this.state = splittedMaterialName[5];

                // Rotation needs a seventh, non-empty part; only an exact "R" sets
                // reverseRotation, so "L" gives hasRotation true and reverseRotation false. Road
                // names never reach this branch, so roads never rotate.
                this.hasRotation = (splittedMaterialName.Length > 6) && !string.IsNullOrEmpty(splittedMaterialName[6]);
                this.reverseRotation = (hasRotation && splittedMaterialName[6] == "R");
            }
        }

        void IDeserializationHandler.OnDeserialize()
        {
            if (this.hasRotation)
            {
                // The A/B letter sits where the variation was in the parsed name, so variation
                // itself never appears in the derived names.
                this.lowerLeftName = string.Format("{0}_{1}_{2}_A_{3}_{4}_L", this.prefix, this.category, this.name, this.time, this.state);
                this.lowerRightName = string.Format("{0}_{1}_{2}_A_{3}_{4}_R", this.prefix, this.category, this.name, this.time, this.state);
                this.leftName = string.Format("{0}_{1}_{2}_B_{3}_{4}_L", this.prefix, this.category, this.name, this.time, this.state);
                this.rightName = string.Format("{0}_{1}_{2}_B_{3}_{4}_R", this.prefix, this.category, this.name, this.time, this.state);
            }
            else
            {
                if (this.isRoad)
                {
                    if (this.defaultRoad)
                    {
                        // Default roads leave out name and put the literal 1111 in its place;
                        // upper and lower names differ only in B versus A.
                        var name = string.Format("{0}_{1}_1111_B_{2}_{3}", this.prefix, this.category, this.time, this.state);
                        this.leftName = name;
                        this.rightName = name;
                        name = string.Format("{0}_{1}_1111_A_{2}_{3}", this.prefix, this.category, this.time, this.state);
                        this.lowerRightName = name;
                        this.lowerLeftName = name;
                    }
                    else
                    {
                        var name = string.Format("{0}_{1}_{2}_1111_B_{3}_{4}", this.prefix, this.category, this.name, this.time, this.state);
                        this.leftName = name;
                        this.rightName = name;
                        name = string.Format("{0}_{1}_{2}_1111_A_{3}_{4}", this.prefix, this.category, this.name, this.time, this.state);
                        this.lowerRightName = name;
                        this.lowerLeftName = name;
                    }
                }
                else
                {
                    var name = string.Format("{0}_{1}_{2}_B_{3}_{4}", this.prefix, this.category, this.name, this.time, this.state);
                    this.leftName = name;
                    this.rightName = name;
                    name = string.Format("{0}_{1}_{2}_A_{3}_{4}", this.prefix, this.category, this.name, this.time, this.state);
                    this.lowerRightName = name;
                    this.lowerLeftName = name;
                }
            }
        }

        /// <summary>
        /// lower selects the A names. When rotated equals reverseRotation, the left form is chosen,
        /// so a reversed resource shown rotated uses its left name. Example: reverseRotation true
        /// and rotated false gives rightName.
        /// </summary>
        public string GetName(bool rotated, bool lower)
        {
            return (lower) ? ((rotated == this.reverseRotation) ? this.lowerLeftName : this.lowerRightName)
                : ((rotated == this.reverseRotation) ? this.leftName : this.rightName);
        }
        
        private string GetConnectivityString(int connectivity)
        {
            // Writes bit 0x01 first, so 5 (0b0101) becomes "1010"; bits above 0x08 are ignored.
            return string.Format("{0}{1}{2}{3}",
                                 ((connectivity & 0x01) > 0) ? 1 : 0,
                                 ((connectivity & 0x02) > 0) ? 1 : 0,
                                 ((connectivity & 0x04) > 0) ? 1 : 0,
                                 ((connectivity & 0x08) > 0) ? 1 : 0);
        }

        public string GetRoadMaterialName(bool isLower, string suffix = "")
        {
            if (this.defaultRoad)
            {
                // The default form leaves out name and suffix. Example: prefix p, category rd,
                // time t, state s and isLower true give "p_rd_AllSet_A_t_s".
                return string.Format("{0}_{1}_AllSet_{4}_{2}_{3}", this.prefix, this.category, this.time, this.state, (isLower) ? "A" : "B");
            }
            else
            {
                // suffix is appended to name with no separator, so name "main" and suffix "X" give
                // "p_rd_mainX_AllSet_B_t_s" when isLower is false.
                return string.Format("{0}_{1}_{2}{3}_AllSet_{6}_{4}_{5}", this.prefix, this.category, this.name, suffix, this.time, this.state, (isLower) ? "A" : "B");
            }
        }

        public string GetRoadName(int connectivity, bool isLower, string suffix = "")
        {
            if (this.defaultRoad)
            {
                // Example: connectivity 5 with isLower false gives "p_rd_1010_B_t_s"; suffix is
                // ignored for default roads.
                return string.Format("{0}_{1}_{2}_{5}_{3}_{4}", this.prefix, this.category, this.GetConnectivityString(connectivity), this.time, this.state, (isLower) ? "A" : "B");
            }
            else
            {
                return string.Format("{0}_{1}_{2}{3}_{4}_{7}_{5}_{6}", this.prefix, this.category, this.name, suffix, this.GetConnectivityString(connectivity), this.time, this.state, (isLower) ? "A" : "B");
            }
        }
    }
}
