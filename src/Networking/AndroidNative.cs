using System;
using System.Globalization;
using UnityEngine;
using President;
using President.App;

/// <summary>
/// The device bridge of the Android build. This headless build has no Java side behind it, so it
/// is a plain stand-in: setters keep their values, questions get the answer of a device without
/// the service (no accounts, no referrer, no push id, no store products), and requests to a
/// service do nothing. The two share applications the share screen asks for (Twitter, Facebook)
/// are installed, and a share through either reports back done (NativeReceiver).
/// </summary>
public class AndroidNative : INative
{
	/// <summary>
	/// The id the application is published under (Env.StoreUrl).
	/// </summary>
	public static readonly string packageName = "jp.brarovik.president";

	private const string DEVICE_ID_KEY = "DEVICE_ID";

	private string m_sidToken;
	private string m_host;
	private string m_imgHost;
	private string m_region;
	private string m_dbNo;
	private int m_acv;
	private int m_acvMinor;
	private int m_adv;

	public string getPackageName()
	{
		return packageName;
	}

	public GoogleAccount[] getGoogleAccounts()
	{
		return new GoogleAccount[0];
	}

	/// <summary>
	/// An id made on first use and kept in PlayerPrefs, so it stays the same for this install.
	/// </summary>
	public string getUniqueDeviceId()
	{
		var id = PlayerPrefs.GetString(DEVICE_ID_KEY, string.Empty);
		if (string.IsNullOrEmpty(id))
		{
			id = Guid.NewGuid().ToString("N");
			PlayerPrefs.SetString(DEVICE_ID_KEY, id);
			PlayerPrefs.Save();
		}
		return id;
	}

	public int getNativeVersionCode()
	{
		return Env.compatibilityVersion;
	}

	public string getNativeVersionName()
	{
		return Env.version.ToString(3);
	}

	/// <summary>
	/// No push service: no registration id will be reported.
	/// </summary>
	public bool createRegistrationId()
	{
		return false;
	}

	public void setSidToken(string token)
	{
		m_sidToken = token;
	}

	public void setHost(string host, string imgHost)
	{
		m_host = host;
		m_imgHost = imgHost;
	}

	public void setRegion(string region)
	{
		m_region = region;
	}

	public void setDbNo(string no)
	{
		m_dbNo = no;
	}

	public void setAcv(int acv)
	{
		m_acv = acv;
	}

	public void setAcvMinor(int minor)
	{
		m_acvMinor = minor;
	}

	public void setAdv(int adv)
	{
		m_adv = adv;
	}

	public void setHeader(string region, string no, int acv, int acvMinor, int adv)
	{
		setRegion(region);
		setDbNo(no);
		setAcv(acv);
		setAcvMinor(acvMinor);
		setAdv(adv);
	}

	public string getDefaultUserAgent()
	{
		return packageName + "/" + getNativeVersionName();
	}

	public UserFromAttributeData getInstallReferrer()
	{
		return null;
	}

	public bool checkReferrerSendToAppBrowser()
	{
		return false;
	}

	public bool publishInstallToFacebook()
	{
		return false;
	}

	public string getSystemLocale()
	{
		return CultureInfo.CurrentCulture.Name.Replace('-', '_');
	}

	public string getSystemLanguage()
	{
		return CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
	}

	public void makeLocalNotification(int notificationId, int notificationSecond, string subject, string message, string url)
	{
	}

	public void cancelLocalNotification(int notificationId)
	{
	}

	public bool isAchievementServiceAvailable()
	{
		return false;
	}

	public bool isAchievementServiceConnected()
	{
		return false;
	}

	public void unlockAchievement(AchievementModel achievement)
	{
	}

	public void showAchievementsList()
	{
	}

	public void authAchievementService()
	{
	}

	public void shareFacebook(string text, byte[] pngData)
	{
		SingletonBehaviour<NativeReceiver>.Instance.ReceiveScreenShotShareSNS(true);
	}

	public void shareTwitter(string text, byte[] pngData)
	{
		SingletonBehaviour<NativeReceiver>.Instance.ReceiveScreenShotShareSNS(true);
	}

	/// <summary>
	/// The store's details of the products on sale: none, answered at once with an empty reply.
	/// </summary>
	public void GetPurchaseData()
	{
		var receiver = SingletonBehaviour<NativeReceiver>.Instance;
		if (receiver != null)
		{
			receiver.ReceivePurchaseDetail(string.Empty);
		}
	}

	public bool isInstallPackage(string packageName)
	{
		return packageName == "com.twitter.android" || packageName == "com.facebook.katana";
	}

	public void trackAdjustRegistrationEvent(string customParameterJson)
	{
	}

	public void sendIdfaOrAdidWithUid(string userId, bool debugFlg)
	{
	}

	public void print(string text)
	{
		Debug.Log(text);
	}
}
