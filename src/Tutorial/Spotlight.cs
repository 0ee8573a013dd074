/*
 * Positions and sizes a spotlight every LateUpdate from the current SpotlightInstruction, showing
 * either the circle or the quad sprite depending on its shape. Move swaps in an animated
 * instruction that runs from the current instruction to the new one.
 */
namespace President.Tutorial
{
	using UnityEngine;
	using President.Tutorial.Defs;

	public class Spotlight : MonoBehaviour
	{
		[SerializeField]
		private tk2dBaseSprite m_spriteCircle;
		[SerializeField]
		private tk2dSlicedSprite m_spriteQuad;

		private SpotlightInstruction m_inst;
		private bool m_isCircle;

		public void Setup(SpotlightInstruction inst)
		{
			this.m_inst = inst;

			this.m_isCircle = inst.shape == SpotlightShapeType.CIRCLE;
			this.m_spriteCircle.gameObject.SetActiveWeak(this.m_isCircle);
			this.m_spriteQuad.gameObject.SetActiveWeak(!this.m_isCircle);

			Refresh();
		}

		public void Move(SpotlightInstruction inst, float duration)
		{
			this.Setup(new SpotlightAnimateInstruction(this.m_inst, inst, duration));
		}

		void LateUpdate()
		{
			Refresh();
		}

		void Refresh()
		{
			if(this.m_inst == null) return;

			this.transform.position = this.m_inst.position;

			var size = this.m_inst.size;

			if(this.m_inst is SpotlightOnStoreItem)
			{
				// Plays FocusOnStore on every refresh while the instruction is a store item
				// spotlight.
				GetComponent<Animator>().Play("FocusOnStore");
			}
			if(this.m_isCircle)
			{
				var sprite = this.m_spriteCircle.Collection.spriteDefinitions[this.m_spriteCircle.spriteId];
				Bounds bounds = sprite.GetUntrimmedBounds();
				Vector3 boundSize = bounds.size;
				// Divides the wanted size by the sprite's untrimmed bounds: bounds 64 wide and a
				// size of 128 give an x scale of 2.
				this.m_spriteCircle.scale = new Vector3(1.0f / boundSize.x * size.x, 1.0f / boundSize.y * size.y, 1.0f);
			}
			else
			{
				this.m_spriteQuad.dimensions = size;
			}
		}
	}
}
