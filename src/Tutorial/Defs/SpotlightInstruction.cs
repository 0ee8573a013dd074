using UnityEngine;

namespace President.Tutorial.Defs
{
	/// <summary>
	/// Base of the spotlight steps. A subclass says where its target is (GetPosition, in UI-camera
	/// world space) and may change the default size, shape and offset; the script may override
	/// each of them. Execute puts the spotlight on this target in the given slot.
	/// </summary>
	public abstract class SpotlightInstruction : TutorialInstruction
	{
		/// <summary>
		/// Returned by GetPosition when the target cannot be found. It lies far outside the screen,
		/// so the spotlight hole is not seen.
		/// </summary>
		public static readonly Vector2 invalidPosition = new Vector2(-100000f, -100000f);

		[SerializableField("slot"), Optional]
		protected int m_slot;

		[SerializableField("shape"), Optional]
		protected SpotlightShapeType m_shape;

		[SerializableField("sizeX"), Optional]
		protected float? m_sizeX;

		[SerializableField("sizeY"), Optional]
		protected float? m_sizeY;

		[SerializableField("offsetX"), Optional]
		protected float? m_offsetX;

		[SerializableField("offsetY"), Optional]
		protected float? m_offsetY;

		/// <summary>
		/// Where the target is. A step that has no target of its own (an animated spotlight
		/// overrides position instead) gives invalidPosition.
		/// </summary>
		public virtual Vector2 GetPosition()
		{
			return invalidPosition;
		}

		public virtual Vector2 GetDefaultSize()
		{
			return new Vector2(100, 100);
		}

		public virtual SpotlightShapeType GetDefaultShape()
		{
			return SpotlightShapeType.CIRCLE;
		}

		public virtual Vector2 GetDefaultOffset()
		{
			return Vector2.zero;
		}

		/// <summary>
		/// DEFAULT, the value of an unset shape, takes the subclass's default shape.
		/// </summary>
		public virtual SpotlightShapeType shape
		{
			get { return m_shape == SpotlightShapeType.DEFAULT ? GetDefaultShape() : m_shape; }
		}

		/// <summary>
		/// Each axis the script leaves unset takes the subclass's default.
		/// </summary>
		public virtual Vector2 size
		{
			get
			{
				var size = GetDefaultSize();
				return new Vector2(m_sizeX ?? size.x, m_sizeY ?? size.y);
			}
		}

		/// <summary>
		/// The target position plus the offset. It is read again on every call, so the spotlight
		/// follows a moving target; an invalid position stays invalid.
		/// </summary>
		public virtual Vector3 position
		{
			get
			{
				var pos = GetPosition();
				if(pos == invalidPosition)
				{
					return invalidPosition;
				}
				var offset = GetDefaultOffset();
				return new Vector3(pos.x + (m_offsetX ?? offset.x), pos.y + (m_offsetY ?? offset.y), 0f);
			}
		}

		public override void Execute(TutorialController controller)
		{
			controller.spotlight.Show(this, m_slot);
		}
	}
}
