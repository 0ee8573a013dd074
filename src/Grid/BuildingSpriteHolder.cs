/*
 * Wraps a base and a material AssetHolder for one building sprite and hands both to a
 * SpriteController. Each holder is acquired under the label "sprite holder" at construction and
 * released under the same label, so every Release balances one constructor call.
 */
using UnityEngine;

namespace President.Grid
{
	public class BuildingSpriteHolder
	{
		/// <summary>
		/// Leaves both holders null, for subclasses that set their own fields and override Release
		/// and Present.
		/// </summary>
		public BuildingSpriteHolder()
		{
		}
		
		public BuildingSpriteHolder(AssetHolder baseHolder, AssetHolder materialHolder)
		{
			m_baseHolder = baseHolder;
			m_materialHolder = materialHolder;
			
			m_baseHolder.Acquire("sprite holder");
			m_materialHolder.Acquire("sprite holder");
		}

		protected AssetHolder m_baseHolder;
		private AssetHolder m_materialHolder;

		public AssetHolder baseHolder
        {
            get
            {
                return m_baseHolder;
            }
        }

		public virtual void Release()
		{
			m_baseHolder.Release("sprite holder");
			m_materialHolder.Release("sprite holder");
		}
		
		public virtual void Present(SpriteController controller)
		{
			controller.Present(m_baseHolder, m_materialHolder);
		}
	}
	
	internal static class BuildingSpriteHolderExtensions
	{
		public static bool IsEmpty(
			this President.SpritePacker.SlabbedSpriteHolder holder)
		{
			// As an extension method it can be called on a null reference, so a null holder
			// returns true instead of throwing.
			return holder == null;
		}
	}
}
