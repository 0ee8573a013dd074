/*
 * Maps dig depth to the stages of one mining site. Each entry records its starting depth, name and
 * picture, and presents itself to the level indexer with its depth as the target value and its
 * MiningDef as the tag. Lookups by depth, next level and last level all go through that indexer.
 * The gauge helpers subtract starting depths to show progress within the current stage.
 */
using UnityEngine;

namespace President.Models.Defs
{
	///発掘進行形態と深さのデフォルト値
	///発掘の深さとステージの相関を定義している
    [StaticSerializable]
    public class MiningLevelDef : Def<MiningLevelDef>, IStaticSerializable, ILevelable
    {
        void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
        {
            ObjSerializer.DeserializeFields(ctx, this, dic);
        }

        
		/// ステージでの発掘深度
        [SerializableField("depth", "深さ")]
        protected XorInt m_depth;

		///中心となっている建物の名称
        [SerializableField("name", "建物名")]
        protected TranslateModel m_name;

		///ステージごとの発掘現場の絵
        [Optional, SerializableField("fileName", "スプライト名")]
        protected GraphicsResourceRepresentation m_image;

		///どの発掘IDにこのデフォルトが適応されるか
        [SerializableField("miningId", "発掘ID")]
        protected Def<MiningDef>.Ref m_miningId;

		///発掘深度
        public int depth { get { return m_depth.value; } }

		/// <see cref="MiningLevelDef.m_name"/>
        public string name { get { return m_name; } }

		/// <see cref="MiningLevelDef.m_image"/>
        public GraphicsResourceRepresentation image { get { return m_image; } }

		/// <see cref="MiningLevelDef.m_miningId"/>
        public MiningDef mining { get { return m_miningId.Value; } }

		///LevelIndexerに必要なI/F (Def自体の性質上ここで正しい実装は難しい)
		/// IdがGlobalValueとして使われるシーンが多いため
        public int GetValue() { return id; }

		///LevelIndexerに必要なI/F = depthを返す設定にしている
		public long GetTargetValue() { return depth; }
		/// <summary>
		/// The tag is the owning MiningDef, the same object that GetByDepth passes to the indexer
		/// alongside the depth.
		/// </summary>
		object ILevelable.tag { get { return mining; } }

		///深度と発掘IDから、条件に合致するデフォルト値を参照する
        public static MiningLevelDef GetByDepth(MiningDef def, int depth)
        {
            return Indexer<LevelIndexer>().Get<MiningLevelDef>(depth, def);
        }

		/// 現在の発掘デフォルトより、次のレベルの参照を取得する
        public MiningLevelDef GetNextLevel()
        {
            // The indexer works out the next entry from this instance, so the result depends on
            // how it orders and groups levels.
            return Indexer<LevelIndexer>().GetNext<MiningLevelDef>(this);
        }

		/// 現在の発掘デフォルトより、最後のレベルを取得する
        public MiningLevelDef GetLastLevel() {
            return Indexer<LevelIndexer>().GetLast<MiningLevelDef>(this);
        }

		/// ゲージを算出するために、次のレベルとの深度の差を算出する
        public int GetNextDistanceValue() {
            // Span of the current stage for the gauge: if this stage starts at 100 and the next at
            // 250, the result is 150. Both target values are long depths cast back to int.
            return ((int)GetNextLevel().GetTargetValue()) - ((int)GetTargetValue());
        }

		/// 現在のステージの開始深度からの深さを算出する
        public int GetCurrentLevelValue(int totalDepth)
        {
            // Progress inside the stage: a total depth of 180 on a stage starting at 100 gives 80.
            // A total below the stage start gives a negative result.
            return totalDepth - ((int)GetTargetValue());
        }

		/// GetValueの値がより小さいかどうかを判定する
        public static bool operator <(MiningLevelDef a,MiningLevelDef b)
        {
            // Both operators compare by id through GetValue, not by depth, so the ordering follows
            // def ids.
            return a.GetValue() < b.GetValue();
        }

		///GetValueの値がより大きいかを判定する
        public static bool operator >( MiningLevelDef a,MiningLevelDef b)
        {
            return a.GetValue() > b.GetValue();
        }
    }
}
