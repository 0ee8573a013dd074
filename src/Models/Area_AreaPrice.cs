/*
 * AreaPrice stores one price tier as a coin price and a size, which the serialized description
 * gives as x + y. GetNextPrice picks the tier for a rectangle and wraps its coin price in a
 * PriceModel.
 */
using System.Collections.Generic;
using System.Linq;

namespace President.Models
{
    /// <summary>エリア価格データ構造.</summary>
    public class AreaPrice
    {
        /// <summary>ゲームコイン価格.</summary>
        [SerializableField("coin")]
        public int coin;

        /// <summary>面積（x+y）.</summary>
        [SerializableField("size", "x+yの値")]
        public int size;

        /// <summary>コンストラクタ.</summary>
        public AreaPrice() {}

        /// <summary>コンストラクタ.</summary>
        public AreaPrice(int coin, int size)
        {
            this.coin = coin;
            this.size = size;
        }
    }

    public static class AreaPriceExtensions
    {
        /// <summary>
        /// 次のエリア価格を取得.
        /// </summary>
        /// <returns>The next price.</returns>
        /// <param name="areas">Areas.</param>
        /// <param name="rect">Area.</param>
        public static PriceModel GetNextPrice(this List<AreaPrice> areas, RectArea rect)
        {
            // The list is searched in stored order for the first tier whose size is at least width
            // + height + 1, falling back to the last tier. For a 10 × 10 rectangle the size is 21,
            // and with tiers of 20, 25 and 30 the 25 tier is chosen. An empty list makes Last
            // throw.
            int size = rect.width + rect.height + 1;
            var model = areas.FirstOrDefault(x => x.size >= size) ?? areas.Last();
            // The second PriceModel argument is always 0 here.
            return new PriceModel(model.coin, 0);
        }
    }
}
