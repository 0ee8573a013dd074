/*
 * AreaModel holds one area's state as the server reports it. That state covers the owning user,
 * the building selection references, population and coin values, timestamps, rectangle bounds,
 * water and electricity use, and a happening rate. The range property converts between a RectArea
 * and four stored bounds. The inner-area flags come from whether a building hash is set and from
 * the definition's innerAreaType, and Takable combines them with a building's passive skills. The
 * crystal methods measure the seconds since happenedAt against a window of innerAreaMaxBoostTime ×
 * happeningRate / 100. CompleteInnerAreaHappening moves happenedAt closer to now, and the
 * condition methods classify the elapsed time. An extension method wraps each user in an
 * AreaModel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;



using UnityEngine;

using President.Models.Defs;
using President.Models.Skills;

namespace President.Models
{
    /// <summary>
    /// エリアデータ
    /// サーバからクライアントにユーザのメタ情報を通知するためのデータ構造です。
    /// </summary>
    [Describe("サーバからクライアントにユーザのメタ情報を通知するためのデータ構造です。")]
    public class AreaModel : ModelBase
    {
        #region [SerializableField(s)]
        /// <summary>ユーザID.</summary>
        [SerializableField("userId")]
        [Optional]
        protected XorInt m_userId;

        /// <summary>対象エリア.</summary>
        [SerializableField("areaId")]
        [System.Obsolete]
        [Optional]
        protected Def<AreaDef>.Ref m_area;

        /// <summary>建設中の施設のハッシュ</summary>
        [SerializableField("buildingHash")]
        [Optional]
        protected CollectionManager<BuildingModel>.Ref m_buildingHash;

        /// <summary>指定施設.</summary>
        [SerializableField("buildingId")]
        [Optional]
        protected Def<BuildingDef>.Ref m_buildingId;

        /// <summary>訪問予定エリアID.</summary>
        [SerializableField("buildingAreaId")]
        [Optional]
        protected Def<AreaDef>.Ref m_buildingArea;

        /// <summary>現在の人口.</summary>
        [SerializableField("people", "現在の人口")]
        protected XorLong m_people;

        /// <summary>貯まったコイン.</summary>
        [SerializableField("maxCoin", "")]
        protected XorLong m_maxCoin;

        /// <summary>コイン獲得速度.</summary>
        [SerializableField("increaseTime", "")]
        protected System.TimeSpan m_increaseTime;

        /// <summary>コイン獲得速度 人口.</summary>
        [SerializableField("addPeople", "補正値(イベントパネル加算用)")]
        [Optional]
        protected XorInt m_addPeople;

        #region 都市貸出したユーザーこの人口間で開放しているところ
        /// <summary>
        /// ミッション解放用の基準人口
        /// </summary>
        [SerializableField("lastPeople", "ミッション解放用の基準人口")]
        [TemporaryOptional]
        protected XorInt m_lastPeople;
        #endregion

        /// <summary>最後にオペレーションを行った時間.</summary>
        [SerializableField("operatedAt")]
        [TemporaryOptional]
        protected System.DateTime m_operatedAt;

        /// <summary>最後にハプニングが起きた時間.</summary>
        [SerializableField("lastHappenedAt")]
        [TemporaryOptional]
        protected System.DateTime m_happenedAt;

        /// <summary>エリア領域（ｘ始点）.</summary>
        [SerializableField("fromX")]
        [TemporaryOptional]
        private XorInt m_fromX;

        /// <summary>エリア領域（ｙ始点）.</summary>
        [SerializableField("fromY")]
        [TemporaryOptional]
        private XorInt m_fromY;

        /// <summary>エリア領域（ｘ終点）.</summary>
        [SerializableField("toX")]
        [TemporaryOptional]
        private XorInt m_toX;

        /// <summary>エリア領域（ｙ終点）.</summary>
        [SerializableField("toY")]
        [TemporaryOptional]
        private XorInt m_toY;

        /// <summary>建設した施設の消費水.</summary>
        [SerializableField("water", "")]
        [Optional]
        protected XorInt m_water = 0;

        /// <summary>建設した施設の消費電力.</summary>
        [SerializableField("electricity", "")]
        [Optional]
        protected XorInt m_electricity = 0;

        /// <summary>ハプニング確率減少数.</summary>
        [SerializableField("happeningRate")]
        [Optional]
        protected XorInt m_happeningRate = 100;

        #endregion

        #region [Constructor(s)]
        /// <summary>Constructor</summary>
        public AreaModel() : base()
        {
        }

        /// <summary>Constructor</summary>
        public AreaModel(AreaDef def)
        {
            // Starts with 0 people and the current time as the last operation. userId stays at its
            // default.
            m_area = def.Reference;
            m_people = 0;
            m_operatedAt = TimeProvider.time;
        }

        public AreaModel(AreaDef def, UserModel user)
        {
            m_area = def.Reference;
            m_people = 0;
            m_operatedAt = TimeProvider.time;

            // user must be non-null; its id is converted implicitly to XorInt.
            m_userId = user.id;
        }

        /// <summary>Constructor</summary>
        public AreaModel(AreaDef def, int range)
            : this(def)
        {
            // The bounds are centred on the configured centre position and extend range cells each
            // way. For a centre of (50, 50) and a range of 10, min is (40, 40) and max is (60,
            // 60). The casts truncate any fractional part.
            Vector2 center = ConstantsDef.Instance.centerPos;
            this.range = President.Models.RectArea.FromMinMax((int)(center.x - range), (int)(center.y - range), (int)(center.x + range), (int)(center.y + range));
        }

        public AreaModel(UserModel user)
        {
            // Sets only the owner and the current population. The area definition and the bounds
            // are left unset.
            m_userId = user.id;
            m_people = user.population.currentPeople;
        }
        #endregion

        #region [Functions]
        /// <summary>ベースID.</summary>
        public int userId
        {
            get { return m_userId; }
        }

        //エリア定義
        public AreaDef def
        {
            // Resolves the area definition reference on every read.
            get { return m_area.Value; }
        }

        /// <summary>選択した施設のハッシュ.</summary>
        public CollectionManager<BuildingModel>.Ref buildingHash
        {
            get { return m_buildingHash; }
        }

        /// <summary>選択した施設.</summary>
        public Def<BuildingDef>.Ref building
        {
            get { return m_buildingId; }
        }

        /// <summary>建設時の移動可能先エリアID.</summary>
        public AreaDef buildingArea
        {
            // The area definition is read from "buildingAreaId", not from "areaId".
            get { return m_buildingArea.Value; }
        }

        /// <summary>現在の人口.</summary>
        public long people
        {
            // Stored as XorLong; the getter and setter convert implicitly.
            get { return m_people; }
            set { m_people = value; }
        }

        /// <summary>コイン上限.</summary>
        public long maxCoin
        {
            get { return m_maxCoin; }
            set { m_maxCoin = value; }
        }

        /// <summary>コイン算出目安時間.</summary>
        public System.TimeSpan increaseTime
        {
            get { return m_increaseTime; }
            set { m_increaseTime = value; }
        }

        public int water
        {
            get { return m_water; }
            set { m_water = value; }
        }

        public int electricity
        {
            get { return m_electricity; }
            set { m_electricity = value; }
        }

        public int addPeople
        {
            get { return m_addPeople; }
            set { m_addPeople = value; }
        }

        public int lastPeople
        {
            get { return m_lastPeople; }
            set { m_lastPeople = value; }
        }

        public System.DateTime operatedAt
        {
            get { return m_operatedAt; }
            set { m_operatedAt = value; }
        }

        public System.DateTime happenedAt
        {
            get { return m_happenedAt; }
            set { m_happenedAt = value; }
        }

        /// <summary>
        /// ハプニング確率減少数を取得
        /// </summary>
        /// <value>The happening rate.</value>
        public int happeningRate
        {
            // Used as a percentage of innerAreaMaxBoostTime in every crystal calculation. The
            // default of 100 keeps the full window and 50 halves it.
            get { return m_happeningRate; }
            set { m_happeningRate = value; }
        }

        public RectArea range
        {
            // The getter rebuilds the rectangle from the four stored bounds. The setter expects
            // ToMinMax to return min x, min y, max x and max y, in the same order FromMinMax takes
            // them.
            get { return President.Models.RectArea.FromMinMax(m_fromX, m_fromY, m_toX, m_toY); }
            set
            {
                int[] result = value.ToMinMax();
                m_fromX = result[0];
                m_fromY = result[1];
                m_toX = result[2];
                m_toY = result[3];
            }
        }

        public void RectArea()
        {
        }

        public static AreaModel CreateDummy(AreaDef def)
        {
            // Just the single-definition constructor, with no owner or bounds.
            return new AreaModel(def);
        }

        public RectArea GenerateBuildableArea()
        {
            // The buildable area is the whole stored range, with no margin removed.
            return range;
        }

        /// <summary>
        /// Decides whether a building at a given level may be placed here. In any inner area, a
        /// building with an InnerAreaPassiveSkill is refused. A commercial inner area is always an
        /// inner area too, so that refusal runs before the commercial rules. In a commercial area,
        /// building type id 1 is accepted. Otherwise the building needs an
        /// InnerAreaTakablePassiveSkill whose level is at most param.level and whose Takable
        /// accepts this area. Every other area accepts the building.
        /// </summary>
        public bool Takable(BuildingParameterDef param)
        {
            if (isInnerArea)
            {
                if (param.building.passiveSkills.OfType<InnerAreaPassiveSkill>().Any())
                {
                    return false;
                }
            }

            if (isCommercialInnerArea)
            {
                if (param.building.type.id == 1)
                {
                    return true;
                }

                return param.building.passiveSkills.OfType<InnerAreaTakablePassiveSkill>()
                    .Where(p => p.level <= param.level)
                    .Any(p => p.Takable(this));
            }
            return true;
        }

        public bool isInnerArea
        {
            // True whenever a building hash reference is present; the definition is not checked.
            get { return buildingHash != null; }
        }

        public bool isCommercialInnerArea
        {
            // Also requires the definition's innerAreaType to be COMMERCIAL.
            get { return buildingHash != null && def.innerAreaType == AreaDef.InnerAreaType.COMMERCIAL; ; }
        }

        public bool isSpaArea
        {
            // Unlike the other flags, this one ignores buildingHash and reads only the definition.
            get { return def.innerAreaType == AreaDef.InnerAreaType.SPA; }
        }

        /// <summary>
        /// 雲があるかどうか
        /// </summary>
        /// <value><c>true</c> if has cloud; otherwise, <c>false</c>.</value>
        public bool hasCloud
        {
            // Clouds show everywhere except commercial inner areas.
            get { return !isCommercialInnerArea; }
        }

        /// <summary>
        /// エリア解放した人の効果度を設定する
        /// 現状は時間の効果度を変更し
        /// エリア解放した人に対する
        /// クリスタル取れる時間を補填する
        /// </summary>
        /// <param name="rate">Rate.</param>
        public void CompleteInnerAreaHappening(int rate)
        {
            // Traces the seconds since the last happening. Example: a window of 3600 × 100 / 100 =
            // 3600 s and an elapsed time of 5000 s cap time at 3600. With innerAreaBoostTime 1800
            // and rate 50, the change is 1800 × 50 / 100 × 100 / 100 = 900, so time becomes 2700
            // and happenedAt becomes now minus 2700 s.
            double time = (TimeProvider.time - m_happenedAt).TotalSeconds;
            //イベント時間増減計算
            time = Math.Min(ConstantsDef.Instance.innerAreaMaxBoostTime * (int)m_happeningRate / 100f, time);
            float changeTime = ConstantsDef.Instance.innerAreaBoostTime * rate / 100f * (int)m_happeningRate / 100f;
            // Clamped at 0, so happenedAt never moves past the current time.
            time = Math.Max(0, time - changeTime);
            happenedAt = TimeProvider.time - TimeSpan.FromSeconds(time);
        }

        /// <summary>
        /// クリスタル獲得状態を現在の割合で返す
        /// </summary>
        /// <returns></returns>
        public int GetInnerAreaConditionRate()
        {
            // Returns the share of the window still left, from 100 right after a happening down to
            // 0 once the window has passed. With a 3600 s window and 2700 s elapsed, left is 900
            // and the result is 25.
            double time = (TimeProvider.time - m_happenedAt).TotalSeconds;
            float max = ConstantsDef.Instance.innerAreaMaxBoostTime * (int)m_happeningRate / 100f;
            double left = Math.Max(0, max - time);
            return (int)Math.Round((left / max) * 100);
        }

        /// <summary>エリアのクリスタル獲得状態</summary>
        /// <returns>The inner area condition.</returns>
        public InnerAreaCondition GetInnerAreaCondition()
        {
            double time = (TimeProvider.time - m_happenedAt).TotalSeconds;
            // Dividing by 200 gives half the window. The first half counts as EXCELLENT, the
            // second half as GOOD, and anything later as NORMAL. With a 3600 s window, 1000 s is
            // EXCELLENT, 2700 s is GOOD and 4000 s is NORMAL.
            if (time < ConstantsDef.Instance.innerAreaMaxBoostTime * (int)m_happeningRate / 200f)
            {
                return InnerAreaCondition.EXCELLENT;
            }
            else if (time < ConstantsDef.Instance.innerAreaMaxBoostTime * (int)m_happeningRate / 100f)
            {
                return InnerAreaCondition.GOOD;
            }
            else
            {
                return InnerAreaCondition.NORMAL;
            }
        }

        /// <summary>クリスタル獲得比率を返す</summary>
        /// <returns>割合</returns>
        public int GetInnerAreaIncreaseCoinRate()
        {
            // Maps NORMAL to 0, GOOD to 100 and EXCELLENT to 200.
            var condition = GetInnerAreaCondition();
            if (condition == InnerAreaCondition.NORMAL)
            {
                return 0;
            }
            else if (condition == InnerAreaCondition.GOOD)
            {
                return 100;
            }
            else
            {
                return 200;
            }
        }

        public enum InnerAreaCondition{
            NORMAL,
            GOOD,
            EXCELLENT,
        }
        #endregion [Functions]
    }

    /// <summary>
    /// AreaModelの拡張メソッド定義クラス
    /// </summary>
    internal static class AreaModelExtensions
    {
        /// <summary>
        /// 訪問できる他ユーザをAreaModelとして返します
        /// </summary>
        /// <returns></returns>
        public static IEnumerable<AreaModel> CreateResult(this IEnumerable<UserModel> users)
        {
            // Lazy: each enumeration builds new AreaModel instances, one per user.
            return users.Select((x) => new AreaModel(x));
        }
    }
}
