/*
 * Defines a mission filled by field-wise deserialization. It holds the texts, popup image,
 * optional requester mob and balloon, sounds, start and completion conditions, rewards and
 * requested items. The collection accessors return an empty list in place of a null field. The
 * condition lists are narrowed to TargetUserCondtion entries, and Validate runs each of those
 * conditions' own checks after loading.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace President.Models.Defs
{
	///お手伝いの内容を定義する
    [StaticSerializable]
    public class MissionDef : Def<MissionDef>, IStaticSerializable
    {
        void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
        {
            ObjSerializer.DeserializeFields(ctx, this, dic);
        }

        // ミッション受注時間有効期限
        [SerializableField("timeLimit"), Optional]
        protected XorInt m_timeLimit = 0;

        /// ミッション名
        [SerializableField("name")]
        protected TranslateModel m_name;

        /// ミッション説明文
        [SerializableField("description")]
        protected TranslateModel m_description;

        /// 完了時のミッション説明文
        [SerializableField("completeDescription")]
        protected TranslateModel m_completedDescription;

        /// ミッションポップアップ画像
        [SerializableField("fileName")]
        protected TranslateModel m_image;

        /// ミッション依頼人
        [SerializableField("mobId"), DontSerializeNull, Optional]
        protected Def<MobDef>.NullableRef m_mob;

        /// ミッション受注、完了時の、ふきだしの種別
        [SerializableField("balloonType"), Optional]
        protected FeelingType m_balloonType;

        /// ふきだしセリフ
        [SerializableField("mobComment"), Optional]
        protected TranslateModel m_mobComment;

        ///[Override可能]ミッション受注時のサウンド名
        [SerializableField("soundName"), Optional]
        protected TranslateModel m_soundName;

        /// 達成時のふきだしセリフ
        [SerializableField("completeMobComment"), Optional]
        protected TranslateModel m_completeMobComment;

        ///[Override可能]ミッション達成時のサウンド名
        [SerializableField("completeSoundName"), Optional]
        protected TranslateModel m_compSoundName;

        /// ミッション開始時のヒントファイル名
        [Optional, SerializableField("hintFileName")]
        protected TranslateModel m_hintFileName;

        /// ミッション開始条件インスタンスのリスト
        [SerializableField("triggerStarts"), Optional]
        protected List<Condition> m_startConditions = new List<Condition>();

        /// ミッション完了条件インスタンスのリスト
        [SerializableField("triggerCompletes"), Optional]
        protected List<Condition> m_completeConditions = new List<Condition>();

        /// ミッション完了報酬リスト
        [SerializableField("rewards"), Optional]
        protected List<Reward> m_rewards;

        /// ミッション指定のアイテム一覧
        [Optional, SerializableField("items")]
        private List<DeliveryItemModel> m_items = new List<DeliveryItemModel>();

        /// <see cref="MissionDef.m_timeLimit"/>
        public int timeLimit { get { return m_timeLimit.value; } }

        /// <see cref="MissionDef.m_name"/>
        public string name { get { return m_name; } }

        /// <see cref="MissionDef.m_description"/>
        public string description { get { return m_description; } }

        /// <see cref="MissionDef.m_completedDescription"/>
        public string completedDescription { get { return m_completedDescription; } }

        /// <see cref="MissionDef.m_image"/>
        public string image { get { return m_image; } }

        /// <see cref="MissionDef.m_mob"/>
        public MobDef mob { get {
                // A null ref and a ref whose isValid is false both give null, so callers need only
                // one null check.
                return (m_mob == null || !m_mob.isValid) ? null : m_mob.Value;
            } }

        /// <see cref="MissionDef.m_balloonType"/>
        public FeelingType balloonType { get { return m_balloonType; } }

        /// <see cref="MissionDef.m_mobComment"/>
        public string mobComment { get { return m_mobComment; } }

        /// <see cref="MissionDef.m_soundName"/>
        public virtual string soundName { get { return m_soundName; } }

        /// <see cref="MissionDef.m_completeMobComment"/>
        public string completeMobComment { get { return m_completeMobComment; } }

        /// <see cref="MissionDef.m_compSoundName"/>
        public virtual string completeSoundName { get { return m_compSoundName; } }

        /// <see cref="MissionDef.m_hintFileName"/>
        public string hintFileName { get { return m_hintFileName; } }

        /// <see cref="MissionDef.m_rewards" />
        public List<Reward> rewards
        {
            get
            {
                // A null rewards field yields a new empty list on each read, so anything added to
                // it is lost. Otherwise the stored list itself is returned, and changes to it
                // persist.
                return m_rewards == null ? new List<Reward>() : m_rewards;
            }
        }

        /// <see cref="MissionDef.m_startConditions"/>
        public List<TargetUserCondtion> startConditions
        {
            get
            {
                // OfType drops entries of other Condition types and null entries, so those are
                // neither exposed nor validated. Each read builds a new list.
                return m_startConditions.IsNullOrEmpty() ?
                   Enumerable.Empty<TargetUserCondtion>().ToList()
                   : m_startConditions.OfType<TargetUserCondtion>().ToList();
            }
        }

        /// <see cref="MissionDef.m_completeConditions"/>
        public List<TargetUserCondtion> completeConditions
        {
            get
            {
                // Filtered the same way as startConditions, so only TargetUserCondtion entries
                // count toward IsIncrementable and Validate.
                return m_completeConditions.IsNullOrEmpty() ?
                   Enumerable.Empty<TargetUserCondtion>().ToList()
                   : m_completeConditions.OfType<TargetUserCondtion>().ToList();
            }
        }

        /// <see cref="MissionDef.m_items"/>
        public List<DeliveryItemModel> items
        {
            get
            {
                // Unlike the condition lists, a non-null items list is returned as the stored
                // instance rather than a copy.
                return m_items == null ? Enumerable.Empty<DeliveryItemModel>().ToList() : m_items;
            }
        }

        /// ミッションが依頼人データを持っているか
        public bool IsMobMission { get { return mobComment != null; } }

        /// 数えられる条件を持っているか
        public bool IsIncrementable
        {
            get
            {
                // True when any filtered completion condition has incrementable set; false when
                // there are none.
                return completeConditions.Any(x => x.incrementable == true);
            }
        }

        /// 読み込み後に検証する
        public override void Validate()
        {
            // Completion conditions are checked before start conditions. An exception thrown by
            // any condition's Validate stops the remaining checks.
            foreach (var condition in completeConditions)
            {
                condition.Validate();
            }

            foreach (var condition in startConditions)
            {
                condition.Validate();
            }
        }

        /// アイコン名を取得する
        public SpriteRepresentation GetIcon()
        {
            // The image name is resolved as a Specialist sprite, unlike MiningDef.depthImage,
            // which builds a Common one.
            return SpriteRepresentation.Specialist(image);
        }
    }
}
