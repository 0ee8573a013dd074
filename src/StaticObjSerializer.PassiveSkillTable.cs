/*
 * Fills the shared static typeTable dictionary with entries that map integer keys 720 through 759
 * to ClassInfo records for passive skill model classes. Each record holds three things: a factory
 * that builds one instance, a factory that builds a typed List with a given starting capacity, and
 * the System.Type itself. With these, a caller holding only a key can create an object or a list,
 * or check the type, just by calling a delegate or reading a field. RegisterTypeTable36 covers
 * keys 720 to 739 and RegisterTypeTable37 covers 740 to 759. The ranges do not overlap, so the two
 * can run in either order, but both need typeTable to exist before they run.
 */
using System.Collections.Generic;
namespace President {
public partial class StaticObjSerializer{
/// <summary>
/// The static typeTable reference is copied into a local, and one info variable and one key
/// variable are reused for every entry. Each write goes through dict, so every change lands in the
/// shared table. If typeTable is null, the first dict[key] assignment throws NullReferenceException
/// and no entry is added.
/// </summary>
static void RegisterTypeTable36(){Dictionary<int, ClassInfo> dict = typeTable;ClassInfo info;
    int key;
// A new ClassInfo is created for every key before its fields are set. Without it, all keys would
// point at the same object and every entry would end up describing the last type written.
key = 720;info = new ClassInfo();
// The constructor delegate builds a new instance on each call, so two callers using the same key
// never share an object through the table.
info.constructor = () => new President.Models.Skills.AreaCollectChipCapacityPersentUpPassiveSkill();
// listConstructor passes count to List<T>(int) as the initial capacity, not the length. For count
// 4 the result is an empty list that holds 4 items before resizing, count 0 gives an empty list,
// and a negative count throws ArgumentOutOfRangeException. The list is typed to this exact class,
// so it accepts only that class or its subclasses.
info.listConstructor = (count)=> new List<President.Models.Skills.AreaCollectChipCapacityPersentUpPassiveSkill>(count);
// type names the same class the two delegates build, so a caller can compare an object's runtime
// type against the key without creating anything.
info.type = typeof(President.Models.Skills.AreaCollectChipCapacityPersentUpPassiveSkill);
// The indexer assignment adds the key, or replaces an existing entry for it, instead of throwing
// as Add would. Running this method twice, or any other write to key 720, silently keeps only the
// last ClassInfo for that key.
dict[key] = info;
key = 721;info = new ClassInfo();
info.constructor = () => new President.Models.Skills.AreaCollectChipCapacityPersentDownPassiveSkill();
info.listConstructor = (count)=> new List<President.Models.Skills.AreaCollectChipCapacityPersentDownPassiveSkill>(count);
info.type = typeof(President.Models.Skills.AreaCollectChipCapacityPersentDownPassiveSkill);
dict[key] = info;
key = 722;info = new ClassInfo();
info.constructor = () => new President.Models.Skills.AreaCollectChipCapacityUpPassiveSkill();
info.listConstructor = (count)=> new List<President.Models.Skills.AreaCollectChipCapacityUpPassiveSkill>(count);
info.type = typeof(President.Models.Skills.AreaCollectChipCapacityUpPassiveSkill);
dict[key] = info;
key = 723;info = new ClassInfo();
info.constructor = () => new President.Models.Skills.AreaCollectChipCapacityDownPassiveSkill();
info.listConstructor = (count)=> new List<President.Models.Skills.AreaCollectChipCapacityDownPassiveSkill>(count);
info.type = typeof(President.Models.Skills.AreaCollectChipCapacityDownPassiveSkill);
dict[key] = info;
key = 724;info = new ClassInfo();
info.constructor = () => new President.Models.Skills.AreaPeopleCapacityPersentUpPassiveSkill();
info.listConstructor = (count)=> new List<President.Models.Skills.AreaPeopleCapacityPersentUpPassiveSkill>(count);
info.type = typeof(President.Models.Skills.AreaPeopleCapacityPersentUpPassiveSkill);
dict[key] = info;
key = 725;info = new ClassInfo();
info.constructor = () => new President.Models.Skills.AreaPeopleCapacityPersentDownPassiveSkill();
info.listConstructor = (count)=> new List<President.Models.Skills.AreaPeopleCapacityPersentDownPassiveSkill>(count);
info.type = typeof(President.Models.Skills.AreaPeopleCapacityPersentDownPassiveSkill);
dict[key] = info;
key = 726;info = new ClassInfo();
info.constructor = () => new President.Models.Skills.AreaPeopleCapacityUpPassiveSkill();
info.listConstructor = (count)=> new List<President.Models.Skills.AreaPeopleCapacityUpPassiveSkill>(count);
info.type = typeof(President.Models.Skills.AreaPeopleCapacityUpPassiveSkill);
dict[key] = info;
key = 727;info = new ClassInfo();
info.constructor = () => new President.Models.Skills.AreaPeopleCapacityDownPassiveSkill();
info.listConstructor = (count)=> new List<President.Models.Skills.AreaPeopleCapacityDownPassiveSkill>(count);
info.type = typeof(President.Models.Skills.AreaPeopleCapacityDownPassiveSkill);
dict[key] = info;
key = 728;info = new ClassInfo();
// From key 728 the classes come from the President.Models.Skills.Passive namespace. The key only
// selects a ClassInfo, so the numbering runs on unbroken across the namespace change, and the full
// namespace on each line decides which class is meant.
info.constructor = () => new President.Models.Skills.Passive.AttackDefenseBuildingPassiveSkill();
info.listConstructor = (count)=> new List<President.Models.Skills.Passive.AttackDefenseBuildingPassiveSkill>(count);
info.type = typeof(President.Models.Skills.Passive.AttackDefenseBuildingPassiveSkill);
dict[key] = info;
key = 729;info = new ClassInfo();
info.constructor = () => new President.Models.Skills.Passive.AttackDefensePassiveSkill();
info.listConstructor = (count)=> new List<President.Models.Skills.Passive.AttackDefensePassiveSkill>(count);
info.type = typeof(President.Models.Skills.Passive.AttackDefensePassiveSkill);
dict[key] = info;
key = 730;info = new ClassInfo();
info.constructor = () => new President.Models.Skills.Passive.AttackMineDefenseBuildingPassiveSkill();
info.listConstructor = (count)=> new List<President.Models.Skills.Passive.AttackMineDefenseBuildingPassiveSkill>(count);
info.type = typeof(President.Models.Skills.Passive.AttackMineDefenseBuildingPassiveSkill);
dict[key] = info;
key = 731;info = new ClassInfo();
info.constructor = () => new President.Models.Skills.Passive.AttackReportDefenseBuildingPassiveSkill();
info.listConstructor = (count)=> new List<President.Models.Skills.Passive.AttackReportDefenseBuildingPassiveSkill>(count);
info.type = typeof(President.Models.Skills.Passive.AttackReportDefenseBuildingPassiveSkill);
dict[key] = info;
key = 732;info = new ClassInfo();
// For keys 732 through 735 the constructor delegate returns null instead of an instance, while
// listConstructor and type are still set. A caller that invokes constructor for these keys gets
// null back and must check for it before using the result. Typed lists of these classes can still
// be built, and type is the only field that names the class.
info.constructor = () => null;
info.listConstructor = (count)=> new List<President.Models.Skills.Passive.BuyoutSuccessRatePassiveSkill>(count);
info.type = typeof(President.Models.Skills.Passive.BuyoutSuccessRatePassiveSkill);
dict[key] = info;
key = 733;info = new ClassInfo();
info.constructor = () => null;
info.listConstructor = (count)=> new List<President.Models.Skills.Passive.BuyoutPriceRatePassiveSkill>(count);
info.type = typeof(President.Models.Skills.Passive.BuyoutPriceRatePassiveSkill);
dict[key] = info;
key = 734;info = new ClassInfo();
info.constructor = () => null;
info.listConstructor = (count)=> new List<President.Models.Skills.Passive.BuyoutTimeRatePassiveSkill>(count);
info.type = typeof(President.Models.Skills.Passive.BuyoutTimeRatePassiveSkill);
dict[key] = info;
key = 735;info = new ClassInfo();
info.constructor = () => null;
info.listConstructor = (count)=> new List<President.Models.Skills.Passive.AreaBuyoutTimeRatePassiveSkill>(count);
info.type = typeof(President.Models.Skills.Passive.AreaBuyoutTimeRatePassiveSkill);
dict[key] = info;
// Key 736 returns to a delegate that builds a real instance, so in this method the null-returning
// entries are only 732 to 735.
key = 736;info = new ClassInfo();
info.constructor = () => new President.Models.Skills.Passive.BuyoutSuccessRateDownPassiveSkill();
info.listConstructor = (count)=> new List<President.Models.Skills.Passive.BuyoutSuccessRateDownPassiveSkill>(count);
info.type = typeof(President.Models.Skills.Passive.BuyoutSuccessRateDownPassiveSkill);
dict[key] = info;
key = 737;info = new ClassInfo();
info.constructor = () => new President.Models.Skills.Passive.BuyoutSuccessRateUpPassiveSkill();
info.listConstructor = (count)=> new List<President.Models.Skills.Passive.BuyoutSuccessRateUpPassiveSkill>(count);
info.type = typeof(President.Models.Skills.Passive.BuyoutSuccessRateUpPassiveSkill);
dict[key] = info;
key = 738;info = new ClassInfo();
info.constructor = () => new President.Models.Skills.Passive.AvailableBuyoutPriceRateUpPassiveSkill();
info.listConstructor = (count)=> new List<President.Models.Skills.Passive.AvailableBuyoutPriceRateUpPassiveSkill>(count);
info.type = typeof(President.Models.Skills.Passive.AvailableBuyoutPriceRateUpPassiveSkill);
dict[key] = info;
key = 739;info = new ClassInfo();
info.constructor = () => new President.Models.Skills.Passive.BuyoutPriceRateDownPassiveSkill();
info.listConstructor = (count)=> new List<President.Models.Skills.Passive.BuyoutPriceRateDownPassiveSkill>(count);
info.type = typeof(President.Models.Skills.Passive.BuyoutPriceRateDownPassiveSkill);
dict[key] = info;
}
/// <summary>
/// Continues the same pattern on the same typeTable for keys 740 through 759, directly after key
/// 739, the last one set in RegisterTypeTable36. A new entry added here must use an unused key, or
/// the indexer assignment replaces the entry already stored under it.
/// </summary>
static void RegisterTypeTable37(){Dictionary<int, ClassInfo> dict = typeTable;ClassInfo info;
    int key;
key = 740;info = new ClassInfo();
info.constructor = () => new President.Models.Skills.Passive.AvailableBuyoutTimeRateUpPassiveSkill();
info.listConstructor = (count)=> new List<President.Models.Skills.Passive.AvailableBuyoutTimeRateUpPassiveSkill>(count);
info.type = typeof(President.Models.Skills.Passive.AvailableBuyoutTimeRateUpPassiveSkill);
dict[key] = info;
key = 741;info = new ClassInfo();
info.constructor = () => new President.Models.Skills.Passive.AvailableBuyoutTimeRateDownPassiveSkill();
info.listConstructor = (count)=> new List<President.Models.Skills.Passive.AvailableBuyoutTimeRateDownPassiveSkill>(count);
info.type = typeof(President.Models.Skills.Passive.AvailableBuyoutTimeRateDownPassiveSkill);
dict[key] = info;
// Keys 742 and 743 again use the Passive namespace, while the entries from 744 on name classes
// directly under President.Models.Skills.
key = 742;info = new ClassInfo();
info.constructor = () => new President.Models.Skills.Passive.AreaCollectCoinCapacityPersentDownPassiveSkill();
info.listConstructor = (count)=> new List<President.Models.Skills.Passive.AreaCollectCoinCapacityPersentDownPassiveSkill>(count);
info.type = typeof(President.Models.Skills.Passive.AreaCollectCoinCapacityPersentDownPassiveSkill);
dict[key] = info;
key = 743;info = new ClassInfo();
info.constructor = () => new President.Models.Skills.Passive.AreaCollectCoinCapacityPersentUpPassiveSkill();
info.listConstructor = (count)=> new List<President.Models.Skills.Passive.AreaCollectCoinCapacityPersentUpPassiveSkill>(count);
info.type = typeof(President.Models.Skills.Passive.AreaCollectCoinCapacityPersentUpPassiveSkill);
dict[key] = info;
key = 744;info = new ClassInfo();
// Key 744 is the only entry in this method whose constructor returns null. Lists of
// CasinoPassiveSkill and type checks still work through the other two fields, but a caller asking
// for an instance gets null.
info.constructor = () => null;
info.listConstructor = (count)=> new List<President.Models.Skills.CasinoPassiveSkill>(count);
info.type = typeof(President.Models.Skills.CasinoPassiveSkill);
dict[key] = info;
key = 745;info = new ClassInfo();
info.constructor = () => new President.Models.Skills.CasinoExchangePassiveSkill();
info.listConstructor = (count)=> new List<President.Models.Skills.CasinoExchangePassiveSkill>(count);
info.type = typeof(President.Models.Skills.CasinoExchangePassiveSkill);
dict[key] = info;
key = 746;info = new ClassInfo();
info.constructor = () => new President.Models.Skills.CasinoBetPvpPassiveSkill();
info.listConstructor = (count)=> new List<President.Models.Skills.CasinoBetPvpPassiveSkill>(count);
info.type = typeof(President.Models.Skills.CasinoBetPvpPassiveSkill);
dict[key] = info;
key = 747;info = new ClassInfo();
info.constructor = () => new President.Models.Skills.CasinoSlotPassiveSkill();
info.listConstructor = (count)=> new List<President.Models.Skills.CasinoSlotPassiveSkill>(count);
info.type = typeof(President.Models.Skills.CasinoSlotPassiveSkill);
dict[key] = info;
key = 748;info = new ClassInfo();
info.constructor = () => new President.Models.Skills.CollectCoinCapacityPersentUpPassiveSkill();
info.listConstructor = (count)=> new List<President.Models.Skills.CollectCoinCapacityPersentUpPassiveSkill>(count);
info.type = typeof(President.Models.Skills.CollectCoinCapacityPersentUpPassiveSkill);
dict[key] = info;
key = 749;info = new ClassInfo();
info.constructor = () => new President.Models.Skills.CollectCoinCapacityPersentDownPassiveSkill();
info.listConstructor = (count)=> new List<President.Models.Skills.CollectCoinCapacityPersentDownPassiveSkill>(count);
info.type = typeof(President.Models.Skills.CollectCoinCapacityPersentDownPassiveSkill);
dict[key] = info;
key = 750;info = new ClassInfo();
info.constructor = () => new President.Models.Skills.CollectCoinCapacityUpPassiveSkill();
info.listConstructor = (count)=> new List<President.Models.Skills.CollectCoinCapacityUpPassiveSkill>(count);
info.type = typeof(President.Models.Skills.CollectCoinCapacityUpPassiveSkill);
dict[key] = info;
key = 751;info = new ClassInfo();
info.constructor = () => new President.Models.Skills.CollectCoinCapacityDownPassiveSkill();
info.listConstructor = (count)=> new List<President.Models.Skills.CollectCoinCapacityDownPassiveSkill>(count);
info.type = typeof(President.Models.Skills.CollectCoinCapacityDownPassiveSkill);
dict[key] = info;
// Keys 752 to 755 do not follow the Up and Down pairing order of the entries above them, so code
// that looks up these skills must use the exact key shown on each line rather than work it out
// from a pattern.
key = 752;info = new ClassInfo();
info.constructor = () => new President.Models.Skills.PeopleCapacityUpPassiveSkill();
info.listConstructor = (count)=> new List<President.Models.Skills.PeopleCapacityUpPassiveSkill>(count);
info.type = typeof(President.Models.Skills.PeopleCapacityUpPassiveSkill);
dict[key] = info;
key = 753;info = new ClassInfo();
info.constructor = () => new President.Models.Skills.PeopleCapacityPersentDownPassiveSkill();
info.listConstructor = (count)=> new List<President.Models.Skills.PeopleCapacityPersentDownPassiveSkill>(count);
info.type = typeof(President.Models.Skills.PeopleCapacityPersentDownPassiveSkill);
dict[key] = info;
key = 754;info = new ClassInfo();
info.constructor = () => new President.Models.Skills.PeopleChipCapacityUpPassiveSkill();
info.listConstructor = (count)=> new List<President.Models.Skills.PeopleChipCapacityUpPassiveSkill>(count);
info.type = typeof(President.Models.Skills.PeopleChipCapacityUpPassiveSkill);
dict[key] = info;
key = 755;info = new ClassInfo();
info.constructor = () => new President.Models.Skills.PeopleCapacityDownPassiveSkill();
info.listConstructor = (count)=> new List<President.Models.Skills.PeopleCapacityDownPassiveSkill>(count);
info.type = typeof(President.Models.Skills.PeopleCapacityDownPassiveSkill);
dict[key] = info;
key = 756;info = new ClassInfo();
info.constructor = () => new President.Models.Skills.CollectItemPersentUpPassiveSkill();
info.listConstructor = (count)=> new List<President.Models.Skills.CollectItemPersentUpPassiveSkill>(count);
info.type = typeof(President.Models.Skills.CollectItemPersentUpPassiveSkill);
dict[key] = info;
key = 757;info = new ClassInfo();
info.constructor = () => new President.Models.Skills.CollectItemPersentDownPassiveSkill();
info.listConstructor = (count)=> new List<President.Models.Skills.CollectItemPersentDownPassiveSkill>(count);
info.type = typeof(President.Models.Skills.CollectItemPersentDownPassiveSkill);
dict[key] = info;
key = 758;info = new ClassInfo();
info.constructor = () => new President.Models.Skills.CollectItemCountUpPassiveSkill();
info.listConstructor = (count)=> new List<President.Models.Skills.CollectItemCountUpPassiveSkill>(count);
info.type = typeof(President.Models.Skills.CollectItemCountUpPassiveSkill);
dict[key] = info;
// The last entry, key 759, closes this method's range. Together the two methods contribute 40
// keys, 720 through 759, with none skipped, and five of them (732 to 735 and 744) have
// constructors that return null.
key = 759;info = new ClassInfo();
info.constructor = () => new President.Models.Skills.CollectItemCountDownPassiveSkill();
info.listConstructor = (count)=> new List<President.Models.Skills.CollectItemCountDownPassiveSkill>(count);
info.type = typeof(President.Models.Skills.CollectItemCountDownPassiveSkill);
dict[key] = info;
}
}
}
