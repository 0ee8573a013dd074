using System;
using UnityEngine;

namespace President.SpritePacker
{
	/// <summary>
	/// Copies the part of a sprite a slab holds into the slab's place in its atlas. Drawing is the
	/// renderer's work, which draws nothing here: a capture is done at once.
	/// </summary>
	public class SlabCapture
	{
		private static readonly SlabCapture s_instance = new SlabCapture();

		public static SlabCapture Instance { get { return s_instance; } }

		public void RequestCapture(Texture2D sprite, Slab slab, Action onCaptured)
		{
			onCaptured();
		}
	}
}
