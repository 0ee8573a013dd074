using System;
using System.Collections.Generic;
using UnityEngine;
using President;
using President.Models;

/// <summary>
/// Player-facing text by key. The texts are the language pack "Common_msg"
/// (Resources/LangPacks/Common_msg.json, see LangPack): one entry per Message.Common_msg member,
/// keyed by the member's name, each holding the text in every language. GetString gives the
/// text in LanguageManager's current language; a key the pack lacks (or a missing pack) gives
/// the key itself. The scene object, when there is one, holds the fonts per language and the
/// default text material.
/// </summary>
public class GameString : Singleton<GameString>
{
	public const string LANG_PACK_NAME = "Common_msg";

	/// <summary>
	/// Font and line spacing for one language, set in the inspector.
	/// </summary>
	[Serializable]
	public class FontInfo
	{
		public Font FontFile;
		public float LineSpace;
	}

	/// <summary>
	/// Index 0 serves Japanese and English, 1 Korean and 2 Chinese.
	/// </summary>
	public FontInfo[] Fonts;
	public Material DefaultMaterial;

	static LangPack s_langPack;
	static bool s_loaded;

	static LangPack langPack
	{
		get
		{
			if (!s_loaded)
			{
				s_loaded = true;
				s_langPack = SerializableAsset<LangPack>.Get(LANG_PACK_NAME);
			}
			return s_langPack;
		}
	}

	public static string GetString(Message.Common_msg id)
	{
		return GetString(id.ToString());
	}

	public static string GetString(string key)
	{
		var entry = GetEntry(key);
		if (entry == null || entry.model == null)
		{
			return key;
		}
		return entry.model.Value ?? key;
	}

	/// <summary>
	/// Re-applies fonts and keyed texts of every TextMeshHelper after the language changed.
	/// </summary>
	public static void Apply()
	{
		var instance = GetInstance();
		foreach (TextMeshHelper helper in FindObjectsOfType(typeof(TextMeshHelper)))
		{
			if (instance != null)
			{
				helper.SetFont(instance.GetFontInfomation());
			}
			helper.UpdateText();
		}
	}

	/// <summary>
	/// Null when no font is set for the current language.
	/// </summary>
	public FontInfo GetFontInfomation()
	{
		int index;
		switch (President.Singleton<LanguageManager>.Instance.currentLanguage)
		{
			case Language.kr:
				index = 1;
				break;
			case Language.ch:
				index = 2;
				break;
			default:
				index = 0;
				break;
		}
		return Fonts != null && index < Fonts.Length ? Fonts[index] : null;
	}

	/// <summary>
	/// Length of the text in the base language (Japanese, the language the layouts were made
	/// for); 0 when the pack lacks the key.
	/// </summary>
	public int GetBaseCommonMessageStringLength(Message.Common_msg id)
	{
		var entry = GetEntry(id.ToString());
		if (entry == null || entry.model == null)
		{
			return 0;
		}
		// TranslateModel keeps its languages to itself; its serialized form is a plain string
		// (the same in every language) or a table by language.
		var serialized = ((IObjSerializable)entry.model).Serialize(null);
		var table = serialized as Dictionary<string, object>;
		var text = table != null ? table["ja"] as string : serialized as string;
		return text != null ? text.Length : 0;
	}

	static LangEntry GetEntry(string key)
	{
		var pack = langPack;
		if (pack == null || key == null)
		{
			return null;
		}
		try
		{
			return pack.GetEntry(key);
		}
		catch (KeyNotFoundException)
		{
			return null;
		}
	}
}
