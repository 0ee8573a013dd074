using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using President.Grid;
using President.Models;

namespace President.App.MainStates
{
	public partial class StaffEffectInvoker
	{
		/// <summary>
		/// Plays the staff's effects group by group, in ascending delay order; each key is in
		/// hundredths of a second and waits after the previous group. An effect is placed by its
		/// target: on the screen plane, on the invoking building, on each target building, or on
		/// the invoking building and then moved to each target (1 s). isWait adds 3 s after it.
		/// </summary>
		private IEnumerator PlayEffects()
		{
			var useEffectData = ParseUseEffects(m_context.staff.useEffects);
			var targets = m_context.targetBuildings ?? new List<BuildingModel>();
			var index = 0;
			foreach (var pair in useEffectData)
			{
				if (pair.Key >= 0)
				{
					yield return new WaitForSeconds(pair.Key * 0.01f);
				}

				foreach (var effect in pair.Value)
				{
					var asset = m_useEffectAssets[effect.effectName];
					switch (effect.target)
					{
						case EffectInfo.Target.SCREEN:
						{
							GameObject effectObject = null;
							yield return StartCoroutine(CreateEffect(asset, index++, go => effectObject = go));
							if (effectObject != null)
							{
								effectObject.transform.parent = GridCamera.Instance.ScreenEffect.SkillEffectPlane.transform;
							}
							break;
						}
						case EffectInfo.Target.USE_BUILDING:
						{
							GameObject effectObject = null;
							yield return StartCoroutine(CreateEffect(asset, index++, go => effectObject = go));
							Place(effectObject, m_baseBuilding);
							break;
						}
						case EffectInfo.Target.TARGET_BUILDING:
						{
							foreach (var target in targets)
							{
								GameObject effectObject = null;
								yield return StartCoroutine(CreateEffect(asset, index++, go => effectObject = go));
								Place(effectObject, GridFacade.Instance.Retrieve(target));
							}
							break;
						}
						case EffectInfo.Target.MOVE_USE_TO_TARGET:
						{
							foreach (var target in targets)
							{
								GameObject effectObject = null;
								yield return StartCoroutine(CreateEffect(asset, index++, go => effectObject = go));
								Place(effectObject, m_baseBuilding);
								if (effectObject != null)
								{
									iTween.MoveTo(effectObject, iTween.Hash(
										"position", GridFacade.Instance.Retrieve(target).transform.position,
										"time", 1.0f));
								}
							}
							break;
						}
					}

					if (effect.isWait)
					{
						yield return new WaitForSeconds(3.0f);
					}
				}
			}
		}

		/// <summary>
		/// The coin the skill collected: the total-collect coin effect over the invoking building
		/// for the owner's amount of the reward, as GridFacade.SimpleEffect shows it.
		/// </summary>
		private IEnumerator PlayCoinEffects()
		{
			bool coinOk = false;
			var coinEffect = ((GameObject)Instantiate(Resources.Load("Effects/StaffEffectTotalCollectCoin")))
				.GetComponent<StaffEffectTotalCollectCoin>();
			coinEffect.Setup(m_baseBuilding, GameUI.Instance.transform, m_context.coinReward, m_context.coinReward.GetAmount(m_buildingOwner), () => { coinOk = true; });

			Singleton<SoundManager>.I.PlaySE("022_tap_coin_get");
			coinEffect.gameObject.SetActive(true);

			while (!coinOk)
			{
				yield return new WaitForEndOfFrame();
			}

			Destroy(coinEffect.gameObject);
		}

		private IEnumerator CreateEffect(AssetHolder asset, int index, System.Action<GameObject> onCreated)
		{
			var created = false;
			var effectObject = SkillFX.CreateEffect(asset, index, null, () => created = true);
			while (!created)
			{
				yield return null;
			}
			onCreated(effectObject);
		}

		private static void Place(GameObject effectObject, Building building)
		{
			if (effectObject == null)
			{
				return;
			}
			effectObject.transform.parent = building.transform;
			effectObject.transform.localPosition = Vector3.zero;
		}
	}
}
