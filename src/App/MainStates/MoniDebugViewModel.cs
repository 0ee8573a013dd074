/*
 * Turns a gacha's ad file names into sprite representations from the gacha image collection, for
 * the debug panel.
 */
using System.Linq;
using System.Collections.Generic;
using President.Models;
using President.ViewModels;

namespace President.App.MainStates
{
	public class MoniDebugViewModel : BasicViewModel
	{
		GachaModel m_gacha;

		public MoniDebugViewModel( GachaModel gacha )
		{
			m_gacha = gacha;
		}

		/// <summary>
		/// Builds a new list on every read.
		/// </summary>
		public List<SpriteRepresentation> moni =>
			m_gacha.gachaAds
				.Select(ad => SpriteRepresentation.CreateWith(
					SpriteCollectionHolder.Type.GACHA_IMAGES,
					ad.adFileName,
					LoadingPriority.MIDDLE))
				.ToList();
	}
}
