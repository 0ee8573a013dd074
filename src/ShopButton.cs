/*
 * Singleton shop button that, on each click, reports the SHOP view-page condition to the current
 * user's missions when that user has missions.
 */
using UnityEngine;

namespace President
{
	public class ShopButton :  SingletonBehaviour<ShopButton>
	{
		void Awake()
		{
			GetComponent<Button>().OnClicked += () => {
				if(Grid.GridFacade.Instance.currentUser.missions != null) {
					Grid.GridFacade.Instance.currentUser.missions.CheckCondition<President.Models.ViewPageCondition>(null,President.Models.ViewPageCondition.SHOP);
				}
			};
		}
	}
}
