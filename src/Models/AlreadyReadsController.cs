/*
 * Keeps a set of ids per kind in memory and mirrors each set into PlayerPrefs as a comma-joined
 * string, under the prefix plus the kind. A kind's set is loaded lazily on its first Add or
 * Contains and then cached for the life of the process. Add writes and saves only when the id is
 * new.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace President.Models
{
    /// <summary>
    /// Remembers which master rows the player has already looked at, per kind of row
    /// (e.g. "MissionDef"), so that the others can be shown as new. Kept in the player prefs.
    /// </summary>
    public class AlreadyReadsController
    {
        const string KEY_PREFIX = "AlreadyReads.";

        static AlreadyReadsController s_instance;
        public static AlreadyReadsController Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = new AlreadyReadsController();
                }
                return s_instance;
            }
        }

        Dictionary<string, HashSet<int>> m_reads = new Dictionary<string, HashSet<int>>();

        public void Add(string kind, int id)
        {
            var ids = Get(kind);
            if (ids.Add(id))
            {
                // The whole set is rewritten each time; for example, ids 3 and 7 are stored as
                // both numbers joined by a comma.
                PlayerPrefs.SetString(KEY_PREFIX + kind, string.Join(",", ids.Select(x => x.ToString()).ToArray()));
                PlayerPrefs.Save();
            }
        }

        public bool Contains(string kind, int id)
        {
            return Get(kind).Contains(id);
        }

        HashSet<int> Get(string kind)
        {
            HashSet<int> ids;
            if (!m_reads.TryGetValue(kind, out ids))
            {
                ids = new HashSet<int>();
                // A missing or empty pref splits into one empty piece, which fails TryParse, so
                // the result is an empty set. Any other unparsable piece is skipped.
                foreach (var s in PlayerPrefs.GetString(KEY_PREFIX + kind, string.Empty).Split(','))
                {
                    int id;
                    if (int.TryParse(s, out id))
                    {
                        ids.Add(id);
                    }
                }
                m_reads[kind] = ids;
            }
            return ids;
        }
    }
}
