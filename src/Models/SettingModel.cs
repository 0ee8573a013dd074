/*
 * Holds the user's settings as the server sends them: invite code, push and feature switches,
 * language, account type and email. Most switches have setters so the client can change them
 * locally. Override copies only the stopper, security and report switches from another instance,
 * and Apply pushes the language to LanguageManager.
 */
using System;

namespace President.Models
{
    public class SettingModel
    {
        [SerializableField("inviteCode")]
        protected string m_inviteCode;

        [SerializableField("enablePush")]
        protected bool m_enablePush;

        [SerializableField("enablePushPvp")]
        protected bool m_enablePushPvp;


        [SerializableField("enableStopper")]
        protected bool m_enableStopper;

        [SerializableField("enableSecurity")]
        protected bool m_enableSecurity;

        [SerializableField("enableReport")]
        [Optional]
        protected bool m_enableReport;

        [SerializableField("language", "iso言語コード")]
        protected Language m_language;

        [SerializableField("isAdvancedUser")]
        [Obsolete]
        [TemporaryOptional]
        protected bool m_isAdvancedUser = false;

        [SerializableField("accountType")]
        [TemporaryOptional]
        protected int m_accountType = 0;

        [SerializableField("email")]
        [Optional]
        protected string m_email = null;

        [SerializableField("enableInAppNotification")]
        [TemporaryOptional]
        protected bool m_enableInAppNotification = true;

        public string inviteCode
        {
            // Splits the code into groups of three, e.g. "ABCDEFGHI" becomes "ABC-DEF-GHI". A code
            // shorter than six characters makes Substring throw, and so does a null code.
            get { return  m_inviteCode.Substring(0,3) + "-" + m_inviteCode.Substring(3,3) + "-" + m_inviteCode.Substring(6); }
        }

        public bool enablePush { get { return m_enablePush; } set { m_enablePush = value; } }
        public bool enablePushPvp { get { return m_enablePushPvp; } set { m_enablePushPvp = value; } }
        public bool enableInAppNotification { get { return m_enableInAppNotification; } set { m_enableInAppNotification = value; } }
        public bool enableStopper { get { return m_enableStopper; } set { m_enableStopper = value; } }
        public bool enableSecurity { get { return m_enableSecurity; } set { m_enableSecurity = value; } }
        public bool enableReport { get { return m_enableReport; } set { m_enableReport = value; } }
        public Language language { get { return m_language; } }
        public bool isAdvancedUser { get { return m_isAdvancedUser; }  set { m_isAdvancedUser = value; } }
        /// <summary>
        /// The stored int is cast to AccountType with no range check, so an unknown number yields
        /// an unnamed enum value rather than an error.
        /// </summary>
        public AccountType accountType { get { return (AccountType)m_accountType; }  set { m_accountType = (int)value; } }
        public string email { get {  return m_email; } set { m_email = value; } }


        /// <summary>
        /// 情報を上書きしますです
        /// </summary>
        public void Override(SettingModel other)
        {
            // A null source leaves every field as it was. Push switches, in-app notification,
            // language, account type and email are not copied by this method.
            if( other == null  ) return;
            m_enableStopper     = other.enableStopper;
            m_enableSecurity    = other.enableSecurity;
            m_enableReport      = other.enableReport;
        }

        /// <summary>
        /// 設定を本体に適用
        /// </summary>
        public void Apply()
        {
            // Only the language takes effect here. The other switches are not pushed anywhere by
            // this method.
            LanguageManager.Instance.SetCurrentLanguage(language);
        }

    }
}
