/*
 * Read-only serialized model for one picture-book list: its id, header and discovery images,
 * captured and reward progress counts, its item entries, and links to neighbouring lists. The
 * translated names are returned as strings through TranslateModel's conversion. The optional next
 * and previous ids start at 0.
 */
namespace President.Models
{
    using System.Collections.Generic;

    public class PictureBookItemListModel : ModelBase
    {
        [SerializableField("id")]
        protected XorInt m_id;
        [SerializableField("headImageName")]
        protected TranslateModel m_headImageName;
        [SerializableField("discoveryImageName"), TemporaryOptional]
        protected TranslateModel m_discoveryImageName;
        [SerializableField("capturedTargetCount")]
        protected int m_capturedTargetCount;
        [SerializableField("totalTargetCount")]
        protected int m_totalTargetCount;
        [SerializableField("receivedRewardCount")]
        protected int m_receivedRewardCount;
        [SerializableField("totalRewardCount")]
        protected int m_totalRewardCount;
        [SerializableField("targets")]
        private List<PictureBookItemModel> m_items = new List<PictureBookItemModel>();
        [SerializableField("nextId"), Optional]
        protected XorInt m_nextId = 0;
        [SerializableField("previousId"), Optional]
        protected XorInt m_previousId = 0;

        public PictureBookItemListModel()
        {
        }

        public int id
        {
            get
            {
                return this.m_id;
            }
        }

        public string headImageName
        {
            get
            {
                return this.m_headImageName;
            }
        }

        public string discoveryImageName
        {
            get
            {
                return this.m_discoveryImageName;
            }
        }

        public int capturedTargetCount
        {
            get
            {
                return this.m_capturedTargetCount;
            }
        }

        public int totalTargetCount
        {
            get
            {
                return this.m_totalTargetCount;
            }
        }

        public int receivedRewardCount
        {
            get
            {
                return this.m_receivedRewardCount;
            }
        }

        public int totalRewardCount
        {
            get
            {
                return this.m_totalRewardCount;
            }
        }

        public List<PictureBookItemModel> items
        {
            get
            {
                return this.m_items;
            }
        }

        public int nextId
        {
            get
            {
                return this.m_nextId;
            }
        }

        public int previousId
        {
            get
            {
                return this.m_previousId;
            }
        }
    }
}
