using System;
using UnityEngine;

namespace President.Grid
{
	/// <summary>
	/// Skill effects: instances of loaded effect prefabs.
	/// </summary>
	public static class SkillFX
	{
		/// <summary>
		/// Creates an effect from a loaded effect asset, named with its index among the effects of
		/// one skill use (so two effects of one use never share a name). Without an option it is
		/// shown at once; with one it appears after option.start seconds and is removed
		/// option.stay seconds later. onCreated is called once the effect is shown. An asset that
		/// is no GameObject creates nothing: null is returned and onCreated is called at once.
		/// </summary>
		public static GameObject CreateEffect(AssetHolder asset, int index, SkillFXOption option, Action onCreated)
		{
			var prefab = asset.asset as GameObject;
			if (prefab == null)
			{
				onCreated();
				return null;
			}

			var effect = (GameObject)UnityEngine.Object.Instantiate(prefab);
			effect.name = prefab.name + "_" + index;

			if (option == null)
			{
				onCreated();
				return effect;
			}

			effect.SetActive(false);
			SingletonBehaviour<GridFacade>.Instance.InvokeAfterSeconds(option.start, () =>
			{
				effect.SetActive(true);
				UnityEngine.Object.Destroy(effect, option.stay);
				onCreated();
			});
			return effect;
		}
	}
}
