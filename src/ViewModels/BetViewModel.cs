/*
 * Runs a two-step bet panel: the user first picks team 1 or 2, which switches to the betting step,
 * then sets a bet as a 0 to 1 fraction of the chip count captured at construction. Every state
 * change calls SetDirty so the view refreshes; OnBack returns to team selection while keeping the
 * last chosen team.
 */
using System.Linq;
using President.Models;

namespace President.ViewModels
{
    public class BetViewModel : ViewModel
    {
        public event Command OnBet;
        public event Command OnChangeSpeed;

        private BetInfo m_betInfo;
        private UserModel m_user;
        private bool m_isSelectingTeam = true;
        private int m_speed = 1;
        private int m_selectedTeam; // 0=未選択/1=team1/2=team2
        private float m_currentRate;
        /// <summary>
        /// Snapshot of user.chip taken in the constructor; later chip changes are not reflected in
        /// coinsBetInt.
        /// </summary>
        private long m_maxCoin;
        private bool m_isReadyForBet;
        private bool m_isOpened;


        public BetViewModel(BetInfo betInfo, UserModel user)
        {
            m_betInfo = betInfo;
            m_user = user;
            m_maxCoin = user.chip;
        }

        public float team1Odds
        {
            get
            {
                return m_betInfo.team1Odds;
            }
        }

        public float team2Odds
        {
            get
            {
                return m_betInfo.team2Odds      ;
            }
        }

        public bool isSelectingTeam{get{ return m_isSelectingTeam; } }
        public bool isBetting { get { return !m_isSelectingTeam; } }

        public string title
        {
            get
            {
                if(isSelectingTeam) { return "どちらに賭けますか？"; }
                else {
                    // Any value other than 1 reads as blue, so team 1 is green and team 2 is blue.
                    return string.Format("{0}チームにいくら賭けますか？", (selectedTeam != 1)?"ブルー":"グリーン");
                }
            }
        }

        public int selectedTeam
        {
            get { return m_selectedTeam; }
        }

        public bool isReadyForBet
        {
            get { return m_isReadyForBet; }
            set { m_isReadyForBet = value; SetDirty(); }
        }

        public bool isOpened{
            get {return m_isOpened;}
            set{ m_isOpened = value; SetDirty(); }
        }

        public string coinsBet
        {
            get { return coinsBetInt.ToString(); }
        }

        public long coinsBetInt
        {
            // Rate times the chip snapshot, rounded via Round.ToLong; e.g. rate 0.3 with 1000
            // chips gives 300.
            get { return Round.ToLong(m_currentRate * m_maxCoin); }
        }

        public float betCurrentRate
        {
            get { return m_currentRate; }
        }
        
        public float betMaxRate { get { return 1.0f; } }

        public string speedText { get{ return string.Format("x{0}", m_speed); } }

        public void SetSpeed(int speed)
        {
            m_speed = speed;
            SetDirty();
        }

        public void OnBetUp()
        {
            // Steps by 0.1 with a ceiling of 1; OnBetDown mirrors this with a floor of 0, while
            // OnSlideRate itself applies no clamp.
            OnSlideRate(UnityEngine.Mathf.Min(1,m_currentRate+0.1f));
        }

        public void OnBetDown()
        {
            OnSlideRate(UnityEngine.Mathf.Max(0, m_currentRate - 0.1f));
        }

        public void OnSelectTeam1()
        {
            OnSelectTeam(1);
        }

        public void OnSelectTeam2()
        {
            OnSelectTeam(2);
        }

        public void OnSlideRate(float val)
        {
            m_currentRate = val;
            SetDirty();
        }

        public void OnSliderPress()
        {

        }

        public void OnSliderRelease(){
            
        }



        private void OnSelectTeam(int index)
        {
            m_selectedTeam = index;
            m_isSelectingTeam = false;
            SetDirty();
        }

        public void OnBack()
        {
            m_isSelectingTeam = true;
            SetDirty();
        }

        public void OnToggle()
        {
            // Goes through the isOpened setter so the flip also calls SetDirty.
            isOpened = !isOpened;
        }
    }
}
