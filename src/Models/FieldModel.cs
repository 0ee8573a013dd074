/*
 * Grid cell model with serialized x and y coordinates, exposed either as a one-by-one RectArea at
 * that cell or as a Vector2 position.
 */
using UnityEngine;
using President.Models;
using President.Models.Defs;

namespace President.Models
{
	public class FieldModel : ModelBase
	{

		[SerializableField ("x")]
		public XorInt x;
		
		[SerializableField ("y")]
		public XorInt y;

		public FieldModel ()
		{
		}

		public FieldModel (Def<FieldDef>.Ref def, int x, int y, string hash) : base(hash)
		{

		}

		public RectArea GetArea ()
		{
			return new RectArea ((int)x, (int)y, 1, 1);
		}

		public Vector2 pos {
			get { return new Vector2 (x, y); }
		}

	}
}
