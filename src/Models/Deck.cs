/*
 * Records a player's chosen buildings in two forms: placed buildings by hash, and stored buildings
 * as a copy count per building parameter id. Serialize writes both as one list of tagged
 * dictionaries, and Deserialize reads such a list back into the same two collections.
 * CreateDeckList builds decks from a deck view model, and CreateViewModel builds the candidate
 * targets and marks which deck holds each one. The extension class copies decks onto a user and
 * saves, tallies targets by model id, and lazily picks a random, type-weighted recommendation
 * under a cost limit.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using President.App;
using President.Models.Defs;
using President.ViewModels;
using President.Models.Apis;
using UnityEngine;
using DateTime = System.DateTime;
using TimeSpan = System.TimeSpan;

namespace President.Models
{
    public class Deck : IObjSerializable, IObjDeserializable
    {
        static Logger logger = new Logger("deck");

        /// <summary>
        /// Hashes of placed buildings; being a set, a building is in the deck at most once, so
        /// GetCount for a placed building returns only 1 or 0.
        /// </summary>
        HashSet<string> m_fromField = new HashSet<string> ();
        /// <summary>
        /// Maps a building parameter id to its number of stored copies; Remove drops an entry once
        /// its count reaches zero.
        /// </summary>
        Dictionary<int, int> m_fromStorage = new Dictionary<int, int> ();

        /// <summary>
        /// Keys used to probe each list element in Deserialize; an element with a hash key is read
        /// as a placed building, otherwise one with buildingParamId as stored copies.
        /// </summary>
        static DicKey __hash = new DicKey ("hash");
        static DicKey __buildingParamId = new DicKey ("buildingParamId");
        static DicKey __count = new DicKey ("count");

        /// <summary>
        /// Writes field entries first, then storage entries; if anything throws, the exception is
        /// reported and an empty list is returned, so partly built data is discarded.
        /// </summary>
        object IObjSerializable.Serialize (SerializationContext ctx)
        {
            try {
                List<object> datas = new List<object> ();
                foreach (var key in m_fromField) {
                    datas.Add (new Dictionary<string, object> () {
                        { "type", "FIELD" },
                        { "hash", ObjSerializer.Serialize (key, ctx) }
                    });
                }

                foreach (var key in m_fromStorage) {
                    datas.Add (new Dictionary<string, object> () {
                        { "type", "STORAGE" },
                        { "buildingParamId", ObjSerializer.Serialize (key.Key, ctx) },
                        { "count", ObjSerializer.Serialize (key.Value, ctx) },
                    });
                }

                return datas;
            } catch (System.Exception e) {
                ExceptionDebugger.DetectUnsupportedException (e);
                return new List<object> ();
            }
        }

        /// <summary>
        /// Input that is not a list is ignored, and entries are added to the current contents
        /// rather than replacing them. The "type" tag is not read, elements with neither key are
        /// skipped, and for a repeated buildingParamId the last count wins. Each Push is paired
        /// with a Pop to move the cursor back to the element.
        /// </summary>
        void IObjDeserializable.Deserialize (SerializationContext ctx, IDeserializationRoot o)
        {
            try {
                var dict = o;
                if (!dict.isList) {
                    return;
                }

                dict.EachList (() => {
                    var d = dict;
                    if (d.ContainsKey (__hash)) {
                        string hash = ObjSerializer.Deserialize<string> (d.Push (__hash), ctx);
                        d.Pop ();
                        m_fromField.Add (hash);
                    } else if (d.ContainsKey (__buildingParamId)) {
                        int buildingParamId = ObjSerializer.Deserialize<int> (d.Push (__buildingParamId), ctx);
                        d.Pop ();
                        int count = ObjSerializer.Deserialize<int> (d.Push (__count), ctx);
                        d.Pop ();
                        m_fromStorage[buildingParamId] = count;
                    }
                });
            } catch (System.Exception e) {
                ExceptionDebugger.DetectUnsupportedException (e);
            }
        }

        public List<string> fields
        {
            get {
                // Returns a new list on each call, in the set's enumeration order.
                return m_fromField.ToList ();
            }
        }

        /// <summary>
        /// Takes the other deck's collections by reference rather than copying them, so later
        /// changes through either deck are seen by both.
        /// </summary>
        public void Apply (Deck deck)
        {
            m_fromField = deck.m_fromField;
            m_fromStorage = deck.m_fromStorage;
        }

        public void Add (CollectionManager<BuildingModel>.Ref building)
        {
            m_fromField.Add (building.hash);
        }

        /// <summary>
        /// Increments the stored count for this parameter; adding the same parameter twice to an
        /// empty deck leaves count 2.
        /// </summary>
        public void Add (Def<BuildingParameterDef>.Ref param)
        {
            int key = param.id;
            int count = 0;
            m_fromStorage.TryGetValue (key, out count);
            count++;
            m_fromStorage[key] = count;
        }

        public void Remove (CollectionManager<BuildingModel>.Ref building)
        {
            m_fromField.Remove (building.hash);
        }

        /// <summary>
        /// The parameter must already be in the deck, since the indexer is read before any check; a
        /// count going from 1 to 0 removes the key, which keeps IsEmpty and GetCount consistent.
        /// </summary>
        public void Remove (Def<BuildingParameterDef>.Ref param)
        {
            m_fromStorage[param.id] = m_fromStorage [param.id] - 1;
            if (m_fromStorage [param.id] == 0) {
                m_fromStorage.Remove (param.id);
            }
        }

        public int GetCount (CollectionManager<BuildingModel>.Ref building)
        {
            return m_fromField.Contains (building.hash) ? 1 : 0;
        }

        public int GetCount (Def<BuildingParameterDef>.Ref param)
        {
            int count = 0;
            m_fromStorage.TryGetValue (param.id, out count);
            return count;
        }

        public bool IsEmpty ()
        {
            return !(m_fromField.Any () || m_fromStorage.Any ());
        }

        /// <summary>
        /// A placed building adds its def's stockCost once, and only if its hash is among the
        /// user's current buildings; stored entries add stockCost times count, e.g. two copies
        /// costing 3 add 6.
        /// </summary>
        public int GetTotalCost (UserModel user)
        {
            int result = 0;

            var userBuilings = user.buildings.userBuildings [user];
            foreach (var userB in userBuilings) {
                if (m_fromField.Contains (userB.hash)) {
                    result += userB.def.stockCost;
                }
            }

            foreach (var keyValue in m_fromStorage) {
                result += Def<BuildingParameterDef>.Get (keyValue.Key).building.stockCost * keyValue.Value;
            }

            return result;
        }

        /// <summary>
        /// Yields placed buildings in the user's building order, then one def per stored parameter
        /// id, regardless of how many copies that id holds.
        /// </summary>
        public IEnumerable<BuildingParameterDef> GetAll (UserModel user)
        {
            var userBuilings = user.buildings.userBuildings [user];

            foreach (var userB in userBuilings) {
                if (m_fromField.Contains (userB.hash)) {
                    yield return userB.buildingParam;
                }
            }

            foreach (var kv in m_fromStorage) {
                yield return Def<BuildingParameterDef>.Get (kv.Key);
            }
        }

        // StorageBuildingは保管場所のIDではなく建物のIDでセットしないといけないので注意
        public IEnumerable<ReservedStorageBuildingModel> ToReservation (UserModel user, DateTime startAt, TimeSpan duration, int num)
        {
            // Buildings with electricity or water above zero go first, then the rest, so the
            // cycling below reaches them first. GetAll is enumerated twice, once per group.
            var all = GetAll (user)
                .Where (x => x.GetElectricity () > 0 || x.GetWater () > 0)
                .ToList ();

            all.AddRange (GetAll (user)
                .Where (x => x.GetElectricity () <= 0 && x.GetWater () <= 0)
                .ToList ());

            for (int i = 0; i < num; i++) {
                // Cycles through the list when num exceeds its size: with 3 buildings and num 5
                // the indices are 0, 1, 2, 0, 1. A positive num needs a non-empty deck, since the
                // index divides by all.Count.
                var building = all [i % all.Count];

                // One copy each, shown an hour apart from startAt.
                var rsbm = new ReservedStorageBuildingModel (building, 1, startAt.AddHours (i));

                yield return rsbm;
            }
        }

        /// <summary>
        /// Always builds exactly three decks from the first three entries of deckList. Field
        /// targets are added by their building reference, other targets through their model's
        /// Reference, and targets with no model are skipped.
        /// </summary>
        public static List<Deck> CreateDeckList (DeckViewModel viewModel)
        {
            var result = new List<Deck> ();

            for (int i = 0; i < 3; i++) {
                var newDeck = new Deck ();
                foreach (TargetBuildingViewModel t in viewModel.deckList [i].deck) {
                    if (t is FieldTargetBuildingViewModel) {
                        newDeck.Add ((t as FieldTargetBuildingViewModel).building);
                    } else if (t.model != null) {
                        newDeck.Add (t.model.Reference);
                    }
                }
                result.Add (newDeck);
            }

            return result;
        }

        /// <summary>
        /// Candidates are the user's deckable placed buildings, other field buildings whose
        /// building allows multiples, and one storage target per stored copy from both the user's
        /// and the others' storage with count above zero and multiples allowed. The returned list
        /// is sorted by stock cost descending, then model id.
        /// </summary>
        public static List<TargetBuildingViewModel> CreateViewModel (List<Deck> decks, DeckViewModel parent, UserModel user, StorageBuildings others, List<FieldBuildingModel> otherFields)
        {
            var fields = user.buildings.userBuildings [user]
                .Deckable ()
                .Select (x => new FieldTargetBuildingViewModel (parent, x))
                .ToList ();

            var otherFields2 = otherFields.Where (d => d.param.building.canMulti)
                .Select (f => new FieldTargetBuildingViewModel (parent, f.hash, f.param))
                .ToList ();

            var storages = user.storageBuildings.Concat (others)
                .Where (x => x.count > 0 && x.def.building.canMulti)
                .SelectMany (x => Enumerable.Repeat (x.building, (int)x.count)
                    .Select (building => new StorageTargetBuildingViewModel (parent, building)))
                .ToList ();

            var result = fields.Concat (otherFields2.Cast<TargetBuildingViewModel> ())
                .Concat (storages.Cast<TargetBuildingViewModel> ())
                .OrderByDescending (x => x.model.building.stockCost)
                .ThenBy (x => x.model.id)
                .ToList ();

            // Marks deck membership on the candidates: placed targets match by hash, and storage
            // targets are claimed one per stored copy. Only the user's own placed targets and the
            // storage targets are checked here.
            for (int i = 0; i < decks.Count; i++) {
                var target = decks [i];
                foreach (var d in fields) {
                    if (target.m_fromField.Contains (d.building.hash)) {
                        d.SetDeck (i);
                    }
                }

                // Works on a copy so the deck's own counts stay intact; e.g. a deck holding 2 of
                // id 7 marks the first two id-7 storage targets in the unsorted storages order,
                // and any further ones are skipped.
                var copyStorage = new Dictionary<int, int> (target.m_fromStorage);
                foreach (var s in storages) {
                    var id = s.model.id;
                    var curCount = 0;
                    copyStorage.TryGetValue (id, out curCount);

                    if (curCount <= 0)
                        continue;

                    copyStorage [id] = curCount - 1;
                    s.SetDeck (i);
                }
            }

            return result;
        }
    }

    static partial class DeckExtensions
    {
        /// <summary>
        /// Copies each given deck into the user's existing deck at the same index, then saves
        /// player prefs; decks needs at least as many entries as user.decks. When user.deck is
        /// null, only an error is logged.
        /// </summary>
        public static void ApplyDeck (this UserModel user, List<Deck> decks)
        {
            if (user.deck != null) {
                for (int i = 0; i < user.decks.Count; i++) {
                    user.decks [i].Apply (decks [i]);
                }
                Main.Instance.playerPrefsModel.Save ();
            } else {
                Debug.LogError ("deck not found");
            }
        }

        /// <summary>
        /// Counts targets per model id, e.g. three targets with id 5 give {5: 3}.
        /// </summary>
        public static Dictionary<int, int> ToStorageDictionary (this IEnumerable<TargetBuildingViewModel> targets)
        {
            var fromStorage = new Dictionary<int, int> ();

            foreach (var target in targets.ToList ()) {
                int count = 0;
                fromStorage.TryGetValue (target.model.id, out count);
                fromStorage [target.model.id] = count + 1;
            }

            return fromStorage;
        }

        /// <summary>
        /// Runs lazily as an iterator, so each enumeration redraws its random choices. Each pick
        /// yields the first target with that model id, so several copies yield the same target
        /// object.
        /// </summary>
        public static IEnumerable<TargetBuildingViewModel> SelectRecomend (this IEnumerable<TargetBuildingViewModel> targets, int deckCostLimit)
        {

            var order = new List<BuildingTypeDef> {
                BuildingTypeDef.Restaurant,
                BuildingTypeDef.Shop,
                BuildingTypeDef.Park,
                BuildingTypeDef.Clinic,
                BuildingTypeDef.Hotel,
                BuildingTypeDef.School,
                BuildingTypeDef.Police,
                BuildingTypeDef.WaterPurifier,
                BuildingTypeDef.Incinerator,
                BuildingTypeDef.PowerPlant,
                BuildingTypeDef.PowerPlantParts,
            }.Select (x => x.id)
                .ToList ();

            // Available copies per model id; each pick decrements it, so no id is used more often
            // than it has targets.
            Dictionary<int, int> fromStorage = new Dictionary<int, int> ();

            foreach (var target in targets.ToList ()) {
                int count = 0;
                fromStorage.TryGetValue (target.model.id, out count);
                fromStorage [target.model.id] = count + 1;
            }

            // Distinct defs grouped by building type; only the types in the order list get a key,
            // so defs of any other type are never picked.
            var fields = new Dictionary<int, List<BuildingParameterDef>> ();

            order.ForEach (x => {
                fields [x] = fromStorage.Keys
                    .Select (y => Def<BuildingParameterDef>.Get (y))
                    .Where (y => y.building.type.id == x)
                    .ToList ();
            });

            // Rate from the constant weight table for the type, or 1 when the table has no entry.
            System.Func<BuildingTypeDef, DeckTypeWeightEntry> convert = x => {
                var fetch = ConstantsDef.Instance.deckTypeWeights.FirstOrDefault (y => y.type.id == x.id);
                var entry = new DeckTypeWeightEntry {
                    type = x.Reference,
                    rate = fetch == null ? 1 : fetch.rate
                };
                return entry;
            };

            // The random ordering runs first; because OrderByDescending is a stable sort, types
            // with equal rates keep that random order after sorting by rate.
            var weightedList = fields.Keys
                .OrderByDescending (x => Random.value) // 適度に比率下げる
                .Select (x => Def<BuildingTypeDef>.Get (x))
                .Select (convert)
                .OrderByDescending (x => x.rate)
                .ToList ();

            int stockCost = 0;
            foreach (var weighted in weightedList) {
                // Randomly orders the type's defs and keeps those with copies left that fit the
                // limit as it stood before this type. The filter runs once in ToList, so the loop
                // below checks again as stockCost grows.
                var available = fields [weighted.type.id]
                    .OrderBy (x => 1f / Random.value * weighted.rate)
                    .Where (x => fromStorage [x.id] > 0)
                    .Where (x => (stockCost + x.building.stockCost) <= deckCostLimit)
                    .ToList ();

                // Each def is taken at most once per type pass, even if more copies remain.
                foreach (var a in available) {
                    if (fromStorage [a.id] > 0 && (stockCost + a.building.stockCost) <= deckCostLimit) {
                        stockCost += a.building.stockCost;
                        fromStorage [a.id]--;
                        yield return targets.First (t => t.model.id == a.id);
                    }
                }
            }

            // A second pass lets park and power plant part defs add one more copy each, in
            // shuffled order, while copies remain and the cost still fits.
            var parksPowerPlantParts =
                fields[BuildingTypeDef.Park.id].Concat(fields[BuildingTypeDef.PowerPlantParts.id])
                .Where(x => fromStorage[x.id] > 0 && (stockCost + x.building.stockCost) <= deckCostLimit)
                .ToList();

            parksPowerPlantParts.Shuffle();
            foreach(var a in parksPowerPlantParts)
            {
                if (fromStorage [a.id] > 0 && (stockCost + a.building.stockCost) <= deckCostLimit) {
                    stockCost += a.building.stockCost;
                    fromStorage [a.id]--;
                    yield return targets.First (t => t.model.id == a.id);
                }
            }
        }
    }

}
