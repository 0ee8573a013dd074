using System;
using System.Collections.Generic;

namespace President.Common
{
    /// <summary>
    /// One saved field layout of an area, kept in the player prefs: its slot id, its name, where
    /// each building stands, and a screenshot of the field when it was saved.
    /// </summary>
    public class EditSaveDataModel
    {
        [SerializableField("id", "保存枠の番号")]
        public int id;

        [SerializableField("areaId", "エリアID")]
        public int areaId;

        [SerializableField("name", "保存データ名")]
        public string name;

        [SerializableField("buildings", "配置した建物")]
        public List<BuildingSaveDataModel> buildings = new List<BuildingSaveDataModel>();

        /// <summary>
        /// The PNG of the screenshot, Base64 encoded.
        /// </summary>
        [SerializableField("screenShot", "スクリーンショット"), Optional]
        protected string m_screenShot;

        public EditSaveDataModel()
        {
        }

        public void WriteScreenShot(byte[] png)
        {
            m_screenShot = png == null ? null : Convert.ToBase64String(png);
        }

        /// <summary>
        /// The screenshot saved with the layout, or null when there is none.
        /// </summary>
        public byte[] ReadScreenShow()
        {
            return string.IsNullOrEmpty(m_screenShot) ? null : Convert.FromBase64String(m_screenShot);
        }
    }
}
