/*
 * Wraps a Unity Color and serializes it as a list of four byte channels in r, g, b, a order.
 * Deserialization accepts that list or a dictionary with r, g, b and a keys, and GetSchema reports
 * the list form. colorFormat builds a lowercase "#rrggbbaa" string once and caches it.
 * colorMarkUpFormat wraps that string in a rich-text color tag around a {0} placeholder.
 */
using UnityEngine;

namespace President.Models
{
    public class ColorModel : IObjSerializable, IObjDeserializable
    {
        public Color color;
        protected bool isColorValid;

        protected string m_colorFormat;

        public ColorModel()
        {            
        }

        /// <summary>
        /// Parameters come in a, r, g, b order, while Color32 takes r, g, b, a. Each int is cast to
        /// byte, so 256 wraps to 0.
        /// </summary>
        public ColorModel( int a, int r, int g, int b )
        {
            color = new Color32((byte)r, (byte)g, (byte)b, (byte)a );
        }

        public ColorModel( Color color )
        {
            this.color = color;
        }

        private static DicKey __r = new DicKey("r");
        private static DicKey __g = new DicKey("g");
        private static DicKey __b = new DicKey("b");
        private static DicKey __a = new DicKey("a");

        object IObjSerializable.Serialize(SerializationContext ctx)
        {
            Color32 c = color;
            var vals = new System.Collections.Generic.List<object>();
            vals.Add(c.r);
            vals.Add(c.g);
            vals.Add(c.b);
            vals.Add(c.a);
            return ObjSerializer.Serialize(vals, ctx);
        }

        void IObjDeserializable.Deserialize(SerializationContext ctx, IDeserializationRoot o)
        {
            // If the input is neither a dictionary nor a list, this Color32(1, 1, 1, 1) is kept.
            Color32 c = new Color32(1, 1, 1, 1);
            if (o.isDictionary)
            {
                var root = o;                
                // Each key is pushed, read as an int and popped, so the root is back at the
                // dictionary before the next key is read.
                c.r = (byte)ObjSerializer.Deserialize<int>( root.Push(__r), ctx ); root.Pop();
                c.g = (byte)ObjSerializer.Deserialize<int>(root.Push(__g), ctx); root.Pop();
                c.b = (byte)ObjSerializer.Deserialize<int>(root.Push(__b), ctx); root.Pop();
                c.a = (byte)ObjSerializer.Deserialize<int>(root.Push(__a), ctx); root.Pop();
            }
            else if (o.isList)
            {
                var vals = ObjSerializer.Deserialize<System.Collections.Generic.List<int>>(o, ctx);
                // The list needs at least four entries, and each value is truncated to a byte.
                c.r = (byte)vals[0];
                c.g = (byte)vals[1];
                c.b = (byte)vals[2];
                c.a = (byte)vals[3];
            }
            color = c;
        }

        public string colorFormat
        {
            get
            {
                // Cached on the first read, so assigning color afterwards does not change the
                // returned string.
                if( m_colorFormat == null )
                {
                    Color32 color = this.color;
                    m_colorFormat = string.Format("#{0:x2}{1:x2}{2:x2}{3:x2}", color.r, color.g, color.b, color.a);
                }

                return m_colorFormat;
            }
        }

        public string	colorMarkUpFormat
        {
            // The doubled braces emit a literal {0}, for example "<color=#ff0000ff>{0}</color>",
            // so the result can be passed to another string.Format.
            get { return string.Format("<color={0}>{{0}}</color>", colorFormat); }
        }


        public static object GetSchema()
        {
            return typeof(System.Collections.Generic.List<int>);
        }
    }
}
