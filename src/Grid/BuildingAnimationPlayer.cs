/*
 * Plays short building animations by sampling a BuildingAnimation asset every frame and applying
 * its color, additive white, sprite offset, scale and rotation. The color goes into a
 * ColorContainer that IColorProvider exposes to other code. The named Play methods each pick an
 * asset from the serialized Params; Play(string) loads one from Resources instead. Every play
 * stops running coroutines first, so a new animation cuts off the previous one.
 */
using UnityEngine;
using System.Collections;
using President.Models;
using System;

namespace President.Grid
{
	public class BuildingAnimationPlayer : BuildingHandler, IColorProvider {
		ColorContainer m_color = new ColorContainer();

		ColorContainer IColorProvider.color {
			get { return m_color; }
		}

		[Serializable]
		public class Params {
			[SerializeField]
			public BuildingAnimation OnSelected;
			[SerializeField]
			public BuildingAnimation Promotion;
			[SerializeField]
			public BuildingAnimation CollectItem;
			[SerializeField]
			public BuildingAnimation StoreItem;
			[SerializeField]
			public BuildingAnimation LiftUp;
			[SerializeField]
			public BuildingAnimation Drop;
			[SerializeField]
			public BuildingAnimation DropImmediate;
			[SerializeField]
			public BuildingAnimation DropOnStore;
			[SerializeField]
			public BuildingAnimation DropImmediateOnStore;
			[SerializeField]
			public BuildingAnimation Buy;
		}

		public Coroutine PlayStoreItemAnimation() {
			return Play(parameters.buildingAnimationPlayer.StoreItem);
		}

		public Coroutine PlayCollectItemAnimation() {
			return Play(parameters.buildingAnimationPlayer.CollectItem);
		}

		public Coroutine PlaySelectAnimation() {
			return Play(parameters.buildingAnimationPlayer.OnSelected);
		}

		public Coroutine PlayLiftUpAnimation() {
			return Play(parameters.buildingAnimationPlayer.LiftUp);
		}

		public Coroutine PlayDropAnimation() {
			return Play(parameters.buildingAnimationPlayer.Drop);
		}

		public Coroutine PlayDropImmediateAnimation() {
			return Play(parameters.buildingAnimationPlayer.DropImmediate);
		}

		public Coroutine PlayDropOnStoreAnimation() {
			return Play(parameters.buildingAnimationPlayer.DropOnStore);
		}

		public Coroutine PlayDropImmediateOnStoreAnimation() {
			return Play(parameters.buildingAnimationPlayer.DropImmediateOnStore);
		}

		public Coroutine PlayBuyAnimation() {
			return Play(parameters.buildingAnimationPlayer.Buy);
		}

		public Coroutine Play(string name) {
			// Loads by path under the Resources folder "BuildingAnimations/".
			var anim = Resources.Load("BuildingAnimations/" + name, typeof(BuildingAnimation)) as BuildingAnimation;
			return Play(anim);
		}

		public Coroutine Play(BuildingAnimation anim) {
			// This stops every coroutine on this component, not only a running animation.
			StopAllCoroutines();
			return StartCoroutine(_Play(anim));
		}

		IEnumerator _Play(BuildingAnimation anim) {
			var startAt = Time.time;

			// Sampling at zero before the loop shows the start pose on the first frame instead of
			// the last pose.
			Evaluate(0f, anim);
			while ( Time.time - startAt < anim.length ) {
			Evaluate(Time.time - startAt, anim);
				yield return new WaitForEndOfFrame();
			}
			// Frame steps overshoot the end. With length 0.5 and frames at 0.48 and 0.51, the loop
			// exits at 0.51, and this call pins the exact final pose at 0.5.
			Evaluate(anim.length, anim);
		}

		void Evaluate(float time, BuildingAnimation anim)
		{
			m_color.mulColor = anim.GetColor(time);
			// Only the red channel of the add color drives the white-add amount.
			m_color.whiteAdd = anim.GetAddColor(time).r;
			building.sprite.offset = (Vector2)anim.GetPosition(time);
			building.sprite.SetScale(anim.GetScale(time));
			building.sprite.rotation = anim.GetRotation(time);
		}

		/// <summary>
		/// Clears whatever tint the last animation left in the color container.
		/// </summary>
		protected override void OnReleaseImpl() {
			m_color.Reset();
		}
	}
}
