/*
 * A singleton that indexes the serialized MessageData by language and picks the current language
 * from the system locale during Initialize. It then serves message strings and fonts for that
 * language. Setting Language raises OnLanguageChanged only when the value actually changes, and
 * subscribers are dropped on destroy.
 */
using UnityEngine;
using System.Collections.Generic;
using President;

public class LocalizedTextManager : Singleton<LocalizedTextManager>
{
    
    [SerializeField]
    [HideInInspector]
    MessageData.LANGUAGE m_Language;
    
    [SerializeField]
    [HideInInspector]
    public MessageData[] Texts;
    
    [SerializeField]
    public FontInfomation[] Fonts;
    
    Dictionary<MessageData.LANGUAGE, MessageData> mTexts;

    protected override void Initialize()
    {
        base.Initialize();
        mTexts = new Dictionary<MessageData.LANGUAGE, MessageData>();
        // Dictionary.Add throws on a repeated language, so Texts may hold at most one entry per
        // language.
        foreach (var data in Texts)
        {
            mTexts.Add(data.language, data);
        }
        
        string strLang = Native.GetSystemLocale();
        
        // Locales are matched exactly: zh_TW and zh_HK both map to TAIWAN. Any other locale, such
        // as en_GB, is logged and falls back to ENGLISH.
        switch (strLang)
        {
            case "ja_JP":
                m_Language = MessageData.LANGUAGE.JAPAN;
                break;
            case "en_US":
                m_Language = MessageData.LANGUAGE.ENGLISH;
                break;
            case "zh_CN":
                m_Language = MessageData.LANGUAGE.CHINESE;
                break;
            case "zh_TW":
                m_Language = MessageData.LANGUAGE.TAIWAN;
                break;
            case "zh_HK":
                m_Language = MessageData.LANGUAGE.TAIWAN;
                break;
            case "ko_KR":
                m_Language = MessageData.LANGUAGE.KOREAN;
                break;
            default:
                Debug.Log("lang: " + strLang);
                m_Language = MessageData.LANGUAGE.ENGLISH;
                break;
        }
    }

    public MessageData.LANGUAGE Language
    {
        get
        {
            return m_Language;
        }
        set
        {
            if (m_Language == value)
                return;
            
            m_Language = value;
            
            if (OnLanguageChanged != null)
                OnLanguageChanged(value);
        }
    }

    public string this[Message.Common_msg id]
    {
        get
        {
            // Reads from the current language's text set, passing the id's enum value as the
            // integer index. If the current language has no entry in Texts, the dictionary throws
            // KeyNotFoundException.
            return mTexts[m_Language].GetString((int)id, null);
        }
    }

    public event System.Action<MessageData.LANGUAGE> OnLanguageChanged;
    
    void OnDestroy()
    {
        // Clearing the event releases any subscribers this singleton still holds.
        OnLanguageChanged = null;
    }
    
    #region Font
    public FontInfomation GetFontInfomation()
    {
        // Fonts are chosen by array position, not by each entry's Language field. JAPAN and
        // ENGLISH share slot 0, KOREAN uses 1, CHINESE 2 and TAIWAN 3, and any other value uses 0.
        // Fonts therefore needs at least four entries in this order.
        switch (m_Language)
        {
            case MessageData.LANGUAGE.JAPAN:
                return Fonts[0];
                
                
            case MessageData.LANGUAGE.ENGLISH:
                return Fonts[0];
                
                
            case MessageData.LANGUAGE.KOREAN:
                return Fonts[1];
                
                
            case MessageData.LANGUAGE.CHINESE:
                return Fonts[2];
                
                
            case MessageData.LANGUAGE.TAIWAN:
                return Fonts[3];
                
                
            default:
                break;
        }
        return Fonts[0];
    }
    #endregion
}

/// <summary>
/// Serialized font settings; GetFontInfomation picks entries by index and does not read Language.
/// </summary>
[System.Serializable]
public class FontInfomation
{
    public MessageData.LANGUAGE Language;
    public Font FontFile;
    public float LineSpace;
    
}
