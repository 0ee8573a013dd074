/*
 * Tracks which overlay mode is active and exposes the current user's water and electricity
 * figures, plus a sequence of coloured 2D points for that overlay. Each mode command swaps in a
 * new data source of its type, regenerates the points and then invokes OnSelect. Any event raised
 * by the user model regenerates the points for the active source and marks the view model dirty.
 * Dispose removes the event subscription made in the constructor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using President.Models;

namespace President.ViewModels
{
	public class OverlookViewModel : ViewModel
	{
		private Models.UserModel m_user = null;

		public Command OnSelectWrapper = null;
		public Command OnBack = () => { };
		public Command OnTrouble = () => { };
		public Command OnPopulation = () => { };
		public Command OnResource = () => { };
		public Command OnSupport = () => { };
		public Command OnPvp = () => { };
		public Action OnSelect = () => { };

		public OverlookViewModel(Models.Session session)
		{
			// The wrapper reads OnSelect when it is invoked, so a handler assigned to OnSelect
			// after construction still runs from every mode command.
			OnSelectWrapper = () => { OnSelect(); };

			m_user = session.self;
			m_user.OnEvent += HandleEvent;

			// Toggle is combined before the wrapper, so the data source and points are already
			// updated when OnSelect runs.
			OnTrouble += Toggle<Trouble>;
			OnTrouble += OnSelectWrapper;
			OnPopulation += Toggle<Population>;
			OnPopulation += OnSelectWrapper;
			OnResource += Toggle<Resource>;
			OnResource += OnSelectWrapper;
			OnSupport += Toggle<Support>;
			OnSupport += OnSelectWrapper;
			OnPvp += Toggle<Pvp>;
			OnPvp += OnSelectWrapper;

			ranking = new RankingViewModel(session.allUsers);
		}

		#region 画面制御
		public bool isNormal
		{
			// Stays true until the first mode command, because currentDataSource is never set back
			// to null.
			get { return currentDataSource == null; }
		}
		public bool isTrouble
		{
			get { return currentDataSource is Trouble; }
		}
		public bool isPopulation
		{
			get { return currentDataSource is Population; }
		}
		public bool isResource
		{
			get { return currentDataSource is Resource; }
		}
		public bool isSupport
		{
			get { return currentDataSource is Support; }
		}
		public bool isPvp
		{
			get { return currentDataSource is Pvp; }
		}
		#endregion 画面制御

		#region UI
		public int water { get { return m_user.water.total; } }
		public int currentWater { get { return m_user.water.current; } }
		public bool waterWarning { get { return m_user.water.insufficient; } }
		public int power { get { return m_user.electricity.total; } }
		public int currentPower { get { return m_user.electricity.current; } }
		public bool powerWarning { get { return m_user.electricity.insufficient; } }
		#endregion UI

		public bool isMultiPlay { get { return Models.Session.current.isMulti; } }

		#region データ系
		/// <summary>
		/// Holds the iterator returned by Generate, not a list, so points are computed when the
		/// sequence is enumerated, from the user state at that time.
		/// </summary>
		private IEnumerable<STuple<Vector2, Color>> plottings { get; set; }
		private DataSource currentDataSource { get; set; }
		public RankingViewModel ranking { get; private set; }

		/// <summary>
		/// Always creates a fresh source, so invoking the active mode again regenerates the points
		/// rather than returning to normal mode.
		/// </summary>
		private void Toggle<DS>()
			where DS : DataSource, new()
		{
			currentDataSource = new DS();
			plottings = currentDataSource.Generate(m_user);

			SetDirty();
		}

		/// <summary>
		/// In normal mode no points are generated, but the view is still marked dirty so the water
		/// and power values refresh.
		/// </summary>
		private void HandleEvent(Models.UserModel.Event evt)
		{
			if (currentDataSource != null)
			{
				plottings = currentDataSource.Generate(m_user);
			}

			SetDirty();
		}
		#endregion データ系


		/// <summary>
		/// Without this the user model keeps a reference to this instance and keeps calling
		/// HandleEvent.
		/// </summary>
		public override void Dispose()
		{
			m_user.OnEvent -= HandleEvent;
		}
	}

	abstract class DataSource
	{
		abstract public IEnumerable<STuple<Vector2, Color>> Generate(Models.UserModel user);
	}

	class Pvp : DataSource
	{
		/// <summary>
		/// Yields an empty sequence, so this mode plots nothing.
		/// </summary>
		public override IEnumerable<STuple<Vector2, Color>> Generate(Models.UserModel user)
		{
			yield break;
		}
	}

	class Trouble : DataSource
	{
		public override IEnumerable<STuple<Vector2, Color>> Generate(Models.UserModel user)
		{
			yield break;
		}
	}

	class Population : DataSource
	{
		public override IEnumerable<STuple<Vector2, Color>> Generate(Models.UserModel user)
			{
				Color filled = Color.green;
				Color empty = new Color(1.0f, 1.0f, 1.0f, 0.25f);

				List<Models.BuildingModel> buildings = user.allBuildings
					.Where(x => x.HasPeople())
					.ToList();
				for (var bi = 0; bi < buildings.Count; ++bi)
				{
					var building = buildings[bi];
					var max = building.GetPeople();
					// Each building draws two columns, at x = 10 and 20 for bi 0, 30 and 40 for bi
					// 1. Row y is GetPeopleNow() minus item, so with 3 places and 2 people the
					// rows are y = 2, 1, 0, coloured green, green, empty. Each row adds points at
					// y and y + 0.5 in both columns.
					foreach (var item in Enumerable.Range(0, max))
					{
						var yuusuu = building.GetPeopleNow() - item;
						Debug.Assert(0 <= yuusuu);
						var i1 = ((bi + 1) * 2 - 1) * 10;
						var i2 = ((bi + 1) * 2 - 0) * 10;
						var i3 = yuusuu;
						var color = yuusuu < 1 ? empty : filled;
						yield return STuple.Create(new Vector2(i1, i3), color);
						yield return STuple.Create(new Vector2(i1, i3 + 0.5f), color);
						yield return STuple.Create(new Vector2(i2, i3), color);
						yield return STuple.Create(new Vector2(i2, i3 + 0.5f), color);
					}
				}
			}
	}

	class Resource : DataSource
	{
		public override IEnumerable<STuple<Vector2, Color>> Generate(Models.UserModel user)
		{
			Color full = Color.blue;
			Color lack = new Color(1.0f, 0.0f, 0.0f, 0.5f);
			Color empty = new Color(1.0f, 1.0f, 1.0f, 0.25f);

			var buildings = user.allBuildings
				.Where(x => x.RequireElectricity() || x.RequireWater())
				.ToList();
			for (var bi = 0; bi < buildings.Count; ++bi)
			{
				var building = buildings[bi];
				var max = Mathf.Max(building.GetNeedWater(), building.GetNeedElectricity());

				var resourceLack = !building.hasEnoughResource;
				// Example: needs of 2 water and 3 power give max 3, so points (bi,0) empty, (bi,1)
				// and (bi,2) blue, or translucent red when the building lacks resources.
				foreach (var item in Enumerable.Range(0, max))
				{
					var color = item < 1 ? empty :
						resourceLack ? lack :
						full;

					yield return STuple.Create(new Vector2(bi, item), color);
				}
			}
		}
	}

	class Support : DataSource
	{
		public override IEnumerable<STuple<Vector2, Color>> Generate(Models.UserModel user)
		{
			yield break;
		}
	}
}
