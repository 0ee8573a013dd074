/*
 * Describes a staff member's display data: name, effect colour, motion and pattern types, sprite
 * file names, skill effect names, warning messages and effect timing. Read-only properties turn
 * the stored file names into sprite representations and asset locations. AllAssets gathers these
 * into one sequence.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using UnityEngine;

namespace President.Models.Defs
{
    [Describe("プロフェッショナルの定義"), StaticSerializable]
    public class StaffDef : Def<StaffDef>
    {
        [SerializableField("name", "スペシャリストの名前")]
        protected TranslateModel m_name;

        [SerializableField("effectColor", "演出色指定")]
        protected ColorModel m_effectColor;

        /// <summary>
        /// moveType and designType are plain integers, and this class gives them no meaning beyond
        /// passing them out through their getters.
        /// </summary>
        [SerializableField("moveType", "演出動作種別")]
        protected XorInt m_moveType;

        [SerializableField("designType", "演出模様種別")]
        protected XorInt m_designType;

        [SerializableField("effectFileName", "演出用バストアップスプライト名")]
        TranslateModel m_effectFileName;

        [SerializableField("charaFileName", "スプライト名")]
        TranslateModel m_image;

        [SerializableField("useBuildingEffect", "スキル使用建物エフェクトファイル名（廃止予定）"), Optional]
        protected TranslateModel m_useBuildingEffect;

        [SerializableField("targetBuildingEffect", "スキル対象建物エフェクトファイル名（廃止予定）"), Optional]
        protected TranslateModel m_targetBuildingEffect;

        [SerializableField("useEffects", "スキル使用時に再生されるエフェクトファイル名配列（名前によって挙動を調整する）"), Optional]
        protected List<string> m_useEffects;

        [SerializableField("notInvokableMessages", "発動できなかったときの警告文"), Optional]
        protected List<TranslateModel> m_notInvokableMessages;

        /// <summary>
        /// Timing of this staff's skill effects; null when the data has none.
        /// </summary>
        [SerializableField("option"), Optional]
        protected Grid.SkillFXOption m_option;

        public Grid.SkillFXOption option { get { return this.m_option; } }

        public string name { get { return this.m_name; } }

        public ColorModel effectColor { get { return this.m_effectColor; } }

        public int moveType { get { return this.m_moveType; } }

        public int designType { get { return this.m_designType; } }

        public string effectFileName { get { return m_effectFileName; } }

        /// <summary>
        /// Built from the charaFileName data through SpriteRepresentation.Specialist, while
        /// tallImage uses the effect file name through SpecialistFull.
        /// </summary>
        public SpriteRepresentation image
        {
            get { return SpriteRepresentation.Specialist(this.m_image); }
        }

        public SpriteRepresentation tallImage
        {
            get { return SpriteRepresentation.SpecialistFull(this.m_effectFileName); }
        }

        /// <summary>
        /// Lazily yields the skill effect prefab locations first and the sprite locations after
        /// them, so the sequence is rebuilt on each enumeration.
        /// </summary>
        public IEnumerable<AssetLocation> AllAssets
        {
            get
            {
                foreach (var ef in EffectsLocation)
                {
                    yield return ef;
                }
                yield return image.location;
                yield return tallImage.location;
                yield return SpriteRepresentation.SpecialistFull(effectFileName).location;
            }
        }

        public string useBuildingEffect { get { return this.m_useBuildingEffect; } }

        public string targetBuildingEffect { get { return this.m_targetBuildingEffect; } }

        public List<string> useEffects { get { return this.m_useEffects; } }

        /// <summary>
        /// A null useEffects list yields nothing; otherwise each name becomes a prefab location in
        /// the Effects bundle, one per entry, with duplicates kept.
        /// </summary>
        public IEnumerable<AssetLocation> EffectsLocation
        {
            get
            {
                foreach (var ef in useEffects ?? Enumerable.Empty<string>())
                {
                    yield return AssetLocation.PrefabBundle("Effects", ef);
                }
            }
        }

        /// <summary>
        /// Returns a fresh list on each call: a single default message when no messages were
        /// loaded, otherwise each translated message's Value in data order.
        /// </summary>
        public List<string> notInvokableMessages
        {
            get
            {
                return m_notInvokableMessages == null ? new List<string> { "発動できない" } : m_notInvokableMessages.Select(x => x.Value).ToList();
            }
        }
    }
}
