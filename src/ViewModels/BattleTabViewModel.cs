/*
 * Presents one tournament as display strings and flags for a button on the battle progress screen.
 * Each value is computed from the wrapped TournamentModel at read time, with localized text for
 * the player count and formatted time limit and end date.
 */
using System;
using System.Text;
using Message;
using President.Models;

namespace President.ViewModels
{
    /// <summary>
    /// バトル進行画面で現れるボタンです。
    /// </summary>
    public class BattleTabViewModel : ViewModel
    {
        private TournamentModel m_model;

        public Command OnPlay = () => { };
        public Command OnInfo = () => { };

        public BattleTabViewModel( TournamentModel model,  ViewModel parent) : base(parent)
        {
            m_model = model;
        }

        public TournamentModel model
        {
            get { return m_model; }
        }

        public string name
        {
            get { return m_model.name; }
        }

        public bool isNew
        {
            // Hard-coded: no tab is ever flagged as new.
            get { return false; }
        }

        public string people
        {
            // Joins the number with the localized people suffix, e.g. maxPlayers 4 gives "4"
            // followed by that suffix.
            get { return m_model.maxPlayers + GameString.GetString(Common_msg.PEOPLE); }
        }

        public string timelimit
        {
            get { return LanguageHelper.FormatTimeSpan(m_model.time, 3); }
        }

        public bool isPlaylimit
        {
            // An unset endAt (default DateTime) means no play deadline, so playlimit is only
            // meaningful when this is true.
            get { return m_model.endAt != default(DateTime); }
        }

        public string playlimit
        {
            get { return LanguageHelper.FormatDateTime(m_model.endAt); }
        }

        public int coin
        {
            get { return m_model.coin; }
        }

        public SpriteRepresentation image
        {
            get { return SpriteRepresentation.Common(m_model.fileName); }
        }

        public bool isTutorial
        {
            // A non-null instruction key marks a tutorial tournament.
            get { return m_model.instructionKey != null; }
        }

        public bool isNpc
        {
            get { return m_model.isPractice; }
        }
    }
}
