using System.Collections;
using President;
using President.Models;
using President.Models.Defs;
using UnityEngine;

/// <summary>
/// Puts up the background (ground art) of the area being shown. Preload starts loading the
/// background of the area a login will show; Present shows an area's background and completes
/// when it is up. The background art is not part of the program, so there is no atlas and
/// presenting only records the area.
/// </summary>
public class BGManager : SingletonBehaviour<BGManager>
{
	private LoginModel m_preloaded;
	private AreaDef m_area;
	private AreaSettingModel m_areaSetting;

	/// <summary>
	/// The sprite collection of the area's background (walls along lines); null without art.
	/// </summary>
	public tk2dSpriteCollectionData bgAtlas { get; private set; }

	public void Preload(LoginModel login)
	{
		m_preloaded = login;
	}

	public Coroutine Present(AreaSettingModel areaSetting, AreaDef area)
	{
		return StartCoroutine(_Present(areaSetting, area));
	}

	private IEnumerator _Present(AreaSettingModel areaSetting, AreaDef area)
	{
		m_areaSetting = areaSetting;
		m_area = area;
		yield return null;
	}
}
