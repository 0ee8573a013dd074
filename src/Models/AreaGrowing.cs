
/*
 * Pairs a population with an area size, which the serialized description gives as x times y. The
 * constructor copies both values unchanged.
 */
namespace President.Models
{
    /// <summary>エリア成長データ構造.</summary>
    public class AreaGrowing
    {
        /// <summary>人口.</summary>
        [SerializableField("people")]
        public int people;

        /// <summary>面積（x*y）.</summary>
        [SerializableField("size", "x*yの値")]
        public int size;

        /// <summary>コンストラクタ.</summary>
        public AreaGrowing(){}

        /// <summary>コンストラクタ.</summary>
        public AreaGrowing(int people, int size)
        {
            this.people = people;
            this.size = size;
        }
    }
}
