using System.Collections.Generic;
using President;
using President.Models;
using UnityEngine;

/// <summary>
/// Shown when a trouble (or a hunt) is over: its title logo and picture, and the rewards got,
/// each with its bonus when there is one.
/// </summary>
public class HappeningCompletePanel : BasicPanel
{
	[SerializeField]
	private Renderer m_titleLogo;

	[SerializeField]
	private Renderer m_image;

	public List<Reward> rewards { get; private set; }
	public List<int> bonus { get; private set; }

	public void Setup(List<Reward> rewards, List<int> bonus, AssetHolder titleLogoAsset, Texture2D imageTex)
	{
		this.rewards = rewards ?? new List<Reward>();
		this.bonus = bonus ?? new List<int>();
		var logo = titleLogoAsset != null ? titleLogoAsset.asset as Texture2D : null;
		if (m_titleLogo != null && logo != null)
		{
			m_titleLogo.material.mainTexture = logo;
		}
		if (m_image != null && imageTex != null)
		{
			m_image.material.mainTexture = imageTex;
		}
	}
}
