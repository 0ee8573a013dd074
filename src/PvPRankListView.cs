/*
 * Shows a ranked list of tabs, one per user, or one per team in team mode using that team's first
 * user. Initialize rebuilds the tabs, stacking them downward by their heights, subscribes to every
 * user's events and snaps them into order. A CHANGE_RANK event only raises a flag. Update waits
 * until PopulationVisualizationController is idle, then after 0.1 s re-sorts by current people and
 * animates each tab to its new slot. Move picks MoveUp when a tab's new depth is greater than its
 * old one, meaning it climbed the list, and MoveDown otherwise.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using President.Models;
using President.Grid;
using President.Tweening;

public class PvPRankListView : MonoBehaviour
{
    static Logger logger = new Logger("pvp");

    [SerializeField]
    private PvPRankTab m_playerTabPrefab;

    [SerializeField]
    private PvPRankTab m_otherTabPrefab;

    private List<PvPRankTab> tabs = new List<PvPRankTab>(4);

    /// <summary>
    /// Each tab's local position at creation is recorded here.
    /// </summary>
    private List<Vector3> basePositions = new List<Vector3>();

    private Session m_session;

    public PvPRankTab PlayerRankTab
    {
        get { return m_playerTabPrefab; }
    }

    UserModel player
    {
        get { return m_session.user; }
    }

    public void Initialize(Session session)
    {
        m_session = session;

        DeleteTabs();

        if (session.isTeamMulti)
            CreateTabsForTeam();
        else
            CreateTabs();

        foreach (var user in m_session.allUsers)
            user.OnEvent += OnUserEvent;

        // The immediate pass snaps the tabs into order and sets each tab's depth, which later
        // moves compare against.
        UpdatePositions(true);
    }

    public void Cleanup()
    {
        DeleteTabs();
    }

    private void DeleteTabs()
    {
        foreach (var tab in tabs)
            Destroy(tab.gameObject);
        tabs.Clear();
    }

    public PvPRankTab SearchTab(UserModel user)
    {
        foreach (var e in tabs)
        {
            // A team tab matches any member of its team as well as the user itself.
            if (e.user.IsSameUserOrTeam(user))
                return e;
        }

        return null;
    }

    bool m_updatePositions = false;

    void CreateTab(UserModel user, bool isMine, ref float position, ref float depth, bool isTeam)
    {
        PvPRankTab tab;

        if (isMine)
            tab = (PvPRankTab)Instantiate(m_playerTabPrefab);
        else
            tab = (PvPRankTab)Instantiate(m_otherTabPrefab);

        tab.transform.parent = transform;

        tab.Initialize(user, isMine, isTeam);

        // Positions add up heights, so with 50-unit tabs the first sits at -50 and the second at
        // -100.
        position += tab.height;

        // Creation depths count down from 0, but the immediate update afterwards replaces them
        // with Count down to 1.
        tab.transform.localPosition = new Vector3(0, -position, depth--);

        basePositions.Add(tab.transform.localPosition);

        tabs.Add(tab);
    }

    void CreateTabs()
    {
        var position = 0.0f;
        var depth = 0.0f;

        foreach (var e in m_session.allUsers)
        {
            CreateTab(e, e.IsSameUser(m_session.user), ref position, ref depth, false);
        }
    }

    void CreateTabsForTeam()
    {
        var position = 0.0f;
        var depth = 0.0f;

        var finds = Session.current.allTeams;
        foreach (var e in finds)
        {
            var mine = m_session.user.IsSameTeam(e);
            // The tab is shown for the team's first user; this is null when the team has no users.
            var target = e.users.Select(x => x.GetValue(Session.current)).FirstOrDefault();
            CreateTab(target, mine, ref position, ref depth, true);
        }
    }	

    void OnUserEvent(UserModel.Event e)
    {
        if (e.type == UserModel.EventType.CHANGE_RANK)
            m_updatePositions = true;
    }

    void Update()
    {
        if (m_updatePositions)
        {
            if (PopulationVisualizationController.Instance.IsIdle())
            {
                m_updatePositions = false;
                // Stopping running coroutines halts half-finished moves, so the new moves start
                // from wherever the tabs stopped.
                StopAllCoroutines();
                Invoke("_UpdatePositions", 0.1f);
            }
        }
    }

    void _UpdatePositions()
    {
        UpdatePositions();
    }

    void UpdatePositions(bool immediately = false)
    {
        tabs.Sort((PvPRankTab x, PvPRankTab y) =>
        {
            // The sort is descending by current people in steps of 10: 200 against 150 gives 5,
            // placing y first, while 125 against 118 gives 0 and the pair counts as equal.
            var diff = (TeamModel.GetCurrentPeople(y.user) - TeamModel.GetCurrentPeople(x.user)) / 10;
            return (int)diff;
        });

        // Depth counts down from Count, so tabs higher in the list get a larger z.
        var depth = tabs.Count;
        var position = 0.0f;

        foreach (var e in tabs)
        {
            position += e.height;
            if (Session.current.isTeamMulti)
            {
                var rank = 0;
                var team = Session.current.GetTeam(e.user);
                // Without a team, the tab shows rank 0.
                if (team != null)
                    rank = team.rank;
                Move(e, -position, depth, rank, immediately);
            }
            else
            {
                Move(e, -position, depth, e.user.rank, immediately);
            }
            depth--;
        }
    }

    void Move(PvPRankTab tab, float position, int depth, int toRank, bool immediately)
    {
        if (immediately)
        {
            tab.transform.localPosition = new Vector3(0, position, depth);
            tab.SetRank(toRank);
        }
        else if (depth > tab.depth)
            StartCoroutine(MoveUp(tab, position, depth, toRank));
        else
            StartCoroutine(MoveDown(tab, position, depth, toRank));

        // The new depth is stored after the direction is chosen, so the next update compares
        // against this one.
        tab.depth = depth;
    }

    IEnumerator MoveUp(PvPRankTab tab, float position, int depth, int rank)
    {
        // The scale pop (0.15 s up, 0.15 s down) and the 0.3 s move run together.
        var scaling = this.Tween<float>(
            from: 1, to: 1.2f, interval: 0.15f,
            action: (float v) => tab.transform.localScale = new Vector3(v, v, v),
            method: Methods.linear);
        var moving = this.Tween<float>(
            from: tab.transform.localPosition.y, to: position, interval: 0.3f,
            action: (float v) => tab.transform.localPosition = new Vector3(0, v, rank * 120),
            method: Methods.linear);

        yield return scaling.instruction;

        scaling = this.Tween<float>(
            from: 1.2f, to: 1, interval: 0.15f,
            action: (float v) => tab.transform.localScale = new Vector3(v, v, v),
            method: Methods.linear);

        yield return scaling.instruction;
        yield return moving.instruction;

        // After the tweens the tab snaps to the exact position and depth, and only then shows its
        // new rank.
        tab.transform.localPosition = new Vector3(0, position, depth);
        tab.SetRank(rank);
    }

    IEnumerator MoveDown(PvPRankTab tab, float position, int depth, int rank)
    {
        // Downward moves get an easeInOutBack move and no scale pop.
        var moving = this.Tween<float>(
            from: tab.transform.localPosition.y, to: position, interval: 0.3f,
            action: (float v) => tab.transform.localPosition = new Vector3(0, v, rank * 120),
            method: Methods.easeInOutBack);

        yield return moving.instruction;

        tab.transform.localPosition = new Vector3(0, position, depth);
        tab.SetRank(rank);
    }
}
