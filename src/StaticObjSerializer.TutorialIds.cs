/*
 * Fills the shared static map typeToIdDirect with a fixed integer for each listed type: skill
 * models, triggers, weak actions, networking messages and tutorial definitions, numbered 840
 * through 1076 with no gaps and no repeats. Each static method writes one contiguous block of
 * numbers. A method whose name ends in n starts its block at n × 20, so method 42 begins at 840
 * and method 53 at 1060. None of the methods reads the map or returns anything, so their only
 * effect is the stored entries. The order in which they are called does not change the result, as
 * long as each type is written only once.
 */
using EZV.Serializer;
using MiniJSON;
using UnityEngine;
//////////////////// StaticObjSerializer ////////////////////////////
namespace President
{
public partial class StaticObjSerializer
{
    /// <summary>
    /// Writes 840–859, twenty entries from 42 × 20 to 42 × 20 + 19. The next ten methods follow the
    /// same rule, each adding twenty, and only the last method holds fewer entries. Nothing is
    /// checked before a number is written, so the uniqueness of these values rests entirely on the
    /// literals typed here.
    /// </summary>
    static void RegisterTypeToIdDirect42(){
        // Each key is a Type taken with typeof, so the number belongs to exactly the type named
        // here. A class with the same simple name in a different namespace would be a different
        // key and would need its own line and its own number.
        typeToIdDirect[typeof(President.Models.Skills.ShippingPassiveSkill)] = 840;
        typeToIdDirect[typeof(President.Models.Skills.SnatchSkillParameterPassiveSkill)] = 841;
        typeToIdDirect[typeof(President.Models.Skills.StayPeoplePassiveSkill)] = 842;
        // These two keys live in the nested Skills.Passive namespace, while their neighbours sit
        // directly in Skills. Because the full name is written out, moving either class to another
        // namespace stops this line from compiling until the typeof expression is updated.
        typeToIdDirect[typeof(President.Models.Skills.Passive.TreasureWatchPassiveSkill)] = 843;
        typeToIdDirect[typeof(President.Models.Skills.Passive.TreasureHolderPassiveSkill)] = 844;
        // The next twelve lines pair each capacity kind (collect coin, people, item) with a
        // Persent form and a Value form. The plain FromSupportBuilding variants take 845–850 and
        // the FromSupportBuildingPeople variants take 851–856. For example, CollectCoin Persent is
        // 845 and the matching People-suffixed type is 851, six apart.
        typeToIdDirect[typeof(President.Models.Skills.CollectCoinCapacityPersentUpFromSupportBuildingPassiveSkill)] = 845;
        typeToIdDirect[typeof(President.Models.Skills.CollectCoinCapacityValueUpFromSupportBuildingPassiveSkill)] = 846;
        typeToIdDirect[typeof(President.Models.Skills.PeopleCapacityPersentUpFromSupportBuildingPassiveSkill)] = 847;
        typeToIdDirect[typeof(President.Models.Skills.PeopleCapacityValueUpFromSupportBuildingPassiveSkill)] = 848;
        typeToIdDirect[typeof(President.Models.Skills.ItemCapacityPersentUpFromSupportBuildingPassiveSkill)] = 849;
        typeToIdDirect[typeof(President.Models.Skills.ItemCapacityValueUpFromSupportBuildingPassiveSkill)] = 850;
        typeToIdDirect[typeof(President.Models.Skills.CollectCoinCapacityPersentUpFromSupportBuildingPeoplePassiveSkill)] = 851;
        typeToIdDirect[typeof(President.Models.Skills.CollectCoinCapacityValueUpFromSupportBuildingPeoplePassiveSkill)] = 852;
        typeToIdDirect[typeof(President.Models.Skills.PeopleCapacityPersentUpFromSupportBuildingPeoplePassiveSkill)] = 853;
        typeToIdDirect[typeof(President.Models.Skills.PeopleCapacityValueUpFromSupportBuildingPeoplePassiveSkill)] = 854;
        typeToIdDirect[typeof(President.Models.Skills.ItemCapacityPersentUpFromSupportBuildingPeoplePassiveSkill)] = 855;
        typeToIdDirect[typeof(President.Models.Skills.ItemCapacityValueUpFromSupportBuildingPeoplePassiveSkill)] = 856;
        // TranslateModel takes 857, straight after the last skill entry at 856. Every step in this
        // file moves up by exactly one like this.
        typeToIdDirect[typeof(President.Models.TranslateModel)] = 857;
        // Trigger (858) and NoneTrigger (859) close this block, and the other trigger types
        // continue in the next method from 860. Blocks are cut after every twenty entries, not
        // where a group of related names ends.
        typeToIdDirect[typeof(President.Models.Trigger)] = 858;
        typeToIdDirect[typeof(President.Models.NoneTrigger)] = 859;
    }
    /// <summary>
    /// Writes 860–879, starting at 43 × 20. It holds the remaining trigger types (860–864), the
    /// WeakAction types (865–871) and the first networking message types (872–879).
    /// </summary>
    static void RegisterTypeToIdDirect43(){
        typeToIdDirect[typeof(President.Models.SupportTrigger)] = 860;
        typeToIdDirect[typeof(President.Models.PeopleTrigger)] = 861;
        typeToIdDirect[typeof(President.Models.HappeningTrigger)] = 862;
        typeToIdDirect[typeof(President.Models.ShortageElectricityTrigger)] = 863;
        typeToIdDirect[typeof(President.Models.ShortageWaterTrigger)] = 864;
        // The seven WeakAction keys run 865–871. Inserting a new one in the middle would shift
        // every later number, so an addition would go at the end of the file's sequence instead.
        typeToIdDirect[typeof(President.Models.MarkerWeakAction)] = 865;
        typeToIdDirect[typeof(President.Models.PlotMarkerWeakAction)] = 866;
        typeToIdDirect[typeof(President.Models.RemoveMarkerWeakAction)] = 867;
        typeToIdDirect[typeof(President.Models.PresidentWeakAction)] = 868;
        typeToIdDirect[typeof(President.Models.UserRelatedWeakAction)] = 869;
        typeToIdDirect[typeof(President.Models.NoneWeakAction)] = 870;
        typeToIdDirect[typeof(President.Models.TapWeakAction)] = 871;
        // Networking message types begin at 872 and carry on into the next method up to 887,
        // sixteen entries in total. 872–879 fall in this block and 880–887 fall in the next.
        typeToIdDirect[typeof(President.Networking.ActionMsg)] = 872;
        typeToIdDirect[typeof(President.Networking.ConnectionMsg)] = 873;
        typeToIdDirect[typeof(President.Networking.JoinMsg)] = 874;
        typeToIdDirect[typeof(President.Networking.JoinMultiMsg)] = 875;
        typeToIdDirect[typeof(President.Networking.JoinSocialMsg)] = 876;
        typeToIdDirect[typeof(President.Networking.LogMessagesMsg)] = 877;
        typeToIdDirect[typeof(President.Networking.MatchingCompleteMsg)] = 878;
        typeToIdDirect[typeof(President.Networking.MatchingRefreshMsg)] = 879;
    }
    /// <summary>
    /// Writes 880–899, starting at 44 × 20. It holds the last eight networking message types and
    /// then the first twelve tutorial definitions.
    /// </summary>
    static void RegisterTypeToIdDirect44(){
        // Msg gets its own number, 880. It is a separate key from every other message type listed
        // around it, so each message type keeps its own entry.
        typeToIdDirect[typeof(President.Networking.Msg)] = 880;
        typeToIdDirect[typeof(President.Networking.NoneMsg)] = 881;
        typeToIdDirect[typeof(President.Networking.MultiLeaveRoomMsg)] = 882;
        typeToIdDirect[typeof(President.Networking.MultiRoomMsg)] = 883;
        typeToIdDirect[typeof(President.Networking.RequestMessagesMsg)] = 884;
        typeToIdDirect[typeof(President.Networking.SocialLeaveRoomMsg)] = 885;
        typeToIdDirect[typeof(President.Networking.SocialRoomMsg)] = 886;
        typeToIdDirect[typeof(President.Networking.UserMsg)] = 887;
        // From here to the end of the file, every key comes from President.Tutorial.Defs, numbered
        // 888 through 1076. That is 1076 − 888 + 1 = 189 entries spread over the rest of this
        // method and the following nine.
        typeToIdDirect[typeof(President.Tutorial.Defs.ActionSenderLocker)] = 888;
        // The arrow keys run from ArrowInstruction at 889 to ClearArrowsInstruction at 898, with
        // the seven ArrowOn variants in between at 890–896 and ArrowOnMobInstruction at 897.
        typeToIdDirect[typeof(President.Tutorial.Defs.ArrowInstruction)] = 889;
        typeToIdDirect[typeof(President.Tutorial.Defs.ArrowOnUIInstruction)] = 890;
        typeToIdDirect[typeof(President.Tutorial.Defs.ArrowOnStoreCategoryInstruction)] = 891;
        typeToIdDirect[typeof(President.Tutorial.Defs.ArrowOnStoreItemInstruction)] = 892;
        typeToIdDirect[typeof(President.Tutorial.Defs.ArrowOnBuildingInstruction)] = 893;
        typeToIdDirect[typeof(President.Tutorial.Defs.ArrowOnSkillBuildingInstruction)] = 894;
        typeToIdDirect[typeof(President.Tutorial.Defs.ArrowOnGridInstruction)] = 895;
        typeToIdDirect[typeof(President.Tutorial.Defs.ArrowOnBuildingBalloonInstruction)] = 896;
        typeToIdDirect[typeof(President.Tutorial.Defs.ArrowOnMobInstruction)] = 897;
        typeToIdDirect[typeof(President.Tutorial.Defs.ClearArrowsInstruction)] = 898;
        typeToIdDirect[typeof(President.Tutorial.Defs.BalloonFalse)] = 899;
    }
    /// <summary>
    /// Writes 900–919, starting at 45 × 20, continuing the tutorial definitions. BalloonActive
    /// takes 900, following BalloonFalse at 899 in the previous block.
    /// </summary>
    static void RegisterTypeToIdDirect45(){
        typeToIdDirect[typeof(President.Tutorial.Defs.BalloonActive)] = 900;
        typeToIdDirect[typeof(President.Tutorial.Defs.BalloonFalseALL)] = 901;
        typeToIdDirect[typeof(President.Tutorial.Defs.BalloonActiveALL)] = 902;
        typeToIdDirect[typeof(President.Tutorial.Defs.AddBuildTimeInstructions)] = 903;
        typeToIdDirect[typeof(President.Tutorial.Defs.AddActiveSkillTimeInstructions)] = 904;
        typeToIdDirect[typeof(President.Tutorial.Defs.BuildingEffectInstruction)] = 905;
        typeToIdDirect[typeof(President.Tutorial.Defs.BuildingSpriteInstruction)] = 906;
        // The three camera-move keys take 907–909. GridInputSelectFieldInstruction sits between
        // them and CameraShakeInstruction at 911, so the numbering follows the order of the lines
        // here rather than grouping by name.
        typeToIdDirect[typeof(President.Tutorial.Defs.CameraMoveInstruction)] = 907;
        typeToIdDirect[typeof(President.Tutorial.Defs.CameraMoveBuildingInstruction)] = 908;
        typeToIdDirect[typeof(President.Tutorial.Defs.CameraMoveSkillBuildingInstruction)] = 909;
        typeToIdDirect[typeof(President.Tutorial.Defs.GridInputSelectFieldInstruction)] = 910;
        typeToIdDirect[typeof(President.Tutorial.Defs.CameraShakeInstruction)] = 911;
        typeToIdDirect[typeof(President.Tutorial.Defs.ViewModeOnInstruction)] = 912;
        typeToIdDirect[typeof(President.Tutorial.Defs.ViewModeOffInstruction)] = 913;
        typeToIdDirect[typeof(President.Tutorial.Defs.CreateCharacterInstruction)] = 914;
        typeToIdDirect[typeof(President.Tutorial.Defs.SetCharacterMotionInstruction)] = 915;
        typeToIdDirect[typeof(President.Tutorial.Defs.DestroyCharacterInstruction)] = 916;
        typeToIdDirect[typeof(President.Tutorial.Defs.FadeOutPennyInstruction)] = 917;
        typeToIdDirect[typeof(President.Tutorial.Defs.FadeOutDestroyInstruction)] = 918;
        typeToIdDirect[typeof(President.Tutorial.Defs.FadeInPennyInstruction)] = 919;
    }
    /// <summary>
    /// Writes 920–939, starting at 46 × 20. FadeInTalkmanInstruction at 920 follows the fade
    /// entries at 917–919 that ended the previous block.
    /// </summary>
    static void RegisterTypeToIdDirect46(){
        typeToIdDirect[typeof(President.Tutorial.Defs.FadeInTalkmanInstruction)] = 920;
        typeToIdDirect[typeof(President.Tutorial.Defs.ShowCoinEffectInstruction)] = 921;
        typeToIdDirect[typeof(President.Tutorial.Defs.ShowBattlePointEffectInstruction)] = 922;
        typeToIdDirect[typeof(President.Tutorial.Defs.ShowGoldPointEffectInstruction)] = 923;
        typeToIdDirect[typeof(President.Tutorial.Defs.CheckBuildingInstruction)] = 924;
        typeToIdDirect[typeof(President.Tutorial.Defs.ConnectNearestRoadInstruction)] = 925;
        typeToIdDirect[typeof(President.Tutorial.Defs.InvokeEventPanelInstruction)] = 926;
        typeToIdDirect[typeof(President.Tutorial.Defs.FadeInInstruction)] = 927;
        typeToIdDirect[typeof(President.Tutorial.Defs.FadeOutInstruction)] = 928;
        // FeatureInstruction takes 929 and the four lock and unlock forms follow at 930–933. Each
        // has its own key, so adding a further feature variant needs a new number, not one of
        // these.
        typeToIdDirect[typeof(President.Tutorial.Defs.FeatureInstruction)] = 929;
        typeToIdDirect[typeof(President.Tutorial.Defs.LockFeatureInstruction)] = 930;
        typeToIdDirect[typeof(President.Tutorial.Defs.UnlockFeatureInstruction)] = 931;
        typeToIdDirect[typeof(President.Tutorial.Defs.LockAllFeatureInstruction)] = 932;
        typeToIdDirect[typeof(President.Tutorial.Defs.UnlockAllFeatureInstruction)] = 933;
        typeToIdDirect[typeof(President.Tutorial.Defs.SkipTutorialCompletedTargetBuildingInstruction)] = 934;
        typeToIdDirect[typeof(President.Tutorial.Defs.SkipTutorialSoldoutTargetBuildingInstruction)] = 935;
        typeToIdDirect[typeof(President.Tutorial.Defs.LimitPlotCustomInstruction)] = 936;
        typeToIdDirect[typeof(President.Tutorial.Defs.FinishSessionInstruction)] = 937;
        typeToIdDirect[typeof(President.Tutorial.Defs.FocusOnFingerPoint)] = 938;
        typeToIdDirect[typeof(President.Tutorial.Defs.HideFingerPoint)] = 939;
    }
    /// <summary>
    /// Writes 940–959, starting at 47 × 20. It runs from FocusEffectBuilding to GoNextInstruction.
    /// </summary>
    static void RegisterTypeToIdDirect47(){
        typeToIdDirect[typeof(President.Tutorial.Defs.FocusEffectBuilding)] = 940;
        typeToIdDirect[typeof(President.Tutorial.Defs.EndFocusEffect)] = 941;
        typeToIdDirect[typeof(President.Tutorial.Defs.ForceCompletableInstruction)] = 942;
        typeToIdDirect[typeof(President.Tutorial.Defs.ForceCollectableInstruction)] = 943;
        typeToIdDirect[typeof(President.Tutorial.Defs.ForceBuyoutCompletableInstruction)] = 944;
        // The game UI lock and unlock keys alternate lock, then unlock: LockGameUI at 945 and
        // UnlockGameUI at 946, the Input pair at 947–948 and the Element pair at 949–950.
        typeToIdDirect[typeof(President.Tutorial.Defs.LockGameUIInstruction)] = 945;
        typeToIdDirect[typeof(President.Tutorial.Defs.UnlockGameUIInstruction)] = 946;
        typeToIdDirect[typeof(President.Tutorial.Defs.LockGameUIInputInstruction)] = 947;
        typeToIdDirect[typeof(President.Tutorial.Defs.UnlockGameUIInputInstruction)] = 948;
        typeToIdDirect[typeof(President.Tutorial.Defs.LockGameUIElementInstruction)] = 949;
        typeToIdDirect[typeof(President.Tutorial.Defs.UnlockGameUIElementInstruction)] = 950;
        typeToIdDirect[typeof(President.Tutorial.Defs.SetPlotGameUIInstruction)] = 951;
        typeToIdDirect[typeof(President.Tutorial.Defs.UnsetPlotGameUIInstruction)] = 952;
        typeToIdDirect[typeof(President.Tutorial.Defs.ChangeUserName)] = 953;
        typeToIdDirect[typeof(President.Tutorial.Defs.ResetUserName)] = 954;
        typeToIdDirect[typeof(President.Tutorial.Defs.LockPanelUISingle)] = 955;
        typeToIdDirect[typeof(President.Tutorial.Defs.LockPanelUI)] = 956;
        typeToIdDirect[typeof(President.Tutorial.Defs.UnLockPanelUI)] = 957;
        typeToIdDirect[typeof(President.Tutorial.Defs.ShowLevelUpPanel)] = 958;
        typeToIdDirect[typeof(President.Tutorial.Defs.GoNextInstruction)] = 959;
    }
    /// <summary>
    /// Writes 960–979, starting at 48 × 20. It covers the grid facade waits, the message, mission
    /// and mob entries, and ends at NothingInstruction, 979.
    /// </summary>
    static void RegisterTypeToIdDirect48(){
        typeToIdDirect[typeof(President.Tutorial.Defs.GridFacadeNormalInstruction)] = 960;
        typeToIdDirect[typeof(President.Tutorial.Defs.WaitForGridFacadeNormalInstruction)] = 961;
        typeToIdDirect[typeof(President.Tutorial.Defs.WaitForGridFacadePlotInstruction)] = 962;
        typeToIdDirect[typeof(President.Tutorial.Defs.CreateHuntCatInstruction)] = 963;
        typeToIdDirect[typeof(President.Tutorial.Defs.InputNameInstruction)] = 964;
        typeToIdDirect[typeof(President.Tutorial.Defs.StopLevelUpInstructions)] = 965;
        typeToIdDirect[typeof(President.Tutorial.Defs.OpenLevelUpInstructions)] = 966;
        typeToIdDirect[typeof(President.Tutorial.Defs.UnLockInfoBtnInstructions)] = 967;
        typeToIdDirect[typeof(President.Tutorial.Defs.MessageInstruction)] = 968;
        typeToIdDirect[typeof(President.Tutorial.Defs.HideMessageInstruction)] = 969;
        typeToIdDirect[typeof(President.Tutorial.Defs.ProcessCustomMessagesInstruction)] = 970;
        typeToIdDirect[typeof(President.Tutorial.Defs.MissionStartInstruction)] = 971;
        typeToIdDirect[typeof(President.Tutorial.Defs.MissionFinishInstruction)] = 972;
        typeToIdDirect[typeof(President.Tutorial.Defs.MobInstruction)] = 973;
        typeToIdDirect[typeof(President.Tutorial.Defs.AddMobInstruction)] = 974;
        typeToIdDirect[typeof(President.Tutorial.Defs.RemoveMobInstruction)] = 975;
        typeToIdDirect[typeof(President.Tutorial.Defs.MobTapRewardEffectInstruction)] = 976;
        typeToIdDirect[typeof(President.Tutorial.Defs.WaitForMobBalloon)] = 977;
        typeToIdDirect[typeof(President.Tutorial.Defs.WaitForCloseMobBalloon)] = 978;
        typeToIdDirect[typeof(President.Tutorial.Defs.NothingInstruction)] = 979;
    }
    /// <summary>
    /// Writes 980–999, starting at 49 × 20. Its last entry, 999, is the highest three-digit number,
    /// so every value from the next method on has four digits.
    /// </summary>
    static void RegisterTypeToIdDirect49(){
        typeToIdDirect[typeof(President.Tutorial.Defs.NpcBuildInstruction)] = 980;
        typeToIdDirect[typeof(President.Tutorial.Defs.PanelInstruction)] = 981;
        typeToIdDirect[typeof(President.Tutorial.Defs.WaitForPanelShowInstruction)] = 982;
        typeToIdDirect[typeof(President.Tutorial.Defs.WaitForPanelHideInstruction)] = 983;
        typeToIdDirect[typeof(President.Tutorial.Defs.SwitchPanelActiveInstruction)] = 984;
        typeToIdDirect[typeof(President.Tutorial.Defs.ShowPanelInstruction)] = 985;
        typeToIdDirect[typeof(President.Tutorial.Defs.ShowEventWebViewInstruction)] = 986;
        typeToIdDirect[typeof(President.Tutorial.Defs.ShowMissionPanelInstruction)] = 987;
        typeToIdDirect[typeof(President.Tutorial.Defs.ShowBuildPanelInstruction)] = 988;
        typeToIdDirect[typeof(President.Tutorial.Defs.HidePanelInstruction)] = 989;
        typeToIdDirect[typeof(President.Tutorial.Defs.CrystalAddInstruction)] = 990;
        typeToIdDirect[typeof(President.Tutorial.Defs.PriceAddInstruction)] = 991;
        typeToIdDirect[typeof(President.Tutorial.Defs.ItemAddInstruction)] = 992;
        typeToIdDirect[typeof(President.Tutorial.Defs.AddStorePriceInstruction)] = 993;
        typeToIdDirect[typeof(President.Tutorial.Defs.PopulationAddInstruction)] = 994;
        typeToIdDirect[typeof(President.Tutorial.Defs.ResetFistforwardPeopleInstruction)] = 995;
        // The four PreDownload keys take 996–999 and close the block, so the next method starts
        // fresh at 1000 with PromoteInstruction.
        typeToIdDirect[typeof(President.Tutorial.Defs.PreDownloadInstruction)] = 996;
        typeToIdDirect[typeof(President.Tutorial.Defs.PreDownloadGachaInstruction)] = 997;
        typeToIdDirect[typeof(President.Tutorial.Defs.PreDownloadBuildingInstruction)] = 998;
        typeToIdDirect[typeof(President.Tutorial.Defs.PreDownloadBuildingIconInstruction)] = 999;
    }
    /// <summary>
    /// Writes 1000–1019, starting at 50 × 20. It covers promotion, login, PvP, field range,
    /// resource line, building selection and voice entries, and ends with SpotlightInstruction at
    /// 1019.
    /// </summary>
    static void RegisterTypeToIdDirect50(){
        typeToIdDirect[typeof(President.Tutorial.Defs.PromoteInstruction)] = 1000;
        typeToIdDirect[typeof(President.Tutorial.Defs.LockPromotionInstruction)] = 1001;
        typeToIdDirect[typeof(President.Tutorial.Defs.UnlockPromotionInstruction)] = 1002;
        typeToIdDirect[typeof(President.Tutorial.Defs.PseudoLoginInstruction)] = 1003;
        typeToIdDirect[typeof(President.Tutorial.Defs.PvpShowBattleMembers)] = 1004;
        typeToIdDirect[typeof(President.Tutorial.Defs.PvpShowMiniMissions)] = 1005;
        typeToIdDirect[typeof(President.Tutorial.Defs.SetFieldRangeInstruction)] = 1006;
        typeToIdDirect[typeof(President.Tutorial.Defs.ClearFieldRangeInstruction)] = 1007;
        typeToIdDirect[typeof(President.Tutorial.Defs.SetResourceLineInstruction)] = 1008;
        typeToIdDirect[typeof(President.Tutorial.Defs.ClearAllResourceLinesInstruction)] = 1009;
        typeToIdDirect[typeof(President.Tutorial.Defs.SelectBuildingInstruction)] = 1010;
        typeToIdDirect[typeof(President.Tutorial.Defs.UnselectBuildingInstruction)] = 1011;
        typeToIdDirect[typeof(President.Tutorial.Defs.SelectTemporaryBuildingInstruction)] = 1012;
        typeToIdDirect[typeof(President.Tutorial.Defs.SingleLoginInstruction)] = 1013;
        // The voice keys take 1014–1018, from PlayPartVoiceInstruction to
        // ReleaseTutorialVoiceInstruction.
        typeToIdDirect[typeof(President.Tutorial.Defs.PlayPartVoiceInstruction)] = 1014;
        typeToIdDirect[typeof(President.Tutorial.Defs.PlayTutorialOtherVoiceInstruction)] = 1015;
        typeToIdDirect[typeof(President.Tutorial.Defs.PlayTutorialVoiceInstruction)] = 1016;
        typeToIdDirect[typeof(President.Tutorial.Defs.StopTutorialVoiceInstruction)] = 1017;
        typeToIdDirect[typeof(President.Tutorial.Defs.ReleaseTutorialVoiceInstruction)] = 1018;
        typeToIdDirect[typeof(President.Tutorial.Defs.SpotlightInstruction)] = 1019;
    }
    /// <summary>
    /// Writes 1020–1039, starting at 51 × 20. Nearly all of it is Spotlight and Focus definitions
    /// that continue from SpotlightInstruction at 1019.
    /// </summary>
    static void RegisterTypeToIdDirect51(){
        typeToIdDirect[typeof(President.Tutorial.Defs.SpotlightOnGridPositionInstruction)] = 1020;
        typeToIdDirect[typeof(President.Tutorial.Defs.SpotlightOnBuildingInstruction)] = 1021;
        typeToIdDirect[typeof(President.Tutorial.Defs.ZoomBuildingInstruction)] = 1022;
        typeToIdDirect[typeof(President.Tutorial.Defs.ZoomBuildingDiffInstruction)] = 1023;
        typeToIdDirect[typeof(President.Tutorial.Defs.SpotlightOnTroubleeInstruction)] = 1024;
        typeToIdDirect[typeof(President.Tutorial.Defs.FocusNeedPowerBuilding)] = 1025;
        typeToIdDirect[typeof(President.Tutorial.Defs.FocusNeedWaterBuilding)] = 1026;
        typeToIdDirect[typeof(President.Tutorial.Defs.FocusNeedEnergyBuilding)] = 1027;
        typeToIdDirect[typeof(President.Tutorial.Defs.SpotlightGrowingHouse)] = 1028;
        typeToIdDirect[typeof(President.Tutorial.Defs.UnspotlightInstruction)] = 1029;
        typeToIdDirect[typeof(President.Tutorial.Defs.SpotlightOnNothing)] = 1030;
        typeToIdDirect[typeof(President.Tutorial.Defs.SpotlightMoveInstruction)] = 1031;
        typeToIdDirect[typeof(President.Tutorial.Defs.SpotlightAnimateInstruction)] = 1032;
        typeToIdDirect[typeof(President.Tutorial.Defs.SpotlightOnUI)] = 1033;
        // SpotlistOnStoreBuildingItem (1034) and SpotlistOnStoreLandItem (1035) are keys of their
        // own, separate from the Spotlight-named types beside them. The exact spelling in each
        // typeof decides which type a number is bound to.
        typeToIdDirect[typeof(President.Tutorial.Defs.SpotlistOnStoreBuildingItem)] = 1034;
        typeToIdDirect[typeof(President.Tutorial.Defs.SpotlistOnStoreLandItem)] = 1035;
        typeToIdDirect[typeof(President.Tutorial.Defs.SpotlightOnStoreItem)] = 1036;
        typeToIdDirect[typeof(President.Tutorial.Defs.SpotlightOnStoreItemInfo)] = 1037;
        typeToIdDirect[typeof(President.Tutorial.Defs.SpotlightOnProduceItem)] = 1038;
        typeToIdDirect[typeof(President.Tutorial.Defs.SpotlightLandStoreItem)] = 1039;
    }
    /// <summary>
    /// Writes 1040–1059, starting at 52 × 20. It holds the store scheduling keys, the goldmine
    /// keys, the NPC mob start and stop keys, and the first of the wait definitions.
    /// </summary>
    static void RegisterTypeToIdDirect52(){
        typeToIdDirect[typeof(President.Tutorial.Defs.SpotlightOnMobInstruction)] = 1040;
        typeToIdDirect[typeof(President.Tutorial.Defs.ScheduleSelectStoreBuildingItemInstruction)] = 1041;
        typeToIdDirect[typeof(President.Tutorial.Defs.ScheduleSelectStoreGachaItemInstruction)] = 1042;
        typeToIdDirect[typeof(President.Tutorial.Defs.HighLightStoreInfoInstruction)] = 1043;
        typeToIdDirect[typeof(President.Tutorial.Defs.ChangeStoreCategoryInstruction)] = 1044;
        typeToIdDirect[typeof(President.Tutorial.Defs.ScheduleSelectStoreLandItemInstruction)] = 1045;
        typeToIdDirect[typeof(President.Tutorial.Defs.ScheduleSelectStoreCategoryInstruction)] = 1046;
        typeToIdDirect[typeof(President.Tutorial.Defs.GoldmineInstruction)] = 1047;
        typeToIdDirect[typeof(President.Tutorial.Defs.WaitForCreateGoldmineInstruction)] = 1048;
        typeToIdDirect[typeof(President.Tutorial.Defs.WaitForDeleteGoldmineInstruction)] = 1049;
        typeToIdDirect[typeof(President.Tutorial.Defs.StartCreateNpcMobInstruction)] = 1050;
        typeToIdDirect[typeof(President.Tutorial.Defs.StopCreateNpcMobInstruction)] = 1051;
        typeToIdDirect[typeof(President.Tutorial.Defs.SpotLightSurpriseInstruction)] = 1052;
        typeToIdDirect[typeof(President.Tutorial.Defs.CheckGoldMineInstrucion)] = 1053;
        typeToIdDirect[typeof(President.Tutorial.Defs.TimeScaleInstruction)] = 1054;
        typeToIdDirect[typeof(President.Tutorial.Defs.TroubleInstructions)] = 1055;
        // WaitAnyInstruction takes 1056, and the WaitFor keys continue from 1057 into the next
        // method.
        typeToIdDirect[typeof(President.Tutorial.Defs.WaitAnyInstruction)] = 1056;
        typeToIdDirect[typeof(President.Tutorial.Defs.WaitForBuildingEvent)] = 1057;
        typeToIdDirect[typeof(President.Tutorial.Defs.WaitForBuildingsEvent)] = 1058;
        typeToIdDirect[typeof(President.Tutorial.Defs.WaitForBuyBuildingInstruction)] = 1059;
    }
    /// <summary>
    /// Writes 1060–1076, starting at 53 × 20 = 1060 like the others, but it holds only seventeen
    /// entries instead of twenty. 1076 is therefore the highest number written in this file, and
    /// 1077–1079 are not used here.
    /// </summary>
    static void RegisterTypeToIdDirect53(){
        typeToIdDirect[typeof(President.Tutorial.Defs.WaitForLoadFriendListInstrcution)] = 1060;
        typeToIdDirect[typeof(President.Tutorial.Defs.WaitForMultiInstruction)] = 1061;
        typeToIdDirect[typeof(President.Tutorial.Defs.WaitForMultiFinishInstruction)] = 1062;
        typeToIdDirect[typeof(President.Tutorial.Defs.WaitForSecondsInstrcution)] = 1063;
        typeToIdDirect[typeof(President.Tutorial.Defs.WaitForStateGachaInstruction)] = 1064;
        typeToIdDirect[typeof(President.Tutorial.Defs.WaitForStateInGameInstruction)] = 1065;
        typeToIdDirect[typeof(President.Tutorial.Defs.WaitForTouchInstruction)] = 1066;
        typeToIdDirect[typeof(President.Tutorial.Defs.WaitForTouchBuilding)] = 1067;
        typeToIdDirect[typeof(President.Tutorial.Defs.WaitForTouchFactoryBuilding)] = 1068;
        typeToIdDirect[typeof(President.Tutorial.Defs.WaitForTouchBtnInstruction)] = 1069;
        typeToIdDirect[typeof(President.Tutorial.Defs.WaitForViewModeOnInstruction)] = 1070;
        typeToIdDirect[typeof(President.Tutorial.Defs.WaitForClickButtonInstruction)] = 1071;
        typeToIdDirect[typeof(President.Tutorial.Defs.WaitGUIEventInstruction)] = 1072;
        typeToIdDirect[typeof(President.Tutorial.Defs.MoveAndZoomInstructions)] = 1073;
        typeToIdDirect[typeof(President.Tutorial.Defs.EndCameraInstructions)] = 1074;
        // TutorialInstruction (1075) and WaitableInstruction (1076) take the last two numbers.
        // Like every other key, each is registered as its own exact type.
        typeToIdDirect[typeof(President.Tutorial.Defs.TutorialInstruction)] = 1075;
        // A new entry appended after this line as 1077 would keep the sequence unbroken. Changing
        // an existing number instead changes the value stored for that type.
        typeToIdDirect[typeof(President.Tutorial.Defs.WaitableInstruction)] = 1076;
    }
}
}
