/*
 * Declares the native platform calls the Unity game depends on. They cover package and device
 * identity, values for request headers, install referrer and ad tracking, local notifications, the
 * achievement service, social sharing, purchases and logging.
 */
using UnityEngine;

public interface INative
{
	string getPackageName();

	GoogleAccount[] getGoogleAccounts();

	string getUniqueDeviceId();

	int getNativeVersionCode();
	
	string getNativeVersionName();

	bool createRegistrationId();
	
	void setSidToken(string token);
	
	void setHost(string host, string imgHost);
	
	void setRegion(string region);
	
	void setDbNo(string no);
	
	void setAcv(int acv);
	
	void setAcvMinor(int minor);

	void setAdv(int adv);

	/// <summary>
	/// Takes in one call the same five values that setRegion, setDbNo, setAcv, setAcvMinor and
	/// setAdv each take separately.
	/// </summary>
	void setHeader(string region, string no, int acv, int acvMinor, int adv);
	
	string getDefaultUserAgent();

	UserFromAttributeData getInstallReferrer();

	bool checkReferrerSendToAppBrowser();

	bool publishInstallToFacebook();

	string getSystemLocale();

	string getSystemLanguage();
	
	void makeLocalNotification(int notificationId, int notificationSecond, string subject, string message, string url);
	void cancelLocalNotification(int notificationId);

	bool isAchievementServiceAvailable();

	bool isAchievementServiceConnected();

	void unlockAchievement(AchievementModel achievement);

	void showAchievementsList();

	void authAchievementService();
	
	void shareFacebook(string text, byte[] pngData);
	void shareTwitter(string text, byte[] pngData);

	/// <summary>
	/// Returns nothing, so any purchase data must reach callers by some other path.
	/// </summary>
	void GetPurchaseData();

	bool isInstallPackage(string packageName);

	void trackAdjustRegistrationEvent(string customParameterJson);

	void sendIdfaOrAdidWithUid(string userId, bool debugFlg);

	void print(string text);
}
