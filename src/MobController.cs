using System;
using System.Collections.Generic;
using System.Linq;
using President;
using President.Grid;
using President.Models;
using President.Models.Defs;
using President.Grid.BuildingHandlers;
using UnityEngine;

/// <summary>
/// Keeps the mobs (walking characters) of the city: creates them from MobDefs at a building,
/// removes, hides and shows them, and passes what happens to them (taps, balloons) on as
/// MobEvents to listeners and to the missions of the current user.
/// </summary>
public class MobController : Singleton<MobController>
{
	private static Logger logger = new Logger("grid.mob_controller");

	/// <summary>
	/// Something that happened to one mob.
	/// </summary>
	public class MobEvent
	{
		public enum Type
		{
			TAP,
			LONG_TAP,
			THOUGHT,
			RECOVER_STALL,
			OPEN_BALLOON,
			CLOSE_BALLOON,
			TRAVEL,
			HUNT_HELP,
			DESTROY,
		}

		public MobEvent(Mob mob, Type type)
		{
			this.mob = mob;
			this.type = type;
		}

		public Mob mob { get; private set; }
		public Type type { get; private set; }
	}

	public Mob MobPrefab;
	public Texture DefaultTexture;
	public Shader DefaultShader;
	public Shader AttackerShader;

	private List<Mob> m_mobs = new List<Mob>();
	private Locker m_locker = new Locker().SetLabel("MobController");
	private bool m_hidden;

	public event Action<MobEvent> OnEvent = (e) => { };

	/// <summary>
	/// The mobs alive now (destroyed ones are dropped first).
	/// </summary>
	public List<Mob> mobs
	{
		get
		{
			m_mobs.RemoveAll(m => m == null);
			return m_mobs;
		}
	}

	/// <summary>
	/// While locked no mob is added.
	/// </summary>
	public void Lock()
	{
		m_locker.Lock();
	}

	public void Unlock()
	{
		m_locker.Unlock();
	}

	public void Emit(Mob mob, MobEvent.Type type)
	{
		var evt = new MobEvent(mob, type);
		OnEvent(evt);
		if (SingletonBehaviour<GridFacade>.Instance != null && SingletonBehaviour<GridFacade>.Instance.session != null)
		{
			SingletonBehaviour<GridFacade>.Instance.HandleMobOnEvent(evt);
		}
	}

	/// <summary>
	/// Creates one mob per def, starting at the building. A mission makes them carry its
	/// balloon. A mob whose model fails to load is removed again.
	/// </summary>
	public void AddMob(List<MobDef> defs, BuildingModel building, MissionModel mission = null)
	{
		if (m_locker.isLocked || defs == null)
		{
			return;
		}
		for (int i = 0; i < defs.Count; i++)
		{
			var def = defs[i];
			if (def == null)
			{
				continue;
			}
			var mob = CreateMob("mob_" + def.id);
			m_mobs.Add(mob);
			mob.Initialize(def, building, mission, i, (ok) =>
			{
				if (!ok)
				{
					RemoveMob(mob, true);
				}
				else if (m_hidden)
				{
					mob.Hide();
				}
			});
		}
	}

	/// <summary>
	/// A mob shown in the gacha; it is not one of the city's mobs.
	/// </summary>
	public void AddMobForGacha(MobDef def, Action<Mob> callback)
	{
		var mob = CreateMob("gacha_mob_" + def.id);
		mob.InitializeForGacha(def, (ok) =>
		{
			if (callback != null)
			{
				callback(mob);
			}
		});
	}

	/// <summary>
	/// An empty mob for a hunt event; the hunt handler sets it up.
	/// </summary>
	public Mob CreateMobForHunt()
	{
		return CreateMob("hunt_mob");
	}

	public void RemoveMob(Mob mob, bool immediate = false)
	{
		if (mob == null)
		{
			return;
		}
		m_mobs.Remove(mob);
		Emit(mob, MobEvent.Type.DESTROY);
		mob.Destroy(immediate);
	}

	public void RemoveAllMob()
	{
		foreach (var mob in mobs.ToList())
		{
			RemoveMob(mob, true);
		}
	}

	/// <summary>
	/// Removes the mobs that carry neither a mission nor a battle.
	/// </summary>
	public void RemoveNormalMob()
	{
		foreach (var mob in mobs.Where(m => m.mission == null && m.battle == null).ToList())
		{
			RemoveMob(mob, false);
		}
	}

	public void HideAllMob()
	{
		m_hidden = true;
		foreach (var mob in mobs.Where(m => m.charactor != null))
		{
			mob.Hide();
		}
	}

	public void ShowAllMob()
	{
		m_hidden = false;
		foreach (var mob in mobs.Where(m => m.charactor != null))
		{
			mob.Show();
		}
	}

	/// <summary>
	/// Closes the open message balloons of all mobs.
	/// </summary>
	public void CloseMobMessage()
	{
		foreach (var mob in mobs)
		{
			if (mob.mobMessage != null && mob.mobMessage.gameObject.activeSelf)
			{
				mob.mobMessage.OnClose();
			}
		}
	}

	/// <summary>
	/// How many mobs carry a message.
	/// </summary>
	public int GetMobMessageCount()
	{
		return mobs.Count(m => m.message != null);
	}

	/// <summary>
	/// Path segments no mob may walk into (those the trains occupy).
	/// </summary>
	public IEnumerable<IMobPath> GetClosedPath()
	{
		return Trains.I.GetClosedPath();
	}

	/// <summary>
	/// Hands the item a tapped animal mob carries to callback, with whether the user has room
	/// for it. A mob that carries no item gives nothing.
	/// </summary>
	public void GetAnimalTapReward(Mob mob, Action<ItemReward, bool> callback)
	{
		if (mob == null || mob.def == null || mob.def.mobMessages == null)
		{
			return;
		}
		var reward = mob.def.mobMessages
			.Where(m => m.rewards != null)
			.SelectMany(m => m.rewards)
			.OfType<ItemReward>()
			.FirstOrDefault();
		if (reward == null)
		{
			logger.Debug("mob {0} carries no item", mob.def.id);
			return;
		}
		callback(reward, true);
	}

	private Mob CreateMob(string name)
	{
		Mob mob;
		if (MobPrefab != null)
		{
			mob = (Mob)UnityEngine.Object.Instantiate(MobPrefab);
		}
		else
		{
			mob = new GameObject().AddComponent<Mob>();
		}
		mob.name = name;
		mob.transform.parent = transform;
		return mob;
	}
}
