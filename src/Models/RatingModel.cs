using System.Linq;

namespace President.Models
{
	/// <summary>
	/// 評価点マスタ。ユーザのレーティングの更新タイミングでしか触らないので、ロックは取らない。
	/// </summary>
	public class RatingModel : ModelBase
	{
		[SerializableField("id")] Def<Defs.RatingDef>.Ref m_def = null;
		/// <summary>
		/// m_def starts null, so def and the icon getters throw until it is deserialized or
		/// SetDummy assigns one.
		/// </summary>
		public Defs.RatingDef def { get { return m_def.Value; } }

		[SerializableField("point")] protected XorInt m_point = 0;
		public int point
		{
			get { return m_point; }
			set { m_point = value; }
		}

		public void UpdateModel(RatingModel model)
		{
			m_def = model.def.Reference;
			m_point = new XorInt(model.point);
		}

		public RatingModel SetDummy()
		{
			// Points at rating id 1, leaves point unchanged and returns this for chaining.
			m_def = new Def<Defs.RatingDef>.Ref(1);
			return this;
		}

		/// <summary>
		/// A rating at the given points: the first tier by id whose upPoint is above them, or the
		/// last tier when none is.
		/// </summary>
		public static RatingModel FromPoint(int point)
		{
			var defs = Def<Defs.RatingDef>.GetAll().OrderBy(d => d.id).ToList();
			var def = defs.FirstOrDefault(d => point < d.upPoint) ?? defs.Last();
			var model = new RatingModel();
			model.m_def = def.Reference;
			model.m_point = point;
			return model;
		}

		public SpriteRepresentation GetIconBig()
		{
			return GetIconBig(def);
		}

		public static SpriteRepresentation GetIconBig(Defs.RatingDef def)
		{
			return SpriteRepresentation.Rate(def.fileNameBig);
		}

		public SpriteRepresentation GetIcon()
		{
			return SpriteRepresentation.Rate(def.fileName);
		}
	}
}
