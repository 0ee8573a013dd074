/*
 * Builds a population leaderboard from a list of users and keeps it sorted as the local user's
 * buildings change. The public constructor treats the first user as the owner and subscribes to
 * their building events. Each event re-runs Recalculate, which recomputes every user's population,
 * re-sorts and renumbers the entries. The protected constructor takes ranks and people from ranked
 * models as given and never re-sorts. Dispose detaches the event handler and disposes each entry.
 */
#region

using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using President.Models;
using UnityEngine;

#endregion

namespace President.ViewModels
{
    public class RankingViewModel : ViewModel
    {
        private Buildings m_buildings;

        public RankingViewModel(IEnumerable<UserModel> users)
        {
            hasInfo = true;
            var mine = users.FirstOrDefault();
            if (mine != null)
            {
                m_buildings = mine.buildings;
                // Kept so Dispose can unsubscribe; only the first user's building changes trigger
                // a re-rank.
                m_buildings.OnEvent += HandleEvent;
            }

            entries = users.Select(x => new RankingEntryViewModel(x)).ToList();
            Recalculate();
        }

        protected RankingViewModel(IEnumerable<RankedUserModel> users, bool hasInfo = true, bool hasNext = true)
        {
            this.hasInfo = hasInfo;
            // Set returns the entry itself, so each entry is created and filled in one expression.
            entries      = users.Select(x => { var vm = new RankingEntryViewModel(x); return vm.Set(x.rank, x.people);}).ToList();
        }

        public bool hasInfo { get; private set; }

        public Command  OnInfo = new Command(() => { });
        public Command  OnNext = new Command(() => { });

        public List<RankingEntryViewModel> entries { get; private set; }

        void Recalculate()
        {
            foreach (var entry in entries)
            {
                entry.model.RecalculatePopulation();
            }

            // Sorts by current people, highest first. List.Sort is not stable, so tied users may
            // swap order, and each tied user still gets a distinct rank.
            entries.Sort((x, y) => y.model.population.currentPeople.CompareTo(x.model.population.currentPeople));
            for (int i = 0; i < entries.Count; i++)
            {
                var entry = entries[i];
                entry.people = (int)entry.model.population.currentPeople;
                // Ranks are 1-based positions in the sorted list.
                entry.rank   = i + 1;
                entry.SetDirty();
            }
        }

        void HandleEvent(Buildings.Event evt)
        {
            Recalculate();
        }

        public override void Dispose()
        {
            if (m_buildings != null)
            {
                m_buildings.OnEvent -= HandleEvent;
            }

            // Null entries are skipped so one missing entry does not stop the others from being
            // disposed.
            foreach (var entry in entries)
            {
                if (entry == null)
                {
                    continue;
                }

                entry.Dispose();
            }
        }
    }

    public class RankingEntryViewModel : ViewModel
    {
        /// <summary>
        /// Set only by the UserModel constructor; Recalculate relies on it, so ranked entries must
        /// not be recalculated.
        /// </summary>
        public UserModel        model       { get; private set;}
        public RankedUserModel  modelRanked { get; private set;}
        public UserViewModel    user        { get; private set;}

        public int              rank        { get; set; }
        public long             people      { get; set; }

        public bool             isMyUser    = false;
        public bool isMale         = true;
        /// <summary>
        /// Only users who are neither the local user nor already followed can be followed.
        /// </summary>
        public bool IsFollowable   { get { return !isMyUser && !user.isFollower; } }

        public RankingEntryViewModel(UserModel user)
        {
            model   = user;
            this.user = new UserViewModel(user);
            isMyUser = Session.current.user.id == this.user.userId;
            // passportId 1 is treated as male; any other value makes this false.
            isMale   = user.passport.passportId == 1;
        }

        public RankingEntryViewModel(RankedUserModel user)
        {
            modelRanked = user;
            this.user = new UserViewModel(user);
            isMyUser = Session.current.user.id == this.user.userId;
            isMale   = user.passport.passportId == 1;
        }

        public RankingEntryViewModel Set(int rank, long people)
        {
            this.rank   = rank;
            this.people = people;
            return this;
        }

        public override void Dispose()
        {
            base.Dispose();
            if (user != null) { user.Dispose(); }
        }
    }
}
