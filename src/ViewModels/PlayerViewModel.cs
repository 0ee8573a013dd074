/*
 * Wraps one ranking entry for a player list and exposes display values derived from it, such as
 * rank text, podium flags and a rate icon. Only the item icon and the visit balloon flag can
 * change, and their setters call SetDirty afterwards. Select and visit actions are passed on to
 * subscribers through events, unless the entry belongs to the current session user.
 */
namespace President.ViewModels
{
    using President.Models;
    using System;
    using UnityEngine;

    public class PlayerViewModel : ViewModel
    {
        /// <summary>
        /// Set once in the constructor and never replaced, so every getter reads the entry's
        /// current values.
        /// </summary>
        private readonly UserRankModel m_model;
        /// <summary>
        /// Stays false until SetVisitBalloonState is called.
        /// </summary>
        private bool m_showVisitBalloon;

        /// <summary>
        /// プレイヤーを選択
        /// </summary>
        public event Action<ViewModel, Transform> OnSelectEvent;
        /// <summary>
        /// プレイヤーを訪問
        /// </summary>
        public event Action<UserRelationshipModel> OnVisitEvent;

        public PlayerViewModel(UserRankModel model)
        {
            m_model = model;
        }

        /// <summary>
        /// データ
        /// </summary>
        public UserRankModel model
        {
            get { return m_model; }
        }

        /// <summary>
        /// フォローの交換が可能か
        /// </summary>
        public bool isFollowExchange
        {
            // True only when the follow is mutual: the user both follows and is followed.
            get { return m_model.user.follow && m_model.user.follower; }
        }

        /// <summary>
        /// 順位
        /// </summary>
        public string order
        {
            // Ranks of zero or below show as the text UNRANKED; for example, rank 5 gives "5" and
            // rank 0 gives "UNRANKED".
            get { return (model.rank > 0) ? model.rank.ToString() : "UNRANKED"; }
        }

        /// <summary>
        /// 名前
        /// </summary>
        public string name
        {
            get { return m_model.user.name; }
        }

        /// <summary>
        /// コメント
        /// </summary>
        public string comment
        {
            get { return m_model.user.comment; }
        }

        /// <summary>
        /// 訪問者の写真
        /// </summary>
        public PassportModel visitor
        {
            get { return m_model.user.passport; }
        }

        public PassportModel passport
        {
            get { return m_model.user.passport; }
        }

        /// <summary>
        /// ランク
        /// </summary>
        public int rank
        {
            // Returns the user's level, not the list position held in model.rank.
            get { return m_model.user.level; }
        }

        /// <summary>
        /// ポイント
        /// </summary>
        public int point
        {
            get { return m_model.point; }
        }

        /// <summary>
        /// レートアイコン
        /// </summary>
        public SpriteRepresentation rateIcon
        {
            get { return SpriteRepresentation.Rate(m_model.user.rating.def.fileName); }
        }

        /// <summary>
        /// 1位か
        /// </summary>
        public bool is1st
        {
            // The podium flags read model.rank, so an unranked entry with rank 0 makes all three
            // false.
            get { return model.rank == 1; }
        }

        /// <summary>
        /// 2位か
        /// </summary>
        public bool is2nd
        {
            get { return model.rank == 2; }
        }

        /// <summary>
        /// 3位か
        /// </summary>
        public bool is3rd
        {
            get { return model.rank == 3; }
        }

        public bool visitable
        {
            // Always true, whatever the model holds.
            get { return true; }
        }

        public SpriteRepresentation itemIcon { get; private set; }

        public void SetItemIcon(SpriteRepresentation icon)
        {
            itemIcon = icon;
            // SetDirty is called after the assignment, so the change is signalled with the new
            // icon already in place.
            SetDirty();
        }

        public bool showVisitBalloon
        {
            get { return m_showVisitBalloon; }
        }

        /// <summary>
        /// 選択した時の処理
        /// </summary>
        /// <param name="obj"></param>
        public void OnSelect(GameObject obj)
        {
            // Comparing ids keeps the current user from selecting their own entry, and no event is
            // raised then.
            if (Session.current.user.id == model.user.id)
            {
                // 自分自身は選択できない
                return;
            }
            OnSelectEvent.SafeInvoke(this, obj.transform);
        }

        /// <summary>
        /// 訪問ボタンを押した時の処理
        /// </summary>
        public void OnVisit()
        {
            if (Session.current.user.id == model.user.id)
            {
                // 自分自身には訪問できない
                return;
            }
            // Visit subscribers get the user relationship model rather than the rank entry.
            OnVisitEvent.SafeInvoke(m_model.user);
        }

        public void SetVisitBalloonState(bool show)
        {
            m_showVisitBalloon = show;
            // SetDirty is called after the flag is stored, as with SetItemIcon.
            SetDirty();
        }
    }
}
