/*
 * Loads a Resources texture named by the base name plus a suffix, sets it as each given material's
 * main texture, and keeps it so OnUnloadTexture can release it.
 */
using UnityEngine;
using President.Models;

namespace President
{
	public class MultiResolutionAtlas : MonoBehaviour {
		[SerializeField] string m_baseName = null;
		[SerializeField] bool m_hasHd = false;
		[SerializeField] bool m_hasSd = false;
		
		Texture2D m_loadedTexture = null;
		
		
		public void OnLoadTexture(Material[] materials) {
			if (materials == null) return;
			
			Texture2D texture = LoadTexture();
			m_loadedTexture = texture;

			foreach (Material material in materials) {
				material.mainTexture = texture;
			}
		}
		
		
		string GetTextureName() {
			// Suffix "1" is chosen only when high-visual UI is off and an SD variant exists;
			// otherwise "0", so base "Atlas" loads "Atlas0".
			if (!PlayerPrefsModel.isUIHighVisual && m_hasSd) {
				return "1";
			} else {
				return "0";
			}
		}
		
		public void OnUnloadTexture() {
			Resources.UnloadAsset(m_loadedTexture);
		}
		
		
		Texture2D LoadTexture() {
			string name = GetTextureName();
			return Resources.Load(m_baseName+name, typeof(Texture2D)) as Texture2D;
		}
	}
}
