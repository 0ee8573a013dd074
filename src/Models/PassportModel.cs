/*
 * Serialized passport state: a set flag, an id defaulting to 1, and a variation number defaulting
 * to 0, all readable and writable.
 */
namespace President.Models
{
    public class PassportModel : ModelBase
    {
        [SerializableField("isSetPassport")]
        protected bool m_isSetPassport;

        [SerializableField("passportId")]
        protected XorInt m_passportId = 1;

		[SerializableField("variationNum")]
		protected XorInt m_variationNum = 0;
        public PassportModel()
        {
        }

		public PassportModel(int id)
		{
			m_passportId = id;
		}

		/// <summary>
		/// Chains to the id constructor first, so both fields are set. The id-only constructor
		/// leaves the variation at 0.
		/// </summary>
		public PassportModel(int id, int variation): this(id)
		{
			m_variationNum = variation;
		}
        public bool isSetPassport
        {
            get
            {
                return this.m_isSetPassport;
            }
            set
            {
                this.m_isSetPassport = value;
            }
        }
        public int passportId
        {
            get
            {
                return this.m_passportId;
            }
            set
            {
                this.m_passportId = value;
            }
        }
		public int variationNum
		{
			get
			{
				return this.m_variationNum;
			}
			set
			{
				this.m_variationNum = value;
			}
		}
    }
}
