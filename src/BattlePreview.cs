/*
 * Slides a back button and a reward preview in and out like the other battle panels, and fills
 * four reward columns, one for each rank from 1 to 4. Each reward that is neither a coin nor a
 * battle point becomes a prefab holder. The holder is bound to a BattleRewardViewModel and laid
 * out left to right in its column. Holders are tracked so that the next fill can deactivate them.
 */
using System.Collections.Generic;
using System.Linq;
using President;
using President.Binders;
using President.Models;
using President.ViewModels;
using UnityEngine;

public class BattlePreview : BattleMiniPanel
{
	#region Private Unity Properties
	[SerializeField]
	private GameObject BackButton;
	[SerializeField]
	private GameObject Preview;
	public GameObject[] itemColumns;
	#endregion

	#region Private Membars
	private Vector3 backButtonPos;
	private Vector3 previewPos;
	private bool initialized;
	/// <summary>
	/// Holders from the last SetRewardItems call, which are deactivated and dropped at the start of
	/// the next call.
	/// </summary>
	private List<PrefabHolder<GameObject>> rewardItems = new List<PrefabHolder<GameObject>>();
	#endregion

	#region Private Method
	private void Init()
	{
		backButtonPos = BackButton.transform.localPosition;
		previewPos = Preview.transform.localPosition;
		initialized = true;
	}
	#endregion

	#region Public Method
	public override void Show()
	{
		if (!initialized)
		{
			Init();
		}
		iTween.Stop(BackButton);
		iTween.Stop(Preview);
		BackButton.transform.localPosition = backButtonPos + new Vector3(-800, 0);
		iTween.MoveTo(BackButton, iTween.Hash("position", backButtonPos, "time", 0.5f, "islocal", true));
		Preview.transform.localPosition = previewPos + new Vector3(0, 800);
		iTween.MoveTo(Preview, iTween.Hash("position", previewPos, "time", 0.5f, "islocal", true));
	}

	public override void Hide()
	{
		if (!initialized)
		{
			Init();
		}
		iTween.Stop(BackButton);
		iTween.Stop(Preview);
		ResetPosition();
		iTween.MoveTo(BackButton, iTween.Hash("position", backButtonPos + new Vector3(-800, 0), "time", 0.5f, "islocal", true));
		iTween.MoveTo(Preview, iTween.Hash("position", previewPos +new Vector3(0, 800), "time", 0.5f, "islocal", true));
	}

	private void ResetPosition()
	{
		BackButton.transform.localPosition = backButtonPos;
		Preview.transform.localPosition = previewPos;
	}

	public void SetRewardItems(TournamentModel tournament, UserModel user)
	{
		foreach (var holder in rewardItems)
		{
			holder.SetActive(false);
		}
		rewardItems.Clear();

		// Loop index rank maps to reward rank rank + 1 and to column itemColumns[rank], so
		// itemColumns needs at least four entries.
		for (int rank = 0; rank < 4; rank++)
		{
			var rewards =
				from model in tournament.rewards
				where model.rank == rank + 1
				where !(model.reward is CoinReward) && !(model.reward is BattlePointReward)
				orderby model.order ascending
				select model.reward;
			SetReward(itemColumns[rank], rewards, user);
		}
	}

	private void SetReward(GameObject column, IEnumerable<Reward> rewards, UserModel user)
	{
		int i = 0;
		foreach (var reward in rewards)
		{
			// Copied on each iteration so each callback keeps its own position. The third reward,
			// at index 2, lands at x 120.
			int index = i;
			var holder = new PrefabHolder<GameObject>(Resources.Load("Common/BattleReward"), instance =>
			{
				var model = new BattleRewardViewModel(reward, user);
				instance.GetComponent<BindingContext>().SetViewModel(model);
				instance.transform.parent = column.transform;
				instance.transform.localPosition = new Vector2(index * 60, 0);
				instance.transform.localRotation = Quaternion.identity;
				instance.transform.localScale = Vector3.one;
			});

			holder.SetActive(true);
			rewardItems.Add(holder);
			i++;
		}
	}
	#endregion
}
