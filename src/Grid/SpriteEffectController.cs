/*
 * Building handler that picks one of three configured materials according to its current effect
 * type. It holds no resources of its own, so release does nothing.
 */
namespace President.Grid
{
	using System;
	using UnityEngine;
	using President.Models;

	public class SpriteEffectController : BuildingHandler
	{
		public enum Type
		{
			NORMAL,
			EFFECT_UP,
			EFFECT_DOWN,
		}

		[Serializable]
		public class Params
		{
			[SerializeField]
			public Material normalMaterial;
			[SerializeField]
			public Material effectUpMaterial;
			[SerializeField]
			public Material effectDownMaterial;
		}

		private Type m_type;

		public Type type
		{
			get { return m_type; }
			set { m_type = value; }
		}

		public Material recommendedMaterial
		{
			get
			{
				// Returns null when no parameters are set; the switch covers every declared Type
				// value.
				if (parameters != null)
				{
					switch(type)
					{
						case Type.NORMAL: return parameters.spriteEffectController.normalMaterial;
						case Type.EFFECT_UP: return parameters.spriteEffectController.effectUpMaterial;
						case Type.EFFECT_DOWN: return parameters.spriteEffectController.effectDownMaterial;
					}
				}
				return null;
			}
		}

		protected override void OnReleaseImpl()
		{
		}
	}
}
