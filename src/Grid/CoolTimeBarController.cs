/*
 * Shows a progress bar over a building while its buyout cooldown runs, greys the building during
 * that time and restores it afterwards. The class is marked obsolete. Initialize and OnEnable both
 * call TryStart, which has an empty body.
 */
using System;
using System.Collections;
using UnityEngine;
using President.Models;
namespace President.Grid
{
	[Obsolete]
	public class CoolTimeBarController : BuildingHandler, IColorProvider
	{
		[Serializable]
		public class Params
		{
			[SerializeField]
			public BuyoutBar buildingBar;
		}

		PrefabHolder<BuyoutBar> m_buildingBarInstance;

		ColorContainer IColorProvider.color {
			get { return m_color; }
		}

		ColorContainer m_color = new ColorContainer();

		void Awake()
		{}

		public override void Initialize (IBuildingModel model)
		{
			TryStart();
		}

		void TryStart()
		{
		}

		void OnEnable()
		{
			TryStart();
		}

		/// <summary>
		/// Each frame until coolTime passes, Total is coolTime minus completedAt and Current is now
		/// minus completedAt. For example, completedAt 10:00 and coolTime 10:30 give Total 1800; at
		/// 10:10 Current is 600, which is one third. After that the bar is hidden and the color
		/// goes back to white.
		/// </summary>
		IEnumerator Process(BuyoutBuildingModel model)
		{
			m_buildingBarInstance.SetActive(true);
			var bar = m_buildingBarInstance.instance;

			bar.ProgressBar.gameObject.SetActiveWeak(true);

			var color = Color.white;

			m_buildingBarInstance.instance.PlayBuyoutStandBy(color);

			while(model.coolTime >= TimeProvider.time) {
				this.UpdateColor(Color.grey, 0, 0);
				bar.Progress.Total = (model.coolTime - model.completedAt).TotalSeconds;
				bar.Progress.Current = (TimeProvider.time - model.completedAt).TotalSeconds;
				bar.Progress.UpdateProgress();
				bar.type = BuildingBar.ProgresType.RECV_BUYOUT;
				yield return 0;
			}

			bar.ProgressBar.gameObject.SetActiveWeak(false);
			this.UpdateColor(Color.white, 0, 0);
			m_buildingBarInstance.SetActive(false);
		}

		public override void OnUpdateBuilding(BuildingModel.Event evt)
		{
		}
	}
}
