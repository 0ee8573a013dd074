/*
 * Drives the battle screen's panels from a single state value: the List, Preview, Select and Input
 * flags each match one state, and the Room state is split by the selected tournament's format into
 * 1on1, 2on2, 3on3, 1on3 or a generic room. The rank image and name come from the constructor's
 * user, while the rating progress numbers are read from Session.current.self.
 */
using System.Collections.Generic;
using President.Models;

namespace President.ViewModels
{
    public class BattleViewModel : BasicViewModel 
    {
        private UserModel m_user;

        public enum BattleViewState
        {
            List,
            Preview,
            Select,
            Input,
            Room,
        }
        public BattleViewState state;

        public TournamentModel selectedTournament { get; set; }

        public bool isEnableList { get { return state == BattleViewState.List; } }
        public bool isEnablePreview { get { return state == BattleViewState.Preview; } }
        public bool isEnableSelect { get { return state == BattleViewState.Select; } }
        public bool isEnableInput { get { return state == BattleViewState.Input; } }
        /// <summary>
        /// Generic room fallback: true only in Room state when none of the four format-specific
        /// flags applies.
        /// </summary>
        public bool isEnableRoom { get { return state == BattleViewState.Room && !isEnableRoomFor1on1 && !isEnableRoomFor2on2 && !isEnableRoomFor3on3 && !isEnableRoomFor1on3; } }
        /// <summary>
        /// The state check runs first and &amp;&amp; short-circuits, so selectedTournament is only
        /// touched in Room state; it must be set before state becomes Room, or these calls
        /// dereference null.
        /// </summary>
        public bool isEnableRoomFor1on1 { get { return state == BattleViewState.Room && selectedTournament.Is1on1(); } }
        public bool isEnableRoomFor2on2 { get { return state == BattleViewState.Room && selectedTournament.Is2on2(); } }
        public bool isEnableRoomFor3on3 { get { return state == BattleViewState.Room && selectedTournament.Is3on3(); } }
        public bool isEnableRoomFor1on3 { get { return state == BattleViewState.Room && selectedTournament.Is1on3(); } }

        bool m_isEnableClose = true;
        public bool isEnableClose
        {
            get { return m_isEnableClose; }
            set { m_isEnableClose = value; }
        }

        public bool isBlockerActive { get; set; }       // 見た目上は非表示で操作をブロックしたいとき


        public BattleViewModel(UserModel user) : base(null)
        {
            m_user = user;
        }

        public Command OnForwardWithFriends = () => { };

        public SpriteRepresentation rateImage
        {
            get { return SpriteRepresentation.Rate(m_user.rating.def.fileNameBig); }
        }

        public string rateName
        {
            get { return m_user.rating.def.name + m_user.rating.def.className; }
        }

        /// <summary>
        /// Fraction of the way from the current rating band's downPoint to its upPoint, e.g.
        /// downPoint 100, upPoint 300 and point 200 give 100 / 200 = 0.5; no rating yields 0, and
        /// the float cast makes the division fractional.
        /// </summary>
        public float rateCurProd
        {
            get
            {
                if (Session.current.self.rating == null) {
                    return 0f;
                }
                var base_point = Session.current.self.rating.def.upPoint - Session.current.self.rating.def.downPoint;
                var cur_point = Session.current.self.rating.point - Session.current.self.rating.def.downPoint;
                return cur_point / (float)base_point;
            }
        }

        /// <summary>
        /// Slider maximum paired with the fraction from rateCurProd.
        /// </summary>
        public float rateMaxProd
        {
            get { return 1f; }
        }

        public string rateCurrentPoint
        {
            get {
                if (Session.current.self.rating == null) {
                    return "0";
                }
                return Session.current.self.rating.point.ToString();
            }
        }

        public string rateNextPoint
        {
            get {
                if (Session.current.self.rating == null) {
                    return "0";
                }
                return Session.current.self.rating.def.upPoint.ToString();
            }
        }
    }
}
