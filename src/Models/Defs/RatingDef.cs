/*
 * Holds one rating tier's data as serialized fields: a translated name and class name, a star
 * count, up and down point values, and two image file names, one for a normal image and one for a
 * big one. Each field has a read-write property with no checks, so any code holding the def can
 * change it.
 */
namespace President.Models.Defs
{
    [StaticSerializable]
    public class RatingDef : Def<RatingDef>
    {
        [SerializableField("name")]
        protected TranslateModel m_name;

        [SerializableField("className")]
        protected TranslateModel m_className;

        [SerializableField("starNum"),Optional]
        protected XorInt m_starNum = 0;

        [SerializableField("upPoint")]
        protected XorInt m_upPoint = 0;

        [SerializableField("downPoint")]
        protected XorInt m_downPoint = 0;

        [SerializableField("fileName")]
        protected TranslateModel m_fileName;

        [SerializableField("fileNameBig")]
        protected TranslateModel m_fileNameBig;

        public TranslateModel name
        {
            get { return this.m_name; }
            set { this.m_name = value; }
        }

        public TranslateModel className
        {
            get { return this.m_className; }
            set { this.m_className = value; }
        }

        /// <summary>
        /// The integer properties store through XorInt fields, which start at 0, and cast back to
        /// int on read.
        /// </summary>
        public int starNum
        {
            get { return (int)this.m_starNum; }
            set { this.m_starNum = value; }
        }

        public int upPoint
        {
            get { return (int)this.m_upPoint; }
            set { this.m_upPoint = value; }
        }

        public int downPoint
        {
            get { return (int)this.m_downPoint; }
            set { this.m_downPoint = value; }
        }

        public TranslateModel fileName
        {
            get { return this.m_fileName; }
            set { this.m_fileName = value; }
        }

        public TranslateModel fileNameBig
        {
            get { return this.m_fileNameBig; }
            set { this.m_fileNameBig = value; }
        }
    }
}
