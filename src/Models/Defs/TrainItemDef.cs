
/*
 * Rebuilds a train item definition from a keyed serialized dictionary. Deserialize reads each
 * field by pushing its key, reading the value and popping back, so each lookup starts at the same
 * level. Name, image and description go through ObjSerializer as TranslateModel, numeric values
 * are wrapped with the context, and two keys are optional.
 */
namespace President.Models.Defs
{
    /***
     * 기차 아이템
     */
    [SubClass(ItemDef.TYPE.TRAIN)]
    [StaticSerializable]
    public class TrainItemDef : ItemDef, IStaticSerializable
    {
        public TrainItemDef () : base()
        {
        }

        // > StaticHelper 에 선언된 방식대로 string 에 대한 Key 를 static으로 선언
        private static DicKey __m_name                = new DicKey("name");
        private static DicKey __m_saleCoin            = new DicKey("saleCoin");
        private static DicKey __m_gold                = new DicKey("gold");
        /// <summary>
        /// The image field is read from the "fileName" key.
        /// </summary>
        private static DicKey __m_image               = new DicKey("fileName");
        private static DicKey __m_description         = new DicKey("description");
        private static DicKey __m_canFillByGold       = new DicKey("canFillByGold");
        private static DicKey __m_id                  = new DicKey("id");

        private static DicKey __m_compatibleVersion   = new DicKey("v");

        void IStaticSerializable.Deserialize (SerializationContext ctx, IDeserializationRoot dic)
        {
            IDeserializationRoot el = null;

            // Each Push must be matched by a Pop before the next key, or that key would be looked
            // up inside this child element.
            el = dic.Push(__m_name);
            m_name = (TranslateModel) ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), el);
            dic.Pop();

            el = dic.Push(__m_saleCoin);
            m_saleCoin = new XorInt(el.intValue, ctx);
            dic.Pop();

            el = dic.Push(__m_gold);
            m_gold = new XorFloat(el.floatValue, ctx);
            dic.Pop();

            el = dic.Push(__m_image);
            m_image = (TranslateModel) ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), el);
            dic.Pop();

            el = dic.Push(__m_description);
            m_description = (TranslateModel) ObjSerializer.DeserializeIObjSerializable(ctx, typeof(TranslateModel), el);
            dic.Pop();

            // TryPush only moves into the key when it exists, leaving dic itself at the child, so
            // Pop belongs inside the if; when absent, m_canFillByGold is not assigned.
            if (dic.TryPush(__m_canFillByGold)) {
                el = dic;
                m_canFillByGold = el.boolValue;
                dic.Pop();
            }

            el = dic.Push(__m_id);
            m_id = new XorInt(el.intValue, ctx);
            dic.Pop();

            // A missing "v" key likewise leaves m_compatibleVersion unassigned.
            if (dic.TryPush(__m_compatibleVersion)) {
                el = dic;
                m_compatibleVersion = new XorInt(el.intValue, ctx);
                dic.Pop();
            }
        }

        /// <summary>
        /// Returns TRAIN, the same value given to the SubClass attribute on this class.
        /// </summary>
        public override ItemDef.TYPE type { get { return TYPE.TRAIN; } }
    }
}
