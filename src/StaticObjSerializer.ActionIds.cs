/*
 * Fills two static type-keyed tables of the StaticObjSerializer partial class with integer ids. In
 * typeToId, every tutorial-definition type listed here gets the same value, 0x433. In
 * typeToIdDirect, each asset, value and action type gets its own id, running from 1 through 0xdb
 * (219) with no gaps across eleven methods. The work is split into small parameterless static
 * methods of twenty entries or fewer, and the only state they share is these two tables, which
 * they write but never read. No method here needs another to have run first, and since no type
 * appears twice in either table, calling them in any order gives the same contents.
 */
namespace President {
    using global::Assets.President.Models.Actions.Staff;
    using President;
    using President.Models;
    using President.Tutorial.Defs;

    public partial class StaticObjSerializer {
        /// <summary>
        /// Writes twenty tutorial-definition types into typeToId, each under the literal 0x433.
        /// Because the value is shared, looking up any of these types gives the same number, so
        /// this table cannot tell them apart; code that needs that must use the type itself. The
        /// next four methods follow the same pattern, and changing the literal on one line would
        /// make that single type differ from the rest of the group.
        /// </summary>
        private static void RegisterTypeToId49() {
            // Each line is a plain indexer assignment keyed by the Type object, so the entry
            // matches that exact type only; a subclass or another type with the same short name
            // gets no entry from this line.
            typeToId[typeof(President.Tutorial.Defs.NpcBuildInstruction)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.PanelInstruction)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.WaitForPanelShowInstruction)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.WaitForPanelHideInstruction)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.SwitchPanelActiveInstruction)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.ShowPanelInstruction)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.ShowEventWebViewInstruction)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.ShowMissionPanelInstruction)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.ShowBuildPanelInstruction)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.HidePanelInstruction)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.CrystalAddInstruction)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.PriceAddInstruction)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.ItemAddInstruction)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.AddStorePriceInstruction)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.PopulationAddInstruction)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.ResetFistforwardPeopleInstruction)] = 0x433;
            // The three PreDownload types that follow are separate keys even though their names
            // share a prefix; each needs its own line to be found by exact type.
            typeToId[typeof(President.Tutorial.Defs.PreDownloadInstruction)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.PreDownloadGachaInstruction)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.PreDownloadBuildingInstruction)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.PreDownloadBuildingIconInstruction)] = 0x433;
        }

        /// <summary>
        /// Adds twenty more tutorial-definition types to typeToId under the same value, 0x433. None
        /// of these types appears in the previous method, so the order in which the two run does
        /// not matter.
        /// </summary>
        private static void RegisterTypeToId50() {
            typeToId[typeof(President.Tutorial.Defs.PromoteInstruction)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.LockPromotionInstruction)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.UnlockPromotionInstruction)] = 0x433;
            // PseudoLoginInstruction here and SingleLoginInstruction further down are separate
            // keys, both under 0x433, so the id alone does not distinguish them.
            typeToId[typeof(President.Tutorial.Defs.PseudoLoginInstruction)] = 0x433;
            // These two Pvp types have names without the Instruction suffix, but they are
            // registered in the same way and under the same value as the rest of this group.
            typeToId[typeof(President.Tutorial.Defs.PvpShowBattleMembers)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.PvpShowMiniMissions)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.SetFieldRangeInstruction)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.ClearFieldRangeInstruction)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.SetResourceLineInstruction)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.ClearAllResourceLinesInstruction)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.SelectBuildingInstruction)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.UnselectBuildingInstruction)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.SelectTemporaryBuildingInstruction)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.SingleLoginInstruction)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.PlayPartVoiceInstruction)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.PlayTutorialOtherVoiceInstruction)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.PlayTutorialVoiceInstruction)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.StopTutorialVoiceInstruction)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.ReleaseTutorialVoiceInstruction)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.SpotlightInstruction)] = 0x433;
        }

        /// <summary>
        /// Adds twenty more tutorial-definition types to typeToId, all under 0x433. Several names
        /// differ only slightly, such as SpotlistOnStoreBuildingItem and SpotlightOnStoreItem. Each
        /// is still a separate key and is used as written.
        /// </summary>
        private static void RegisterTypeToId51() {
            typeToId[typeof(President.Tutorial.Defs.SpotlightOnGridPositionInstruction)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.SpotlightOnBuildingInstruction)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.ZoomBuildingInstruction)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.ZoomBuildingDiffInstruction)] = 0x433;
            // The key is the type named SpotlightOnTroubleeInstruction exactly as spelled, since
            // the entry is keyed by that type.
            typeToId[typeof(President.Tutorial.Defs.SpotlightOnTroubleeInstruction)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.FocusNeedPowerBuilding)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.FocusNeedWaterBuilding)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.FocusNeedEnergyBuilding)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.SpotlightGrowingHouse)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.UnspotlightInstruction)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.SpotlightOnNothing)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.SpotlightMoveInstruction)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.SpotlightAnimateInstruction)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.SpotlightOnUI)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.SpotlistOnStoreBuildingItem)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.SpotlistOnStoreLandItem)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.SpotlightOnStoreItem)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.SpotlightOnStoreItemInfo)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.SpotlightOnProduceItem)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.SpotlightLandStoreItem)] = 0x433;
        }

        /// <summary>
        /// Adds twenty more tutorial-definition types to typeToId under 0x433, covering store
        /// selection, goldmine, mob creation and wait-for-event types. As with the other methods,
        /// an entry only affects lookups by that exact type.
        /// </summary>
        private static void RegisterTypeToId52() {
            typeToId[typeof(President.Tutorial.Defs.SpotlightOnMobInstruction)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.ScheduleSelectStoreBuildingItemInstruction)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.ScheduleSelectStoreGachaItemInstruction)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.HighLightStoreInfoInstruction)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.ChangeStoreCategoryInstruction)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.ScheduleSelectStoreLandItemInstruction)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.ScheduleSelectStoreCategoryInstruction)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.GoldmineInstruction)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.WaitForCreateGoldmineInstruction)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.WaitForDeleteGoldmineInstruction)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.StartCreateNpcMobInstruction)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.StopCreateNpcMobInstruction)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.SpotLightSurpriseInstruction)] = 0x433;
            // The type name CheckGoldMineInstrucion is used exactly as declared, since the key is
            // that type.
            typeToId[typeof(President.Tutorial.Defs.CheckGoldMineInstrucion)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.TimeScaleInstruction)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.TroubleInstructions)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.WaitAnyInstruction)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.WaitForBuildingEvent)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.WaitForBuildingsEvent)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.WaitForBuyBuildingInstruction)] = 0x433;
        }

        /// <summary>
        /// Adds the last seventeen tutorial-definition types to typeToId under 0x433, so the five
        /// methods register 97 types in all (20+20+20+20+17), every one with the same value.
        /// </summary>
        private static void RegisterTypeToId53() {
            // WaitForLoadFriendListInstrcution and WaitForSecondsInstrcution below are keyed by
            // their types as declared, with that spelling.
            typeToId[typeof(President.Tutorial.Defs.WaitForLoadFriendListInstrcution)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.WaitForMultiInstruction)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.WaitForMultiFinishInstruction)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.WaitForSecondsInstrcution)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.WaitForStateGachaInstruction)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.WaitForStateInGameInstruction)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.WaitForTouchInstruction)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.WaitForTouchBuilding)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.WaitForTouchFactoryBuilding)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.WaitForTouchBtnInstruction)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.WaitForViewModeOnInstruction)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.WaitForClickButtonInstruction)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.WaitGUIEventInstruction)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.MoveAndZoomInstructions)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.EndCameraInstructions)] = 0x433;
            // TutorialInstruction and WaitableInstruction are registered as keys of their own. An
            // object whose exact type is one of the more specific types above is matched by that
            // type's entry, not by these two.
            typeToId[typeof(President.Tutorial.Defs.TutorialInstruction)] = 0x433;
            typeToId[typeof(President.Tutorial.Defs.WaitableInstruction)] = 0x433;
        }

        /// <summary>
        /// Starts typeToIdDirect, where each type gets a distinct id. This method holds ids 1
        /// through 0x13 (19), nineteen entries in all, so no shown entry uses id 0. Each later
        /// method holds twenty consecutive ids that begin at a multiple of twenty.
        /// </summary>
        private static void RegisterTypeToIdDirect0() {
            typeToIdDirect[typeof(President.Assets.AssetIndex)] = 1;
            typeToIdDirect[typeof(President.Assets.AssetIndex.Entry)] = 2;
            // Ref and IObjDeserializable take ids 3 and 4 between the asset-index types and the
            // Xor value types, so the id order follows the lines here, not any grouping by kind.
            typeToIdDirect[typeof(Ref)] = 3;
            // IObjDeserializable is keyed by its own Type object. The table holds it as an entry
            // like any other, and it does not stand in for types that implement it.
            typeToIdDirect[typeof(IObjDeserializable)] = 4;
            // XorFloat, XorInt and XorLong take ids 5, 6 and 7 in the order listed; swapping two
            // lines swaps their ids.
            typeToIdDirect[typeof(XorFloat)] = 5;
            typeToIdDirect[typeof(XorInt)] = 6;
            typeToIdDirect[typeof(XorLong)] = 7;
            typeToIdDirect[typeof(AreaReleaseAction)] = 8;
            typeToIdDirect[typeof(ExtendLandAction)] = 9;
            typeToIdDirect[typeof(ExtendLandByCoinAction)] = 10;
            typeToIdDirect[typeof(FinishAreaAbilityAction)] = 11;
            typeToIdDirect[typeof(MeteoriteAction)] = 12;
            typeToIdDirect[typeof(UpdateInsufficientResourcesAction)] = 13;
            typeToIdDirect[typeof(AttackerAction)] = 14;
            typeToIdDirect[typeof(AttackerAttackBuildingAction)] = 15;
            // 0x10 is 16, directly after 15 on the line above. The literals switch between decimal
            // and hex, but the values stay consecutive, so reading an id means converting the hex,
            // for example 0x13 = 19.
            typeToIdDirect[typeof(AttackerAttackDefenderAction)] = 0x10;
            typeToIdDirect[typeof(AttackerChangePathAction)] = 0x11;
            typeToIdDirect[typeof(AttackerChangeTargetAction)] = 0x12;
            typeToIdDirect[typeof(AttackerChangeTargetDefenderAction)] = 0x13;
        }

        /// <summary>
        /// Continues typeToIdDirect at 20, one past the 0x13 (19) that ends the previous method,
        /// through 0x27 (39). The first literal of each following method is written in decimal (40,
        /// 60, 80 and so on) and the rest in hex.
        /// </summary>
        private static void RegisterTypeToIdDirect1() {
            typeToIdDirect[typeof(AttackerCollectCoinAction)] = 20;
            typeToIdDirect[typeof(AttackerCollectItemAction)] = 0x15;
            typeToIdDirect[typeof(AttackerFinishAction)] = 0x16;
            typeToIdDirect[typeof(AttackerGenerateAction)] = 0x17;
            typeToIdDirect[typeof(AttackerMineDefenseAction)] = 0x18;
            typeToIdDirect[typeof(AttackerOwnerLoginAction)] = 0x19;
            typeToIdDirect[typeof(AttackerPutAction)] = 0x1a;
            typeToIdDirect[typeof(AttackerPutDefenderAction)] = 0x1b;
            typeToIdDirect[typeof(AttackerReportDefenseBuildingAction)] = 0x1c;
            typeToIdDirect[typeof(AttackerTakeHappeningAction)] = 0x1d;
            // 30 in decimal sits between 0x1d (29) and 0x1f (31), keeping the run unbroken.
            typeToIdDirect[typeof(AttackerBuildingBreakdownAction)] = 30;
            typeToIdDirect[typeof(AttackerBuildingRecoveryAction)] = 0x1f;
            typeToIdDirect[typeof(AttackerBuildingRecoveryWithGoldAction)] = 0x20;
            typeToIdDirect[typeof(BoostActiveSkillAction)] = 0x21;
            typeToIdDirect[typeof(BoostAllCoinAction)] = 0x22;
            typeToIdDirect[typeof(BoostCoinAction)] = 0x23;
            typeToIdDirect[typeof(BoostCollectItemAction)] = 0x24;
            typeToIdDirect[typeof(BoostProductAction)] = 0x25;
            typeToIdDirect[typeof(BuildingDeleteAction)] = 0x26;
            typeToIdDirect[typeof(BuildingLeftAction)] = 0x27;
        }

        /// <summary>
        /// Holds ids 40 through 0x3b (59) for building, faster, finish and happening action types.
        /// Every id in this method is larger than any id in the previous two, so no two types share
        /// a value.
        /// </summary>
        private static void RegisterTypeToIdDirect2() {
            typeToIdDirect[typeof(BuildingUpdateAction)] = 40;
            typeToIdDirect[typeof(CollectAction)] = 0x29;
            typeToIdDirect[typeof(FasterActiveSkillAction)] = 0x2a;
            typeToIdDirect[typeof(FasterBuildingCompleteWithTicketAction)] = 0x2b;
            typeToIdDirect[typeof(FasterCoinAction)] = 0x2c;
            typeToIdDirect[typeof(FasterCollectItemAction)] = 0x2d;
            typeToIdDirect[typeof(FasterFromTrainAction)] = 0x2e;
            typeToIdDirect[typeof(FasterProductAction)] = 0x2f;
            typeToIdDirect[typeof(FinishAbilityAction)] = 0x30;
            typeToIdDirect[typeof(FinishBuildingAction)] = 0x31;
            typeToIdDirect[typeof(FinishBuildingNowAction)] = 50;
            typeToIdDirect[typeof(CancelHappeningAction)] = 0x33;
            typeToIdDirect[typeof(CompleteHappeningAction)] = 0x34;
            typeToIdDirect[typeof(FailHappeningAction)] = 0x35;
            typeToIdDirect[typeof(FriendRescueHappeningAction)] = 0x36;
            // The full namespace pins this entry to InnerAreaHappeningCompleteAction in
            // President.Models.Actions.Building.Happening, whatever else the usings bring into
            // scope under the same short name. It takes id 0x37 (55).
            typeToIdDirect[typeof(President.Models.Actions.Building.Happening.InnerAreaHappeningCompleteAction)] = 0x37;
            typeToIdDirect[typeof(PreventionHappeningAction)] = 0x38;
            typeToIdDirect[typeof(RescueHappeningAction)] = 0x39;
            typeToIdDirect[typeof(SendHappeningAction)] = 0x3a;
            typeToIdDirect[typeof(SolveAllHappeningAction)] = 0x3b;
        }

        /// <summary>
        /// Holds ids 60 through 0x4f (79) for happening start, mining, level-up, promotion and
        /// release action types.
        /// </summary>
        private static void RegisterTypeToIdDirect3() {
            typeToIdDirect[typeof(StartHappeningAction)] = 60;
            typeToIdDirect[typeof(MiningAction)] = 0x3d;
            typeToIdDirect[typeof(OfflineCollectAction)] = 0x3e;
            typeToIdDirect[typeof(FasterLevelUpBuildingWithTicketAction)] = 0x3f;
            typeToIdDirect[typeof(FasterPromotionWithTicketAction)] = 0x40;
            typeToIdDirect[typeof(FinishLevelUpBuildingAction)] = 0x41;
            typeToIdDirect[typeof(FinishLevelUpBuildingWithGoldAction)] = 0x42;
            typeToIdDirect[typeof(FinishPromotionBuildingAction)] = 0x43;
            typeToIdDirect[typeof(FinishPromotionBuildingNowAction)] = 0x44;
            typeToIdDirect[typeof(StartLevelUpBuildingAction)] = 0x45;
            // Decimal 70 comes between 0x45 (69) and 0x47 (71); moving it to a different slot
            // without renumbering the neighbours would leave a gap or a repeat.
            typeToIdDirect[typeof(StartLevelUpBuildingWithGoldAction)] = 70;
            typeToIdDirect[typeof(StartPromotionBuildingAction)] = 0x47;
            typeToIdDirect[typeof(StartPromotionBuildingWithGoldAction)] = 0x48;
            typeToIdDirect[typeof(ReduceHappeningHPAction)] = 0x49;
            typeToIdDirect[typeof(ReleaseBuildingAction)] = 0x4a;
            typeToIdDirect[typeof(ReleaseObjectAction)] = 0x4b;
            typeToIdDirect[typeof(ReleaseUserBuildingAction)] = 0x4c;
            typeToIdDirect[typeof(ReleaseObjectWithGoldAction)] = 0x4d;
            typeToIdDirect[typeof(ReleaseUserBuildingWithGoldAction)] = 0x4e;
            typeToIdDirect[typeof(ReleaseObjectWithCoinAction)] = 0x4f;
        }

        /// <summary>
        /// Holds ids 80 through 0x63 (99) for remodel, repair, train, building-start and buyout
        /// action types.
        /// </summary>
        private static void RegisterTypeToIdDirect4() {
            typeToIdDirect[typeof(ReleaseUserBuildingWithCoinAction)] = 80;
            typeToIdDirect[typeof(BuildingRemodelDeliveryAction)] = 0x51;
            typeToIdDirect[typeof(BuildingRemodelDevelopStartAction)] = 0x52;
            typeToIdDirect[typeof(BuildingRemodelBoostWithGoldAction)] = 0x53;
            typeToIdDirect[typeof(BuildingRemodelBoostWithTicketAction)] = 0x54;
            typeToIdDirect[typeof(BuildingRemodelDevelopCompleteAction)] = 0x55;
            typeToIdDirect[typeof(RepairBuildingAbilityAction)] = 0x56;
            typeToIdDirect[typeof(RepairBuildingAbilityWithGoldAction)] = 0x57;
            typeToIdDirect[typeof(SetTrainAction)] = 0x58;
            typeToIdDirect[typeof(StartBuildingAction)] = 0x59;
            typeToIdDirect[typeof(StartBuildingWithGoldAction)] = 90;
            // StartBuildingFromStock lacks the Action suffix that its neighbours have, but it
            // takes its own id, 0x5b (91), like the rest.
            typeToIdDirect[typeof(StartBuildingFromStock)] = 0x5b;
            typeToIdDirect[typeof(BuyoutAction)] = 0x5c;
            typeToIdDirect[typeof(CancelBuyoutAction)] = 0x5d;
            typeToIdDirect[typeof(CancelBuyoutByUserAction)] = 0x5e;
            typeToIdDirect[typeof(FinishBoostBuyoutAction)] = 0x5f;
            typeToIdDirect[typeof(FinishBuyoutAction)] = 0x60;
            typeToIdDirect[typeof(FinishBuyoutByUserAction)] = 0x61;
            typeToIdDirect[typeof(OpposedBuyoutAction)] = 0x62;
            typeToIdDirect[typeof(RemoveBuyoutAction)] = 0x63;
        }

        /// <summary>
        /// Holds ids 100 through 0x77 (119) for buyout-start, develop, labo and event-panel action
        /// types.
        /// </summary>
        private static void RegisterTypeToIdDirect5() {
            typeToIdDirect[typeof(StartBuyoutByUserAction)] = 100;
            typeToIdDirect[typeof(StartBuyoutAction)] = 0x65;
            typeToIdDirect[typeof(DevelopBuildingDeliveryAction)] = 0x66;
            typeToIdDirect[typeof(DevelopBuildingDevelopStartAction)] = 0x67;
            typeToIdDirect[typeof(DevelopBuildingBoostWithGoldAction)] = 0x68;
            typeToIdDirect[typeof(DevelopBuildingBoostWithTicketAction)] = 0x69;
            typeToIdDirect[typeof(DevelopBuildingDevelopCompleteAction)] = 0x6a;
            typeToIdDirect[typeof(DevelopLaboDeliveryAction)] = 0x6b;
            typeToIdDirect[typeof(DevelopLaboDevelopStartAction)] = 0x6c;
            typeToIdDirect[typeof(DevelopLaboBoostWithGoldAction)] = 0x6d;
            // 110 in decimal is 0x6e, between 0x6d (109) and 0x6f (111).
            typeToIdDirect[typeof(DevelopLaboBoostWithTicketAction)] = 110;
            typeToIdDirect[typeof(DevelopLaboDevelopCompleteAction)] = 0x6f;
            typeToIdDirect[typeof(EvolutionLaboEvolutionAction)] = 0x70;
            typeToIdDirect[typeof(RecycleLaboRecycleAction)] = 0x71;
            typeToIdDirect[typeof(BasicEventPanelAction)] = 0x72;
            typeToIdDirect[typeof(BuildingEventPanelAction)] = 0x73;
            typeToIdDirect[typeof(EventPanelBombAction)] = 0x74;
            // EventPanelBuildingChaneOwnerAction is keyed by the type as spelled and takes id 0x75
            // (117).
            typeToIdDirect[typeof(EventPanelBuildingChaneOwnerAction)] = 0x75;
            typeToIdDirect[typeof(EventPanelBuildingLevelMaxAction)] = 0x76;
            typeToIdDirect[typeof(EventPanelBuildingLevelOneAction)] = 0x77;
        }

        /// <summary>
        /// Holds ids 120 through 0x8b (139). Besides event-panel types, this range includes the
        /// general action types BuildingAction, CombinedAction, PresidentAction and NoneAction,
        /// plus the help and hunt action types.
        /// </summary>
        private static void RegisterTypeToIdDirect6() {
            typeToIdDirect[typeof(EventPanelCoinDecreaseAction)] = 120;
            typeToIdDirect[typeof(EventPanelCoinHalfAction)] = 0x79;
            typeToIdDirect[typeof(EventPanelCoinIncreaseAction)] = 0x7a;
            typeToIdDirect[typeof(EventPanelCoinZeroAction)] = 0x7b;
            typeToIdDirect[typeof(EventPanelStart)] = 0x7c;
            typeToIdDirect[typeof(SingleUserCoinEventPanelAction)] = 0x7d;
            // BuildingAction, PresidentAction and the other general types here are exact-type
            // keys. An object of a more specific action type is matched by that type's own id, not
            // by these entries.
            typeToIdDirect[typeof(BuildingAction)] = 0x7e;
            typeToIdDirect[typeof(CombinedAction)] = 0x7f;
            typeToIdDirect[typeof(DoubleVersionAction)] = 0x80;
            // ErrorAction and NoneAction take ids 0x81 (129) and 0x83 (131). They are ordinary
            // entries in this table, with nothing here giving them a special role.
            typeToIdDirect[typeof(ErrorAction)] = 0x81;
            typeToIdDirect[typeof(PresidentAction)] = 130;
            typeToIdDirect[typeof(NoneAction)] = 0x83;
            typeToIdDirect[typeof(SingleVersionAction)] = 0x84;
            typeToIdDirect[typeof(HelpSendAction)] = 0x85;
            typeToIdDirect[typeof(HelpRecvAction)] = 0x86;
            typeToIdDirect[typeof(HuntMissTapAction)] = 0x87;
            typeToIdDirect[typeof(HuntSendAction)] = 0x88;
            typeToIdDirect[typeof(HuntSyncAction)] = 0x89;
            typeToIdDirect[typeof(HuntTapAction)] = 0x8a;
            typeToIdDirect[typeof(HuntUpdateAction)] = 0x8b;
        }

        /// <summary>
        /// Holds ids 140 through 0x9f (159) for social, surprise, mission and mob action types.
        /// </summary>
        private static void RegisterTypeToIdDirect7() {
            typeToIdDirect[typeof(SocialBeginWriteMessage)] = 140;
            typeToIdDirect[typeof(SocialCapsuleSelectAction)] = 0x8d;
            typeToIdDirect[typeof(SocialEndWriteMessage)] = 0x8e;
            typeToIdDirect[typeof(SocialFallDownAction)] = 0x8f;
            // The full namespace selects SocialGoBackAction from
            // President.Models.Actions.FriendSocial for id 0x90 (144), whatever other type of that
            // name is in scope.
            typeToIdDirect[typeof(President.Models.Actions.FriendSocial.SocialGoBackAction)] = 0x90;
            typeToIdDirect[typeof(SocialMoveVisitorAction)] = 0x91;
            // SocialOpenCapsulAction is used exactly as the type is named and takes id 0x92 (146).
            typeToIdDirect[typeof(SocialOpenCapsulAction)] = 0x92;
            typeToIdDirect[typeof(SocialSendMessageAction)] = 0x93;
            typeToIdDirect[typeof(SocialThankYouAction)] = 0x94;
            typeToIdDirect[typeof(SurpriseCompleteAction)] = 0x95;
            typeToIdDirect[typeof(SurpriseOpenAction)] = 150;
            typeToIdDirect[typeof(SurpriseSendAction)] = 0x97;
            typeToIdDirect[typeof(SurpriseTapAction)] = 0x98;
            typeToIdDirect[typeof(DeliveryMissionAction)] = 0x99;
            typeToIdDirect[typeof(FinishMissionAction)] = 0x9a;
            typeToIdDirect[typeof(StartMissionAction)] = 0x9b;
            typeToIdDirect[typeof(UpdateLastPeopleAction)] = 0x9c;
            typeToIdDirect[typeof(UpdateMissionAction)] = 0x9d;
            typeToIdDirect[typeof(CollectMobAction)] = 0x9e;
            typeToIdDirect[typeof(SocialMobRewardNotifyAction)] = 0x9f;
        }

        /// <summary>
        /// Holds ids 160 through 0xb3 (179) for move-happening, mini-mission, item collection,
        /// product and shipping action types.
        /// </summary>
        private static void RegisterTypeToIdDirect8() {
            typeToIdDirect[typeof(MoveHappeningCompleteAction)] = 160;
            typeToIdDirect[typeof(MoveHappeningCreateAction)] = 0xa1;
            typeToIdDirect[typeof(MoveHappeningDestroyEndAction)] = 0xa2;
            typeToIdDirect[typeof(MoveHappeningDestroyStartAction)] = 0xa3;
            typeToIdDirect[typeof(MoveHappeningFailedAction)] = 0xa4;
            typeToIdDirect[typeof(MoveHappeningMoveAction)] = 0xa5;
            // MoveHappeningMoveDestoryedAction is keyed by the type as spelled and takes id 0xa6
            // (166).
            typeToIdDirect[typeof(MoveHappeningMoveDestoryedAction)] = 0xa6;
            typeToIdDirect[typeof(MoveHappeningSupportAction)] = 0xa7;
            typeToIdDirect[typeof(FinishMiniMissionAction)] = 0xa8;
            typeToIdDirect[typeof(CollectItemOfflineAction)] = 0xa9;
            typeToIdDirect[typeof(CollectItemAction)] = 170;
            // TutorialCollectItemAction is an action type with its own distinct id, 0xab (171).
            // Unlike the tutorial-definition types in typeToId, it is not grouped under 0x433.
            typeToIdDirect[typeof(TutorialCollectItemAction)] = 0xab;
            typeToIdDirect[typeof(FinishProductItemAction)] = 0xac;
            typeToIdDirect[typeof(StartProductItemAction)] = 0xad;
            typeToIdDirect[typeof(StartProductItemWithGoldAction)] = 0xae;
            typeToIdDirect[typeof(UpgradeProductItemAction)] = 0xaf;
            typeToIdDirect[typeof(CancelShippingAction)] = 0xb0;
            typeToIdDirect[typeof(FinishShippingAction)] = 0xb1;
            typeToIdDirect[typeof(FinishShippingNowAction)] = 0xb2;
            typeToIdDirect[typeof(UpdateShippingNowAction)] = 0xb3;
        }

        /// <summary>
        /// Holds ids 180 through 0xc7 (199), mostly active-skill and boost action types, including
        /// both partial and full cool-time boosts as separate entries.
        /// </summary>
        private static void RegisterTypeToIdDirect9() {
            typeToIdDirect[typeof(ActiveSkillAction)] = 180;
            typeToIdDirect[typeof(AreaBuildingBoostCoinAction)] = 0xb5;
            typeToIdDirect[typeof(AreaBuildingResetCoinAction)] = 0xb6;
            typeToIdDirect[typeof(BoostActiveSkillCoolTimePartialAction)] = 0xb7;
            typeToIdDirect[typeof(BoostActiveSkillCoolTimeAction)] = 0xb8;
            typeToIdDirect[typeof(BoostBuildingCompleteTimeAction)] = 0xb9;
            typeToIdDirect[typeof(BoostAllBuildingCompleteTimeAction)] = 0xba;
            typeToIdDirect[typeof(BoostBuildingCompleteTimePercentAction)] = 0xbb;
            typeToIdDirect[typeof(BoostAllBuildingCompleteTimePercentAction)] = 0xbc;
            typeToIdDirect[typeof(BoostTransferBuildingAction)] = 0xbd;
            // Decimal 190 is 0xbe, between 0xbd (189) and 0xbf (191).
            typeToIdDirect[typeof(CancelBuyoutSkillAction)] = 190;
            typeToIdDirect[typeof(ChangeBuyoutCoinAction)] = 0xbf;
            typeToIdDirect[typeof(CollectMerchantCoinAction)] = 0xc0;
            typeToIdDirect[typeof(CollectTaxAction)] = 0xc1;
            // The three CompleteBuildingRandom variants and CompleteBuildingsRandomAction each get
            // their own id, 0xc2 through 0xc5, so a lookup never merges them.
            typeToIdDirect[typeof(CompleteBuildingRandomWithItemWithGoldAction)] = 0xc2;
            typeToIdDirect[typeof(CompleteBuildingRandomWithItemAction)] = 0xc3;
            typeToIdDirect[typeof(CompleteBuildingRandomAction)] = 0xc4;
            typeToIdDirect[typeof(CompleteBuildingsRandomAction)] = 0xc5;
            typeToIdDirect[typeof(ContractMerchantAction)] = 0xc6;
            typeToIdDirect[typeof(CreateBuildingObjectRandomAction)] = 0xc7;
        }

        /// <summary>
        /// Holds the last twenty ids, 200 through 0xdb (219), for destroy, erase, exchange, expand,
        /// fever, finish and get-coin skill action types. 0xdb is the highest id written in this
        /// file, so the next unused value is 0xdc (220).
        /// </summary>
        private static void RegisterTypeToIdDirect10() {
            typeToIdDirect[typeof(DefenseMeteoriteAction)] = 200;
            typeToIdDirect[typeof(DestroyBuildingObjectRandomAction)] = 0xc9;
            typeToIdDirect[typeof(DestroyBuildingObjectRandomRangeAction)] = 0xca;
            typeToIdDirect[typeof(EraseSkillEffectActiveSkillAction)] = 0xcb;
            typeToIdDirect[typeof(EraseSkillEffectRangeActiveSkillAction)] = 0xcc;
            typeToIdDirect[typeof(ExchangePointToPeopleSkillAction)] = 0xcd;
            typeToIdDirect[typeof(ExpandBuildingStorageAction)] = 0xce;
            typeToIdDirect[typeof(ExpandItemStorageAction)] = 0xcf;
            typeToIdDirect[typeof(FeverMiningActiveSkillAction)] = 0xd0;
            typeToIdDirect[typeof(FinishAllProductGenerateItemAction)] = 0xd1;
            // 210 in decimal falls between 0xd1 (209) and 0xd3 (211) in the same consecutive run.
            typeToIdDirect[typeof(FinishAllCoinAction)] = 210;
            typeToIdDirect[typeof(GenerateMobActiveSkillAction)] = 0xd3;
            typeToIdDirect[typeof(GetChooseItemActiveSkillAction)] = 0xd4;
            typeToIdDirect[typeof(GetChooseRewardActiveSkillAction)] = 0xd5;
            typeToIdDirect[typeof(GetGameRewardActiveSkillAction)] = 0xd6;
            typeToIdDirect[typeof(GetCoinActiveSkillAction)] = 0xd7;
            typeToIdDirect[typeof(GetCoinAreaBuildingIdsAction)] = 0xd8;
            typeToIdDirect[typeof(GetCoinBuildingNumAction)] = 0xd9;
            typeToIdDirect[typeof(GetCoinNumberOfCommercialAction)] = 0xda;
            // This is the last entry, at id 0xdb (219). Over the eleven methods, typeToIdDirect
            // holds 219 types (19 in the first method and 20 in each of the other ten), one for
            // each id from 1 to 219.
            typeToIdDirect[typeof(GetCoinRangeBuildingTypeAction)] = 0xdb;
        }
    }
}
