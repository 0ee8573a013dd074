/*
 * Checks and applies payments of a PriceModel (coin, gold, battle point and items) against an
 * IHasMoney holder. Each IHasPrice overload resolves the price through GetActualPrice, which
 * returns priceable.price as it stands, then calls the PriceModel overload. IsPayable, FailDetail
 * and the GetInsufficient methods only read balances. Pay, BuyoutPay and GetFee change them, and
 * Pay deducts without checking, so a balance can go below zero unless IsPayable is called first.
 * The buyout and fee variants scale amounts by a rate and floor each one.
 */
using System;
using System.Collections.Generic;
using President.Models;

namespace President.Models
{
  /// <summary>
  /// IHasMoneyExtensionクラス：アイテムのやり取り計算をするクラス
  /// </summary>
  public static class IHasMoneyExtension {
    private static Logger logger = new Logger("president.models.has_money_extension");

    public static PriceModel GetActualPrice(this IHasMoney money, IHasPrice priceable) {
      var price = priceable.price;
      return price;
    }

    public static PayableResult IsPayable(this IHasMoney money, IHasPrice priceable) {
      var price = money.GetActualPrice(priceable);
      return money.IsPayable(price);
    }

    /// <summary>
    /// Checks coin, gold, battle point and items in that order and returns only the first
    /// shortfall. A holder short of both coin and items gets InsufficientCoin.
    /// </summary>
    public static PayableResult IsPayable(this IHasMoney money, PriceModel price) {
      if (price.coin > money.coin) {
        return PayableResult.InsufficientCoin;
      }
      if (price.gold > money.gold) {
        return PayableResult.InsufficientGold;
      }
      if (price.point > money.battlePoint) {
        return PayableResult.InsufficientBattlePoint;
      }
      if (!money.items.HasAll(price.items)) {
        return PayableResult.InsufficientItem;
      }
      return PayableResult.Succeeded;
    }

    public static List<PayableResult> FailDetail(this IHasMoney money, IHasPrice priceable) {
      var price = money.GetActualPrice(priceable);
      return money.FailDetail(price);
    }

    /// <summary>
    /// Collects every shortfall rather than the first one, testing coin, battle point and items. An
    /// empty list means none of these fell short.
    /// </summary>
    public static List<PayableResult> FailDetail(this IHasMoney money, PriceModel price) {
      var results = new List<PayableResult>();
      if (price.coin > money.coin) {
        results.Add(PayableResult.InsufficientCoin);
      }
      if (price.point > money.battlePoint) {
        results.Add(PayableResult.InsufficientBattlePoint);
      }
      if (!money.items.HasAll(price.items)) {
        results.Add(PayableResult.InsufficientItem);
      }
      return results;
    }

    public static void Pay(this IHasMoney money, IHasPrice priceable) {
      var price = money.GetActualPrice(priceable);
      money.Pay(price);
    }

    /// <summary>
    /// Deducts coin and battle points from the holder and hands the price's items to items.Pay.
    /// </summary>
    public static void Pay(this IHasMoney money, PriceModel price) {
      money.coin -= price.coin;
      money.battlePoint -= price.point;
      money.items.Pay(price.items);
    }

    public static PriceModel GetInsufficientPrice(this IHasMoney money, IHasPrice priceable) {
      return money.GetInsufficientPrice(money.GetActualPrice(priceable));
    }

    /// <summary>
    /// Each currency's shortfall is clamped at zero: a price of 100 coins against 30 held gives 70,
    /// while 150 held gives 0 rather than -50.
    /// </summary>
    public static PriceModel GetInsufficientPrice(this IHasMoney money, PriceModel price) {
      return new PriceModel(
        Mathi.Max(0, price.coin - money.coin),
        Mathi.Max(0, price.gold - money.gold),
        Mathi.Max(0, price.point - money.battlePoint),
        money.items.GetInsufficients(price.items)
      );
    }

    public static List<ItemModel> GetInsufficientItems(this IHasMoney money, IHasPrice priceable) {
      return money.GetInsufficientItems(money.GetActualPrice(priceable));
    }

    public static List<ItemModel> GetInsufficientItems(this IHasMoney money, PriceModel price) {
      return money.items.GetInsufficients(price.items);
    }

    public static PriceModel GetFinalPrice(this IHasMoney money, IHasPrice price) {
      return money.GetFinalPrice(money.GetActualPrice(price));
    }

    // もとの支払い内容から、ジェムで代用できた場合の支払い最終計算
    public static PriceModel GetFinalPrice(this IHasMoney money, PriceModel price) {
      PriceModel final = new PriceModel(price);
      // アイテムが不足分を算出
      List<ItemModel> insufficients = money.GetInsufficientItems(price);
      // When any item is short, the whole item list is converted, not just the missing part. Its
      // gold price is added and all of its items are subtracted. Otherwise the price comes back
      // with its items intact.
      if (insufficients.Any()) {  // 1個でも足りないものが在れば
        // 足りないものを代わりにジェムでの支払いに上乗せ
        final = final.Add(price.items.GetGoldPrice());
        // 支払いに不足するアイテムが無ければなかったことにする
        final = final.Sub(new PriceModel(0, 0, 0, price.items));
      }
      return final;
    }

    public static PayableResult IsBuyoutable(this IHasMoney money, IHasPrice priceable, float rate) {
      var price = money.GetActualPrice(priceable);
      return money.IsBuyoutable(price, rate);
    }

    /// <summary>
    /// Coin and gold are scaled by the rate and floored before comparing: 99 coins at rate 0.5
    /// needs floor(49.5) = 49. Battle points and items are not checked.
    /// </summary>
    public static PayableResult IsBuyoutable(this IHasMoney money, PriceModel price, float rate) {
      if ((int)System.Math.Floor(price.coin * rate) > money.coin) {
        return PayableResult.InsufficientCoin;
      }
      if ((int)System.Math.Floor(price.gold * rate) > money.gold) {
        return PayableResult.InsufficientGold;
      }
      return PayableResult.Succeeded;
    }

    public static void BuyoutPay(this IHasMoney money, IHasPrice priceable, float rate) {
      var price = money.GetActualPrice(priceable);
      money.BuyoutPay(price, rate);
    }

    /// <summary>
    /// Deducts only the floored coin share, the same amount IsBuyoutable compares against.
    /// </summary>
    public static void BuyoutPay(this IHasMoney money, PriceModel price, float rate) {
      money.coin -= (int)System.Math.Floor(price.coin * rate);
    }

    public static void GetFee(this IHasMoney money, IHasPrice priceable, float rate) {
      var price = money.GetActualPrice(priceable);
      money.GetFee(price, rate);
    }

    /// <summary>
    /// Credits the holder with floored shares of coin and battle points: a price of 10 coins and 3
    /// points at rate 0.5 adds 5 coins and 1 point.
    /// </summary>
    public static void GetFee(this IHasMoney money, PriceModel price, float rate) {
      money.coin += (int)System.Math.Floor(price.coin * rate);
      money.battlePoint += (int)System.Math.Floor(price.point * rate);
    }
  }
}
