using System;
using System.Collections.Generic;
using President;
using President.Models;
using UnityEngine;

/// <summary>
/// The effect of resources flying off a point in the city or on the screen: coins, battle
/// points, gold, items, a price paid (negative amounts fly away) and boosts. The effect art is
/// not part of the program: each shot is a blank object named after what it shows, placed at
/// the point and gone after EFFECT_TIME seconds.
/// </summary>
public class CollectCoinEffect : Singleton<CollectCoinEffect>
{
	private const float EFFECT_TIME = 1f;

	public void Shot(Vector3 position, PriceModel price)
	{
		if (price == null)
		{
			return;
		}
		Spawn(position, "price " + price);
	}

	/// <summary>
	/// Shows the values as coin amounts, one after the other.
	/// </summary>
	public void Shot(Vector3 position, List<int> values)
	{
		foreach (var value in values)
		{
			Spawn(position, "coin " + value);
		}
	}

	public void ShotCoin(Vector3 position, int amount, bool fromUI = false)
	{
		Spawn(position, "coin " + amount);
	}

	public void ShotBattlePoint(Vector3 position, int amount, bool fromUI = false)
	{
		Spawn(position, "battle_point " + amount);
	}

	public void ShotItem(Vector3 position, ItemModel item)
	{
		Spawn(position, "item " + item);
	}

	public void ShotCatchBonus(Vector3 position)
	{
		Spawn(position, "catch_bonus");
	}

	/// <summary>
	/// A price shown at a screen position (pixels) instead of a city position.
	/// </summary>
	public void ShotScreen(Vector3 screenPosition, PriceModel price)
	{
		var camera = SingletonBehaviour<DisplayManager>.Instance != null ? SingletonBehaviour<DisplayManager>.Instance.UICamera : null;
		var position = camera != null ? camera.ScreenToWorldPoint(screenPosition) : screenPosition;
		Shot(position, price);
	}

	/// <summary>
	/// A boost: the progress of the building goes from prevRate to newRate (0 to 1).
	/// </summary>
	public void ShotBoost(Vector3 position, float newRate, float prevRate, TimeSpan boostTime, SpriteRepresentation icon)
	{
		Spawn(position, string.Format("boost {0:0.##}->{1:0.##} {2}", prevRate, newRate, boostTime));
	}

	private void Spawn(Vector3 position, string label)
	{
		var go = new GameObject("CollectCoinEffect " + label);
		go.transform.parent = transform;
		go.transform.position = position;
		Destroy(go, EFFECT_TIME);
	}
}
