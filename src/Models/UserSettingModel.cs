/*
 * Wraps the SettingModel found under the "setting" key and exposes it read-only.
 */
namespace President.Models
{
    public class UserSettingModel
    {
        [SerializableField("setting")]
        protected SettingModel m_setting;

        public SettingModel setting
        {
            get { return m_setting; } 
        }
    }
}
