using UnityEngine;

using President.Models;

namespace President.Grid
{
	/// <summary>
	/// The coin balloon over a coin building. Its Animator shows how full the building is
	/// (parameter "CollectStatus") and whether it can be collected ("Collectable").
	/// </summary>
	public class CoinIconController : MonoBehaviour
	{
		public Animator anim
		{
			get { return GetComponentInChildren<Animator>(true); }
		}

		public void SetCoinIcon(BuildingModel.CollectStatus status, bool collectable)
		{
			Animator animator = anim;
			if (animator == null)
			{
				return;
			}
			animator.SetInteger("CollectStatus", (int)status);
			animator.SetBool("Collectable", collectable);
		}
	}
}
