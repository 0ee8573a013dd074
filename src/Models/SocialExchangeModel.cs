/*
 * Describes one friend's request for an item and applies a donation to it. Donate updates this
 * request's counters and adds its reward points to the shared SocialExchangeInfoModel. When the
 * pool fills, it sets the point reward's quantity. It then takes the donated items from the user.
 */
using System;

using President.Models.Defs;

namespace President.Models
{
    public class SocialExchangeModel
    {
        [SerializableField("id")]
        protected Int64 m_id;

        [SerializableField("userInfo", "ユーザ情報")]
        protected UserRelationshipModel m_user;

        [SerializableField("itemId", "要求しているアイテムのID")]
        protected Def<ItemDef>.Ref m_item;

        [SerializableField("current", "現在までに受け取っている寄付の回数")]
        protected Int32 m_current;

        [SerializableField("max", "最大受け取れる寄付回数")]
        protected Int32 m_max;

        [SerializableField("count", "この要求に対して自分が寄付できる残り回数")]
        protected Int32 m_count;

        [SerializableField("rewardPoint", "寄付することによって自分が得られるポイント")]
        protected Int32 m_rewardPoint;

        [SerializableField("deadline", "締め切り")]
        protected DateTime m_deadline;

        /// <summary>
        /// Defaults to 1, and Donate takes this many of the item from the user per call.
        /// </summary>
        [SerializableField("donateUnit", "1回の寄付で渡すアイテムの個数")]
        protected Int32 m_donateUnit = 1;

        //-----------------------------------------------------------------------

        public SocialExchangeModel()
        { }

        //! id
        public Int64 id
        {
            get { return m_id; }
        }

        //! ユーザ情報 ( ユーザの名前とか買いたい場合はこれ )
        public UserRelationshipModel user
        {
            get { return m_user; }
        }

        //! 要求しているアイテムのID
        public ItemDef item
        {
            get { return this.m_item.Value; }
        }

        //! 1回の寄付で渡すアイテムの個数
        public Int32 donateUnit
        {
            get { return this.m_donateUnit; }
        }

        //! 現在までに受け取っている寄付の回数
        public Int32 current
        {
            get { return m_current; }
            set { m_current = value; }
        }

        //! 最大受け取れる寄付回数
        public Int32 max
        {
            get { return m_max; }
        }

        //! この要求に対して自分が寄付できる残り回数
        public Int32 count
        {
            get { return m_count; }
        }

        //! 寄付することによって自分が得られるポイント
        public Int32 rewardPoint
        {
            get { return m_rewardPoint; }
        }

        //! 締め切り
        public DateTime deadline
        {
            get { return m_deadline; }
        }

        //! 寄付する
        public Boolean Donate(UserModel user, SocialExchangeInfoModel root)
        {
            // Returns true only when this donation filled the point pool. The donated items are
            // taken from the user in either case.
            var isCompleted = false;

            //情報更新
            this.m_count--;
            // Together with the decrement above, this leaves one fewer donation for this user and
            // one more received by the request.
            this.m_current++;
            root.currentPoint += this.rewardPoint;

            //ポイントがたまった
            if (root.currentPoint >= root.maxPoint)
            {
                //アイテムなら
                var itemReward = root.pointReward as ItemReward;
                // Item and building rewards get the number of whole pools filled as their
                // quantity, and other reward types are left unchanged.
                if (itemReward != null)
                {
                    // For example, 80 points plus 50 gives 130 against a max of 100. The quantity
                    // becomes 1, and the remaining 30 stays in the pool for the next fill, while
                    // 250 would give 2.
                    itemReward.value = (XorInt)(root.currentPoint / root.maxPoint);
                }

                //建物なら
                var buildingReward = root.pointReward as BuildingReward;
                if (buildingReward != null)
                {
                    buildingReward.value = (XorInt)(root.currentPoint / root.maxPoint);
                }

                //余りポイントを残留
                root.currentPoint %= root.maxPoint;
                isCompleted = true;
            }

            //ユーザからアイテム減算
            user.items.Sub(item, (UInt32)this.m_donateUnit);

            return isCompleted;
        }

    }
}
