/*
 * Loads the game's master definition tables, each a list of one Def type, and hands them to static
 * methods on those Def types via reflection. A full load starts one coroutine per entry of the
 * masters array. Each coroutine fetches the table's bytes, deserializes them with Serializer, then
 * calls the Def type's static Unload and Load. A partial load instead calls Prepare on each
 * selected type and, after all its coroutines finish, LoadFromPrepared. The static isLoading flag
 * keeps load passes from overlapping, and during full passes a DefLoadingContext counts started
 * and finished tables for progress reporting.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using President.Models.Defs;
using President.Tutorial.Defs;

namespace President.App
{
    /// <summary>
    /// All work is done in static members; the singleton instance is used only to host coroutines
    /// through StartCoroutine.
    /// </summary>
    public class DefManager : SingletonBehaviour<DefManager>
    {
        /// <summary>
        /// Public static members, including ones declared on base classes thanks to
        /// FlattenHierarchy; every reflective lookup of Load, Unload, Prepare, LoadFromPrepared and
        /// Reload uses these flags.
        /// </summary>
        private static BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy;

        /// <summary>
        /// Each entry is List&lt;T&gt;. The element type T is the class whose static methods get
        /// invoked, and T's short name is the asset name. The list type itself is what the
        /// deserializer is asked to produce.
        /// </summary>
        private static readonly Type[] masters = {
            typeof(List<BuildingDef>),
            typeof(List<BuildingParameterDef>),
            typeof(List<BuildingTypeEffectDef>),
            typeof(List<BuildingTypeDef>),
            typeof(List<BuildingTypeMobDef>),
            typeof(List<BuildingProductItemDef>),
            typeof(List<BuildingGenerateItemDef>),
            typeof(List<BuildingPromotionDef>),
            typeof(List<BuildingDeleteItemDef>),
            typeof(List<BuildingDeleteRewardDef>),
            typeof(List<BuildingGroupDef>),
            typeof(List<BuildingRemodelDef>),
            typeof(List<ActiveSkillDef>),
            typeof(List<BuildingActiveSkillParamDef>),
            typeof(List<PassiveSkillDef>),
            typeof(List<FieldDef>),
            typeof(List<AreaDef>),
            typeof(List<LevelDef>),
            typeof(List<TeamLevelDef>),
            typeof(List<LevelBuildingGroupDef>),
            typeof(List<ItemDef>),
            typeof(List<MissionDef>),
            typeof(List<StoreBuildingDef>),
            typeof(List<StoreItemDef>),
            typeof(List<StoreCategoryDef>),
            typeof(List<StoreCategoryGroupDef>),
            typeof(List<MobDef>),
            typeof(List<PopulationLevelDef>),
            typeof(List<HappeningDef>),
            typeof(List<HappeningTargetDef>),
            typeof(List<HappeningParamDef>),
            typeof(List<TipDef>),
            typeof(List<SceneDef>),
            typeof(List<TutorialDef>),
            typeof(List<ConstantsDef>),
            typeof(List<OpenUITriggerDef>),
            typeof(List<EventDef>),
            typeof(List<BalanceDef>),
            typeof(List<MonsterDef>),
            typeof(List<StaffDef>),
            typeof(List<VisitorDef>),
            typeof(List<BuyoutRateDef>),
            typeof(List<ThemeDef>),
            typeof(List<RatingDef>),
            typeof(List<ChatDef>),
            typeof(List<MiningDef>),
            typeof(List<MiningLevelDef>),
            typeof(List<FishingDef>),
            typeof(List<AreaFieldTypeDef>),
            typeof(List<FieldTypeDef>),
            typeof(List<AttackerDef>),
            typeof(List<AttackerLevelDef>),
            typeof(List<TrainDef>),
            typeof(List<BuildingDeleteCoinDef>),
        };

        /// <summary>
        /// Maps a Def type to a path string; nothing in this class reads it. Paths do not always
        /// follow type names (VisitorDef maps to "/passport"), and not every master type has an
        /// entry, for example TutorialDef.
        /// </summary>
        public static readonly Dictionary<System.Type, string> Apis = new Dictionary<Type, string>() {
            {typeof(ConstantsDef), "/constant"},
            {typeof(BuildingDef), "/building"},
            {typeof(BuildingParameterDef), "/building-param"},
            {typeof(BuildingActiveSkillParamDef), "/building-active-skill-param"},
            {typeof(BuildingTypeEffectDef), "/building-type-effect"},
            {typeof(BuildingTypeDef), "/building-type"},
            {typeof(BuildingTypeMobDef), "/building-type-mob"},
            {typeof(BuildingProductItemDef), "/building-product-item"},
            {typeof(BuildingGenerateItemDef), "/building-generate-item"},
            {typeof(BuildingPromotionDef), "/building-promotion"},
            {typeof(BuildingDeleteItemDef), "/building-delete-item"},
            {typeof(BuildingDeleteRewardDef), "/building-delete-reward"},
            {typeof(BuildingGroupDef), "/building-group"},
            {typeof(BuildingRemodelDef), "/remodel"},
            {typeof(ActiveSkillDef), "/active-skill-master"},
            {typeof(PassiveSkillDef), "/passive-skill-master"},
            {typeof(FieldDef), "/field"},
            {typeof(AreaDef), "/area"},
            {typeof(MissionDef), "/mission"},
            {typeof(LevelDef), "/level"},
            {typeof(TeamLevelDef), "/team-level"},
            {typeof(LevelBuildingGroupDef), "/level-building-group"},
            {typeof(ItemDef), "/item"},
            {typeof(StoreBuildingDef), "/store-building"},
            {typeof(StoreItemDef), "/store-item"},
            {typeof(StoreCategoryDef), "/store-category"},
            {typeof(StoreCategoryGroupDef), "/store-category-group"},
            {typeof(MobDef), "/mob-master"},
            {typeof(PopulationLevelDef), "/population-level"},
            {typeof(HappeningDef), "/happening"},
            {typeof(HappeningTargetDef), "/happening-target"},
            {typeof(HappeningParamDef), "/happening-params"},
            {typeof(TipDef), "/tip"},
            {typeof(SceneDef), "/scene"},
            {typeof(OpenUITriggerDef), "/open-ui-trigger-master"},
            {typeof(StaffDef), "/staff"},
            {typeof(VisitorDef), "/passport"},
            {typeof(ThemeDef), "/theme"},
            {typeof(RatingDef), "/rating"},
            {typeof(MiningDef), "/mining-event"},
            {typeof(MiningLevelDef), "/mining-level"},
            {typeof(FishingDef), "/fishing"},
            {typeof(AreaFieldTypeDef), "/area-tile-info"},
            {typeof(FieldTypeDef), "/tile-property-info"},
            {typeof(AttackerDef), "/attacker"},
            {typeof(AttackerLevelDef), "/attacker-level"},
            {typeof(TrainDef), "/train"},
            {typeof(BuildingDeleteCoinDef), "/building-delete-coin"}
        };

        /// <summary>
        /// Set only at the end of a full _Load pass and cleared only by MarkUninitialize.
        /// </summary>
        private static bool m_isInitialized = false;
        public static bool isLoading { get; private set; }
        /// <summary>
        /// True only when a full pass has completed at some point and no pass of either kind is
        /// currently running.
        /// </summary>
        public static bool isInitialized { get { return m_isInitialized && !isLoading; } }

        /// <summary>
        /// Non-null only between the start and end of a full pass; partial loads leave it null, so
        /// LoadFromAssetBundle skips progress counting for them.
        /// </summary>
        private static DefLoadingContext m_defLoadingContext = null;
        /// <summary>
        /// Returns null outside a full pass, so anything polling progress has to check for null.
        /// </summary>
        public static IProgressable loadingContext { get { return m_defLoadingContext; } }

        private static Logger logger = new Logger("def.manager");

        /// <summary>
        /// Clears the flag only; no table data is unloaded.
        /// </summary>
        public static void MarkUninitialize()
        {
            m_isInitialized = false;
        }

        /// <summary>
        /// Returns at once; the full pass runs as a coroutine and onComplete is called from it when
        /// every table has been handled.
        /// </summary>
        public static void InitialLoad(Action onComplete)
        {
            SingletonBehaviour<DefManager>.Instance.StartCoroutine(_Load(onComplete));
        }

        /// <summary>
        /// Same full pass as InitialLoad, with threaded deserialization.
        /// </summary>
        public static void Load(Action onComplete)
        {
            SingletonBehaviour<DefManager>.Instance.StartCoroutine(_Load(onComplete));
        }


        /// <summary>
        /// Version the AssetVersionManager reports for the "Def" directory.
        /// </summary>
        public int GetVersion()
        {
            return Singleton<AssetVersionManager>.Instance.GetVersionForDirectory("Def");
        }

        /// <summary>
        /// Goes through the partial path with every master's name, so all tables are staged by
        /// Prepare and switched in by LoadFromPrepared together; the completion callback does
        /// nothing.
        /// </summary>
        public static void ReloadAll()
        {
            // For List<ItemDef> the generic argument is ItemDef and the name becomes "ItemDef".
            var defNames = masters.Select(x => GetTypeName(x.GetGenericArguments()[0])).ToArray();
            Load(defNames, () => { });
        }

        private static IEnumerator _Load(Action onComplete, bool threading = true)
        {
            // Polls once per frame so that a new pass never starts while another one is still
            // running.
            while (isLoading)
            {
                yield return null; // wait for the end of existing loading process
            }

            isLoading = true;
            m_defLoadingContext = new DefLoadingContext();

            // Counts down through each coroutine's callback. The callback is invoked on the
            // failure branch too, so a table that fails to load does not stall the loop below.
            var loadingCount = masters.Length;

            // ToArray forces the lazy Select, so every table's coroutine is started here in the
            // same frame; the returned handles are not used afterwards.
            var coroutines = masters.Select(x =>
            {
                return SingletonBehaviour<DefManager>.Instance.StartCoroutine(LoadFromAssetBundle(x, threading, callback: () =>
                {
                    loadingCount--;
                }));
            }).ToArray();

            while (loadingCount > 0)
            {
                yield return 0;
            }
            // Flags and context are reset before onComplete runs, so the callback already sees
            // isInitialized as true and may start another load.
            m_isInitialized = true;
            isLoading = false;
            m_defLoadingContext = null;
            System.GC.Collect();
            onComplete();
        }

        /// <summary>
        /// Selects tables by short type name; names that match no entry in masters are ignored.
        /// </summary>
        public static void Load(string[] defNames, System.Action onComplete)
        {
            SingletonBehaviour<DefManager>.Instance.StartCoroutine(_Load(defNames, onComplete));
        }

        /// <summary>
        /// Unlike the full pass, deserialized data is only staged through Prepare. The live tables
        /// are switched in by LoadFromPrepared after every coroutine has finished. m_isInitialized
        /// and m_defLoadingContext are not touched.
        /// </summary>
        public static IEnumerator _Load(string[] defNames, System.Action onComplete)
        {
            while (isLoading)
            {
                yield return null;
            }

            isLoading = true;

            // Appended to the caller's delegate, so the multicast invocation runs the caller's
            // callback first and clears isLoading after it.
            onComplete += () =>
            {
                isLoading = false;
            };

            // Lazy query; it is evaluated again by each of the two enumerations below.
            var loadTypes = masters.Where(type =>
            {
                var t = type.GetGenericArguments()[0];
                var name = GetTypeName(t);
                return defNames.Contains(name);
            });

            // prepare is true here, so each coroutine ends by calling Prepare rather than Unload
            // and Load.
            var coroutines = loadTypes.Select(x => SingletonBehaviour<DefManager>.Instance.StartCoroutine(LoadFromAssetBundle(x, true, true))).ToArray();

            // Yielding a Coroutine waits for it to finish; waiting in sequence is fine because all
            // of them were already started.
            foreach (var coroutine in coroutines)
            {
                yield return coroutine;
            }

            // LoadFromPrepared is invoked for every selected type once all deserializations have
            // ended.
            foreach (var type in loadTypes)
            {
                var elmType = type.GetGenericArguments()[0];
                var unload = elmType.GetMethod("LoadFromPrepared", flags);
                unload.Invoke(null, null);
            }
            onComplete.Invoke();
        }


        /// <summary>
        /// Starts as a no-op delegate so it can be invoked without a null check; it receives the
        /// table's short name and the exception.
        /// </summary>
        public static event Action<string, Exception> OnCatchException = (string name, Exception e) => { };

        /// <summary>
        /// Throttle for worker-thread deserializations: a coroutine waits while more than 3 are
        /// running, so at most 4 run at once. Coroutines run on the main thread, so the check and
        /// the increment below are not interleaved with other coroutines.
        /// </summary>
        private static int threadQueueCount = 0;
        /// <summary>
        /// Loads one table. It either fetches the asset through AssetLoader and deserializes it on
        /// a pool thread, or reads the cached bundle file synchronously. It ends in one of three
        /// branches (report the error, Prepare, or Unload then Load), and each branch invokes
        /// callback.
        /// </summary>
        private static IEnumerator LoadFromAssetBundle(Type type, bool threading = true, bool prepare = false, Action callback = null)
        {
            var t = type.GetGenericArguments()[0];
            var name = GetTypeName(t);
            Debug.Log(name);
            AssetLocation loc = AssetLocation.DefBundle("Def", name);

            byte[] bytes = null;
            // The List<T> type, not T, so the deserializer produces a whole list.
            var context = type;
            object obj = null;

            Exception exception = null;

            // Counted only during a full pass; completeCount is raised later, and only on success.
            if (m_defLoadingContext != null)
                m_defLoadingContext.loadingCount++;

            // The cached-file branch is taken only when threading is false and loc reports a
            // cached copy.
            if (threading || !loc.isCached)
            {
                bool isRunning = true;

                // The callback clears isRunning on both success and failure. On success the bytes
                // are copied out before the holder is released.
                SingletonBehaviour<AssetLoader>.Instance.LoadAsset(loc, (AssetHolder _holder) =>
                {
                    if (_holder != null)
                    {
                        bytes = ((TextAsset)_holder.asset).bytes;
                        _holder.Release("defmanager");
                    }
                    else
                    {
                        exception = new Exception("Can not load asset.");
                    }
                    isRunning = false;
                }, "defmanager");

                while (isRunning)
                    yield return null;

                // Null bytes mean the asset could not be loaded; exception is already set, so
                // deserialization is skipped.
                if (bytes != null)
                {
                    while (threadQueueCount > 3)
                    {
                        yield return null;
                    }
                    ++threadQueueCount;
                    isRunning = true;
                    // Deserialization runs off the main thread. obj and exception are written
                    // there and read only after isRunning turns false.
                    ThreadPoolWrapper.QueueUserWorkItem((state) =>
                    {
                        try
                        {
                            obj = LoadFromMsgPack(context, bytes);
                            // Reached only when deserialization succeeds, so a failed table leaves
                            // progress below 1.
                            if (m_defLoadingContext != null)
                                m_defLoadingContext.completeCount++;
                        }
                        catch (Exception e)
                        {
                            ExceptionDebugger.DetectUnsupportedException(e);
                            exception = e;
                            return;
                        }
                        finally
                        {
                            // Runs even after the catch returns, so the waiting loop below always
                            // ends.
                            isRunning = false;
                        }
                    });

                    while (isRunning)
                        yield return null;

                    // Frees a slot for the next waiting coroutine once the worker has finished.
                    --threadQueueCount;
                }
            }
            else
            {
                AssetBundle bundle = null;
                
                try
                {
                    // Reads the whole cached file; the length is cast to int for ReadBytes.
                    long dataLen = new FileInfo(loc.cachePath).Length;
                    using (BinaryReader buf = new BinaryReader(File.OpenRead(loc.cachePath)))
                    {
                        bytes = buf.ReadBytes((int)dataLen);
                        // The data is decrypted first and decompressed second, then loaded as an
                        // in-memory AssetBundle.
                        bytes = Cipher.DecryptRJ128Byte(Cipher.ASSET_HASH, Cipher.ASSET_IV_128, bytes);
                        bytes = FastZlib.Uncompress(bytes);
                    }
                    // Any failure in reading, decrypting, decompressing or bundle creation leaves
                    // bundle null and records the exception.
                    bundle = AssetBundle.CreateFromMemoryImmediate(bytes);
                }
                catch (Exception e)
                {
                    ExceptionDebugger.DetectUnsupportedException(e);
                    exception = e;
                }

                if (bundle != null)
                {
                    // The bundle's main asset is expected to be a TextAsset holding the serialized
                    // table.
                    bytes = ((TextAsset)bundle.mainAsset).bytes;
                    try
                    {
                        obj = LoadFromMsgPack(context, bytes);
                    }
                    catch (Exception e)
                    {
                        ExceptionDebugger.DetectUnsupportedException(e);
                        exception = e;
                    }
                    finally
                    {
                        // Unloads the bundle together with its loaded assets once the bytes have
                        // been read, whether or not deserialization succeeded.
                        bundle.Unload(true);
                    }
                }

            }

            // On failure neither Prepare, Unload nor Load is called, so the table keeps whatever
            // data it had before.
            if (exception != null)
            {
                OnCatchException(name, exception);
                callback.SafeInvoke();
            }
            else if (prepare)
            {
                // Hands the deserialized list to the type's Prepare; the partial pass switches it
                // in later through LoadFromPrepared.
                var prepare_method = t.GetMethod("Prepare", flags);
                prepare_method.Invoke(null, new object[] { obj });
                callback.SafeInvoke();
            }
            else
            {
                // Unload is called before Load for each table, so the new list is loaded
                // immediately after the old one is unloaded.
                var unload = t.GetMethod("Unload", flags);
                unload.Invoke(null, null);

                var load = t.GetMethod("Load", flags);
                load.Invoke(null, new object[] { obj });

                callback.SafeInvoke();
            }
        }

        /// <summary>
        /// One location per master, in array order, built the same way LoadFromAssetBundle builds
        /// its own.
        /// </summary>
        public static List<AssetLocation> GetLocations()
        {
            return masters.Select(type => {
                var t = type.GetGenericArguments()[0];
                var name = GetTypeName(t);
                return AssetLocation.DefBundle("Def", name);
            }).ToList();
            
        }


        /// <summary>
        /// Synchronous path that reads each table's .def.bytes TextAsset from a fixed Assets path
        /// and calls Unload then Load on it. A null defNames selects every master. isLoading is
        /// neither checked nor set.
        /// </summary>
        public static void LoadFromExternalResources(string[] defNames = null)
        {
            IEnumerable<Type> target = masters;

            if (defNames != null)
            {
                target = target.Where(type =>
                {
                    var t = type.GetGenericArguments()[0];
                    var name = GetTypeName(t);
                    return defNames.Contains(name);
                });
            }

            foreach (Type type in target)
            {
                var t = type.GetGenericArguments()[0];
                var name = GetTypeName(t);
                Debug.Log(name);

                var obj = LoadFromFile(type, name);

                var unload = t.GetMethod("Unload", flags);
                unload.Invoke(null, null);

                var load = t.GetMethod("Load", flags);
                load.Invoke(null, new object[] { obj });
            }
        }

        private static object LoadFromFile(Type type, string name)
        {
            return LoadFromMsgPack(type, LoadBytes(name));
        }

        private static string LoadJSON(string name)
        {
            return Resources.LoadAssetAtPath<TextAsset>("Assets/President/ExternalResources/Def/" + name + ".json.txt").text;
        }

        private static byte[] LoadBytes(string name)
        {
            return Resources.LoadAssetAtPath<TextAsset>("Assets/President/ExternalResources/Def/" + name + ".def.bytes").bytes;
        }

        /// <summary>
        /// Calls the static Unload of every master type.
        /// </summary>
        public static void Unload()
        {
            foreach (var type in masters)
            {
                var t = type.GetGenericArguments()[0];
                var unload = t.GetMethod("Unload", flags);
                unload.Invoke(null, null);
            }
        }

        /// <summary>
        /// Calls each master type's static Reload; the local named unload holds the Reload method.
        /// </summary>
        public static void Reload()
        {
            foreach (var type in masters)
            {
                var t = type.GetGenericArguments()[0];
                var unload = t.GetMethod("Reload", flags);
                unload.Invoke(null, null);
            }
        }

        private static object LoadFromMsgPack(Type t, byte[] bytes)
        {
            var obj = Serializer.Deserialize(t, bytes);
            return obj;
        }

        private static object LoadFromJSON(Type t, string str)
        {
            return Serializer.jsonSerializer.Deserialize(t, str);
        }

        /// <summary>
        /// Type.ToString gives the full name, and the last dot-separated part is kept, so
        /// "President.Models.Defs.ItemDef" becomes "ItemDef".
        /// </summary>
        private static string GetTypeName(Type t)
        {
            return t.ToString().Split('.').Last();
        }

        /// <summary>
        /// Two lowercase hex digits per byte; the bytes {0x0A, 0xFF} give "0aff".
        /// </summary>
        private static string ByteArrayToString(byte[] ba)
        {
            StringBuilder hex = new StringBuilder(ba.Length * 2);
            foreach (byte b in ba)
                hex.AppendFormat("{0:x2}", b);
            return hex.ToString();
        }

        /// <summary>
        /// Compares lengths first, then byte by byte, returning on the first mismatch.
        /// </summary>
        private static bool BytesEquals(byte[] a, byte[] b)
        {
            if (a.Length != b.Length)
            {
                return false;
            }

            for (var i = 0; i < a.Length; i++)
            {
                if (a[i] != b[i])
                {
                    return false;
                }
            }

            return true;
        }
    }

    /// <summary>
    /// Progress of a full pass is completeCount divided by loadingCount: 10 started with 4 finished
    /// gives 0.4. Before any table has started both are 0, and the float division yields NaN.
    /// </summary>
    class DefLoadingContext : IProgressable
    {
        public int completeCount;
        public int loadingCount;

        float IProgressable.value { get { return this.progress; } }
        public float progress { get { return completeCount / (float) loadingCount; } }
    }

    /// <summary>
    /// compatibilityVersion and minorVersion are the Major and Minor parts of version, 192 and 103
    /// here.
    /// </summary>
    public static class Env
    {
        public static readonly System.Version version = new System.Version(192, 103, 0, 0);

        public static int compatibilityVersion { get { return version.Major; } }
        public static int minorVersion { get { return version.Minor; } }

        public static readonly string StoreUrl = "https://play.google.com/store/apps/details?id=jp.brarovik.president";
    }
}
