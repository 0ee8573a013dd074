using System;
using System.Collections;
using UnityEngine;
using President.Models;

namespace President.Grid
{
	/// <summary>
	/// Coin effects over a building: PriceTextEffect floats the amounts of a price (negative when
	/// spent) up from the building for EFFECT_TIME seconds; RequestEffect does the same for coins
	/// collected. PlayCollectEffect plays, on the skill effect plane, a staff skill's total of
	/// collected coins and the coins flying in from each building that supplied them.
	/// </summary>
	public class CoinEffectController : MonoBehaviour
	{
		private const float EFFECT_TIME = 1.5f;
		private const float RISE = 60f;

		public void PriceTextEffect(PriceModel price)
		{
			var building = GetComponent<Building>();
			var root = building != null ? building.balloonRoot : transform;
			var go = new GameObject("PriceTextEffect");
			go.transform.Setup(root, new Vector3(0f, 0f, -200f));
			go.AddComponent<TextMesh>().SetText(price.ToString());
			StartCoroutine(Rise(go.transform));
		}

		/// <summary>
		/// Shows coins collected from the building.
		/// </summary>
		public void RequestEffect(int coins)
		{
			PriceTextEffect(new PriceModel(coins, 0, 0));
		}

		/// <summary>
		/// Seconds between the effects of two supplying buildings (index apart), and how long
		/// coins take to leave a building and to arrive.
		/// </summary>
		private const float COLLECT_INTERVAL = 0.1f;
		private const float COLLECT_PREVIEW_TIME = 0.5f;
		private const float COLLECT_ARRIVE_TIME = 0.5f;

		/// <summary>
		/// Shows the total of total on plane, then calls onComplete.
		/// </summary>
		public static void PlayCollectEffect(StaffEffectTotalCollectCoin total, ScreenEffectController.EffectPlane plane, int index, Action onComplete)
		{
			if (plane == null || total == null)
			{
				if (onComplete != null) onComplete();
				return;
			}
			var go = new GameObject("TotalCollectCoin " + total.coinSupply);
			go.transform.parent = plane.transform;
			go.transform.localPosition = Vector3.zero;
			plane.StartCoroutine(PlayTotal(go, index, onComplete));
		}

		/// <summary>
		/// Plays the coins of one supplying building flying from position (on plane) to the
		/// total; info.previewEffect follows the effect.
		/// </summary>
		public static void PlayCollectEffect(StaffEffectTotalCollectCoin.ProvideCoinInfo info, long coinSupply, ScreenEffectController.EffectPlane plane, int index, Vector3 position)
		{
			if (info == null)
			{
				return;
			}
			var go = new GameObject("ProvideCoin " + info.coin);
			var preview = go.AddComponent<StaffEffectTotalCollectCoin.PreviewEffect>();
			info.previewEffect = preview;
			if (plane == null)
			{
				preview.previewFinish = true;
				preview.isFinished = true;
				return;
			}
			go.transform.parent = plane.transform;
			go.transform.position = position;
			plane.StartCoroutine(PlayProvide(go, preview, index));
		}

		private static IEnumerator PlayTotal(GameObject go, int index, Action onComplete)
		{
			yield return new WaitForSeconds(COLLECT_INTERVAL * index + COLLECT_ARRIVE_TIME);
			if (go != null)
			{
				Destroy(go);
			}
			if (onComplete != null)
			{
				onComplete();
			}
		}

		private static IEnumerator PlayProvide(GameObject go, StaffEffectTotalCollectCoin.PreviewEffect preview, int index)
		{
			yield return new WaitForSeconds(COLLECT_INTERVAL * index + COLLECT_PREVIEW_TIME);
			preview.previewFinish = true;
			yield return new WaitForSeconds(COLLECT_ARRIVE_TIME);
			preview.isFinished = true;
			if (go != null)
			{
				Destroy(go);
			}
		}

		private System.Collections.IEnumerator Rise(Transform text)
		{
			var start = text.localPosition;
			for (float t = 0f; t < EFFECT_TIME; t += Time.deltaTime)
			{
				if (text == null)
				{
					yield break;
				}
				text.localPosition = start + Vector3.up * (RISE * t / EFFECT_TIME);
				yield return null;
			}
			if (text != null)
			{
				Destroy(text.gameObject);
			}
		}
	}
}
