/*
 * Buffers events raised by a UserModel so they are handled one at a time rather than overlapping.
 * Initialize subscribes to the user, and HandleUserEvent enqueues the listed event types. A
 * LEVEL_UP event also re-sorts the queue so level-ups come ahead of the rest. While the locker is
 * locked, count reports 0 and Dequeue returns null, so consumers that poll count stop taking
 * events.
 */
#pragma warning disable 0219
#pragma warning disable 0414

using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using President.Models;

// イベントのキューイング処理を行います。
// 複数のイベントがかぶるのを防止する
namespace President.Grid {

public class EventQueue : ILockable {
    public Locker locker { get; private set; }

    private UserModel m_user;
    private Queue<EventHolder> m_queue = new Queue<EventHolder>();

    public EventQueue()
    {
        locker = new Locker().SetLabel("eventqueue");
    }

    /// <summary>
    /// Dispose runs first, so the previous user stops feeding this queue before the queue is
    /// cleared. A fresh Locker replaces the old one, which drops any lock that was held.
    /// </summary>
    public void Initialize(UserModel user, Missions missions)
    {
        Dispose();
        m_queue.Clear();
        m_user = user;
        m_user.OnEvent += HandleUserEvent;
        locker = new Locker().SetLabel("eventqueue");
    }

    /// <summary>
    /// Reporting 0 while locked lets a consumer loop on count and stop without a separate lock
    /// check.
    /// </summary>
    public int count
    {
        get
        {
            if(this.IsLocked()) {
                return 0;
            }
            return m_queue.Count;
        }
    }

    public EventHolder Dequeue()
    {
        if(locker.isLocked) {
            return null;
        }
        // Queue.Dequeue throws on an empty queue, and Peek below has no lock check and throws the
        // same way, so callers check count first.
        return m_queue.Dequeue();
    }

    public EventHolder Peek()
    {
        return m_queue.Peek();
    }

    public void Filter<T>(Func<T, bool> func)
    {
        m_queue.Filter(x => x.Match(func));
    }

    /// <summary>
    /// The holder goes to the back of the queue, behind every event already waiting.
    /// </summary>
    public void Postpone(EventHolder holder)
    {
        m_queue.Enqueue(holder);
    }

    public void Handle<T>(T evt)
    {
        m_queue.Enqueue(EventHolder.Create(evt));
    }

    /// <summary>
    /// Puts LEVEL_UP events ahead of all others. Events of the same kind compare equal.
    /// </summary>
    private Comparison<EventHolder> LevelUpComparison = (x, y) => {
        // If x is LEVEL_UP and y is not, false.CompareTo(true) returns -1, so x sorts first. A
        // null event counts as not LEVEL_UP.
        var ev_x = x.GetEvent<UserModel.Event>();
        var ev_y = y.GetEvent<UserModel.Event>();
        bool lv_x = ev_x != null && ev_x.type == UserModel.EventType.LEVEL_UP;
        bool lv_y = ev_y != null && ev_y.type == UserModel.EventType.LEVEL_UP;
        return lv_y.CompareTo(lv_x);
    };

    private void HandleUserEvent(UserModel.Event evt)
    {
        // Event types that are not listed here are dropped without being queued.
        if (evt.type == UserModel.EventType.LEVEL_UP) {
                Handle(evt);
                // The new event is enqueued first and then the whole queue is rebuilt in sorted
                // order, which moves it ahead of waiting non-level-up events.
                m_queue = new Queue<EventHolder>(m_queue.Sorted(LevelUpComparison).ToList());
        }
        else if (evt.type == UserModel.EventType.START_TUTORIAL) {
            Handle(evt);
        }
        else if (evt.type == UserModel.EventType.FINISH_MISSION) {
            Handle(evt);
        }
        else if (evt.type == UserModel.EventType.TROUBLE_REWARD) {
            Handle(evt);
        }
        else if (evt.type == UserModel.EventType.TROUBLE_ALL_REWARD) {
            Handle(evt);
        }
        else if (evt.type == UserModel.EventType.HUNT_COMPLETE) {
            Handle(evt);
        }
        else if (evt.type == UserModel.EventType.SKILL_INVOKE) {
            Handle(evt);
        }
        else if (evt.type == UserModel.EventType.CAPTURE_FIRST) {
            Handle(evt);
        }
        else if (evt.type == UserModel.EventType.CAPTURE_AMOUNT) {
            Handle(evt);
        }
        else if (evt.type == UserModel.EventType.CAPTURE_GENRE_COMPLETE) {
            Handle(evt);
        }
        else if (evt.type == UserModel.EventType.CAPTURE_ALL_COMPLETE) {
            Handle(evt);
        }
        else if (evt.type == UserModel.EventType.REQUEST_UPDATE_RESERVED_STORAGE) {
            Handle(evt);
        }
        else if (evt.type == UserModel.EventType.REQUEST_MULTI_EVENT_MESSAGE) {
            Handle(evt);
        }
        else if (evt.type == UserModel.EventType.STARCOIN_RANKING_REWAD) {
            Handle(evt);
        }
        else if (evt.type == UserModel.EventType.SHOW_REMODEL_COMPLETE) {
            Handle(evt);
        }
        else if (evt.type == UserModel.EventType.SHOW_PVP_LIST) {
            Handle(evt);
        }
        else if (evt.type == UserModel.EventType.SHOW_CRAFT_LABO)
        {
            Handle(evt);
        }
    }

    private void Dispose()
    {
        if(m_user != null) {
            m_user.OnEvent -= HandleUserEvent;
            m_user = null;
        }
    }
}

} // namespace President.Grid
