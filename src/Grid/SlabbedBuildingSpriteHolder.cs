/*
 * Building sprite holder for packed sprites: it keeps a base AssetHolder and a SlabbedSpriteHolder
 * in place of a material holder. It takes a reference on each non-null holder at construction and
 * gives it back in Release. Release and Present are overridden, so the base class's material
 * holder, which stays null here, is never touched.
 */
using UnityEngine;

using President.SpritePacker;

namespace President.Grid
{
	public class SlabbedBuildingSpriteHolder : BuildingSpriteHolder
	{
		private SlabbedSpriteHolder m_spriteHolder;

		/// <summary>
		/// Uses the base parameterless constructor, so the base "sprite holder" references are
		/// never taken.
		/// </summary>
		public SlabbedBuildingSpriteHolder(AssetHolder baseHolder, SlabbedSpriteHolder spriteHolder)
		{
			m_baseHolder = baseHolder;
			m_spriteHolder = spriteHolder;
			
			if (!m_baseHolder.IsEmpty())
				m_baseHolder.Acquire("slabbed sprite holder");
			if (!m_spriteHolder.IsEmpty())
				m_spriteHolder.Acquire();
		}

		public override void Release()
		{
			if (!m_baseHolder.IsEmpty())
				m_baseHolder.Release("slabbed sprite holder");
			if (!m_spriteHolder.IsEmpty())
				m_spriteHolder.Release();
		}
		
		public override void Present(SpriteController controller)
		{
			// Presents nothing unless both holders are present.
			if (!m_baseHolder.IsEmpty() && !m_spriteHolder.IsEmpty())
			{
				controller.PresentSlab(m_baseHolder, m_spriteHolder);
			}
		}
	}
}
