using System;
using President;

/// <summary>
/// Decides whether the GameUI elements of one behaviour are shown. Locking it hides them (a
/// state or the tutorial locks what it does not want); forceUnlocked shows them whatever the
/// locks say, as long as the GameUI itself is shown. Process applies a change only when the decision changes.
/// </summary>
public class VisibilityController : ILockable
{
	private GameUIElement.Behaviour m_behaviour;
	private Locker m_locker;
	private bool? m_shown;

	public VisibilityController(GameUIElement.Behaviour behaviour)
	{
		m_behaviour = behaviour;
		m_locker = new Locker().SetLabel(behaviour.ToString());
	}

	public GameUIElement.Behaviour behaviour { get { return m_behaviour; } }

	public Locker locker { get { return m_locker; } }

	public bool isLocked { get { return m_locker.isLocked; } }

	public bool forceUnlocked { get; set; }

	public void Lock()
	{
		m_locker.Lock();
	}

	public void Unlock()
	{
		m_locker.Unlock();
	}

	/// <summary>
	/// visible is false while the whole GameUI is hidden. apply gets the new visibility when it
	/// changes; nothing changes while GameUIElement.AnimatingLock is held.
	/// </summary>
	public void Process(bool visible, Action<bool> apply)
	{
		if (GameUIElement.AnimatingLock.isLocked)
		{
			return;
		}
		var show = visible && (forceUnlocked || !isLocked);
		if (m_shown != show)
		{
			m_shown = show;
			apply(show);
		}
	}
}
