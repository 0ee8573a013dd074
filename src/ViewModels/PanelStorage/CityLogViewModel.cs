/*
 * Builds the city log panel from a CityLogModel. CityLogViewModel wraps each log in a
 * CityLogElementViewModel, in reverse order, and exposes the banner path and the close, banner and
 * visit events. Each element formats its log's time, message, category sprite name, and icon name
 * and scale. OnVisit on an element goes back to the parent, which raises OnVistFriend with that
 * log.
 */
using System;
using System.Collections.Generic;
using Message;
using President.Models;

namespace President.ViewModels.PanelStorage
{
    public class CityLogViewModel : ViewModel
    {
        public event Command OnClose;
        public event Command OnBanner;
        public event Action<LogModel> OnVistFriend;

        private List<CityLogElementViewModel>	m_elements = new List<CityLogElementViewModel>();

        private CityLogModel m_model;
        
        public CityLogViewModel( CityLogModel model )
        {
            m_model = model;

            foreach(var log in m_model.logs )
            {
                // Inserting at index 0 reverses the model order, so the last log becomes the first
                // element.
                m_elements.Insert(0, new CityLogElementViewModel( log, this ));
            }
        }

        public List<CityLogElementViewModel> logs { get { return m_elements; } }
        public string banner { get { return m_model.bannerPath; } }

        public void OnVisit(LogModel model)
        {
            OnVistFriend.SafeInvoke(model);
        }
    }

    public class CityLogElementViewModel : ViewModel
    {
        public CityLogViewModel	m_parent;       
        public LogModel	m_model;

        public CityLogElementViewModel(LogModel model, CityLogViewModel parent)
        {
            m_parent = parent;
            m_model = model;
        }

        public string time {
            get {
                // Converted to local time and written as year.MM.dd HH:mm, wrapped in the log's
                // color tag.
                DateTime local = m_model.time.ToLocalTime();
                string c = local.Year.ToString() + "." + local.Month.ToString("D2") + "." + local.Day.ToString("D2") + " " + local.Hour.ToString("D2") + ":" + local.Minute.ToString("D2");
                return string.Format("<color={0}>{1}</color>", m_model.timeColorTag, c);
            }
        }

        public string timeBefore
        {          
            get {                
                // Picks one unit by size. Under one minute, including a log time in the future, it
                // shows the seconds text. Below an hour, a day and beyond, it shows the whole-unit
                // component, so 90 minutes shows Hours = 1.
                TimeSpan span = TimeProvider.time - m_model.time;                
                if (span < TimeSpan.FromMinutes(1))
                {                    
                    return ColoredTime(GameString.GetString(Common_msg.PLAYLOG_SECONDS));
                }
                else if(span < TimeSpan.FromHours(1))
                {
                    return ColoredTime(string.Format(GameString.GetString(Common_msg.PLAYLOG_MINUTES), span.Minutes));                    
                }
                else if(span < TimeSpan.FromDays(1))
                {
                    return ColoredTime(string.Format(GameString.GetString(Common_msg.PLAYLOG_HOURS), span.Hours));                    
                }
                else
                {
                    return ColoredTime(string.Format(GameString.GetString(Common_msg.PLAYLOG_DAYS), span.Days));                    
                }
            }
        }

        private string ColoredTime( string t )
        {
            return string.Format("<color={0}>{1}</color>", m_model.timeColorTag, t);
        }

        public string message {
            // Turns each "<br>" in the message into a newline.
            get { return m_model.message.Replace("<br>", "\n"); }                    
        }

        public string category
        {
            get
            {
                // Each known category maps to a sprite name; FRIEND, for example, gives
                // "CB_UI_Text_LogFriend_A_001". Any other category returns null.
                switch (m_model.category)
                {
                    case LogCategory.FRIEND:
                        return CreateCategoryIconName("Friend");
                    case LogCategory.PANIC:
                        return CreateCategoryIconName("Panic");
                    case LogCategory.NEWS:
                        return CreateCategoryIconName("News");
                    case LogCategory.EVENT:
                        return CreateCategoryIconName("Event");
                    case LogCategory.MATCHING:
                        return CreateCategoryIconName("Maching");
                    default:
                        return null;
                        
                }
            }
        }

        private string CreateCategoryIconName(string name)
        {
            return "CB_UI_Text_Log" + name + "_A_001";
        }

        public string icon
        {
            get
            {
                // CAT and GOLDMINE use gauge sprites, while CRIME, FIRE and PLAGUE use sign
                // sprites; FIRE, for example, gives "CB_UI_Sign_Fire01_A_001". Any other icon
                // returns null.
                switch( m_model.icon)
                {
                    case LogIcon.CAT:
                        return CreateIconName("10");
                    case LogIcon.GOLDMINE:
                        return CreateIconName("11");
                    case LogIcon.CRIME:
                        return CreateSignName("Crime");
                    case LogIcon.FIRE:
                        return CreateSignName("Fire");
                    case LogIcon.PLAGUE:
                        return CreateSignName("Plague");
                    default:
                        return null;
                }
            }
        }

        private string CreateIconName(string name)
        {
            return "CB_UI_Icon_gauge_" + name + "_A_001";
        }

        private string CreateSignName(string name)
        {
            return "CB_UI_Sign_" + name + "01_A_001";
        }

        public float iconScale
        {
            get
            {
                // The scale matches the sprite family: 0.5 for gauge icons, 0.36 for signs and 1.0
                // for anything else.
                switch (m_model.icon)
                {
                    case LogIcon.CAT:
                    case LogIcon.GOLDMINE:
                        return 0.5f;
                    case LogIcon.CRIME:
                    case LogIcon.FIRE:
                    case LogIcon.PLAGUE:
                        return 0.36f;
                    default:
                        return 1.0f;
                }
            }
        }

        /// <summary>
        /// Compares only with NONE, so an icon value outside the switch reports true here while
        /// icon returns null.
        /// </summary>
        public bool hasIcon { get { return m_model.icon != LogIcon.NONE;  } }
        /// <summary>
        /// A log that carries a user entry counts as a visitor log, and OnVisit passes it up to the
        /// parent.
        /// </summary>
        public bool isVisitor { get { return m_model.user != null; } }

        public void OnVisit()
        {
            m_parent.OnVisit( m_model );
        }
    }
}
