/*
 * Shows another player's profile reached from the ranking: a rank label, name, rating icon,
 * passport and a mutual-follow flag. OnTravel does nothing until it is assigned.
 */
using President.Models;

namespace President.ViewModels
{
    public class StarCoinRankingVisitorViewModel : ViewModel
    {
        private UserInfoModel m_model;

        public Command OnTravel = () =>
        {

        };

        public StarCoinRankingVisitorViewModel(UserInfoModel model)
        {
            m_model = model;

        }
        //ランク
        public string rank
        {
            get
            {
                // Rank 12 reads as "Rank 12".
                return "Rank " + m_model.rank;
            }
        }
        //名前
        public string name
        {
            get
            {
                return m_model.name;
            }
        }

        public SpriteRepresentation rateIcon
        {
            get
            {
                return SpriteRepresentation.Rate(m_model.rate.fileName);
            }
        }
        //コメント
        public string comment
        {
            get
            {
               
                return string.Empty;
            }
        }

        public PassportModel visitor
        {
            get
            {
                return m_model.passport;
            }
        }

        public bool follow
        {
            get
            {              
                // True only when the model has both follow and follower set, meaning the follow
                // goes both ways.
                return (m_model.follow && m_model.follower);
            }
        }
        
    }

}
