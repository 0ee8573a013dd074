/*
 * Declares the action kinds as one enum, named by a subject prefix and an underscore-joined verb
 * such as Area_extend or Building_collect, with comment headers marking the groups. Only None has
 * an explicit value. Every other member takes the previous value plus one, so each number depends
 * on declaration order. Adding, removing or moving a member renumbers every member declared after
 * it.
 */
namespace President.Models
{
    /// <summary>
    /// No underlying type is given, so the values are int, and numbering one by one from zero keeps
    /// them small and non-negative.
    /// </summary>
    public enum ActionType
    {
        /// <summary>
        /// Because it is zero, None is what default(ActionType) and any unassigned field of this
        /// type read as.
        /// </summary>
        None = 0,

        /// <summary>
        /// Numbering traced from None gives Log_create 1 and Tutorial_complete 2.
        /// </summary>
        Log_create,
        Tutorial_complete,

        /// <summary>
        /// Area_create follows at 3.
        /// </summary>
        Area_create,

        /// <summary>
        /// Members sharing a line are still counted one by one, so Area_extend to
        /// Area_updateInsufficientResources take 4 to 8, and Building_create on the next line
        /// follows at 9.
        /// </summary>
        Area_extend, Area_extendByCoin, Area_release, Area_finish, Area_updateInsufficientResources,

        //Town
        Building_create, Building_createWithGold, Building_createFromStock, Building_complete, Building_completeWithGold, Building_update, Building_delete, Building_deleteWithGold, Building_deleteWithCoin, Building_collect, Building_collectItem,
        /// <summary>
        /// The eleven Building_ members on the line above take 9 to 19, so Product_create here is
        /// 20.
        /// </summary>
        Product_create, Product_createWithGold, Product_upgrade, Product_collect,
        Building_createPromote, Building_createPromoteWithGold, Building_createLevelUp, Building_createLevelUpWithGold, Building_completePromote, Building_completePromoteWithGold,
        Building_completeLevelUp, Building_completeLevelUpWithGold, Building_fasterLevelUpWithTicket, Building_demote, Building_fasterCompleteWithTicket, Building_fasterPromoteWithTicket, Building_left,
        Building_completeShipping, Building_cancelShipping, Building_completeShippingWithGold, Building_updateShippingWithGold,
        Building_collectOffline, Building_collectItemOffline,

        // Happening
        Happening_create,
        Happening_cancel,
        Happening_complete,
        Happening_failed,
        Happening_friendSupport,
        Happening_send,
        Happening_prevention,
        Happening_completeInnerArea,
        Happening_movableCreate,
        Happening_movableComplete,
        Happening_movableFailed,
        Happening_movableSupport, // area
        Happening_movableMoved,
        Happening_movableMoveDestroyed,
        Happening_movableDestroyStart,
        Happening_movableDestroyEnd,

        /// <summary>
        /// Prefix groups are not contiguous: this Building_ member sits after the Happening_ block,
        /// and more Building_ members follow further down. A group therefore can't be recognised by
        /// a numeric range alone.
        /// </summary>
        Building_completeHappeningWithGold,

        Building_changeTheme,

        Building_boostCoinWithGold,
        Building_fasterCoinWithTicket,

        Building_boostAllCoinWithGold,

        Building_fasterProductWithTicket,

        Building_boostCollectItemWithGold,
        Building_fasterCollectItemWithTicket,

        Building_boostSkillCoolTimeWithGold,
        Building_fasterSkillCoolTimeWithTicket,

        Building_fasterFromTrain,
        Building_setTrain,

        // Remodel Building
        BuildingRemodel_delivery,
        BuildingRemodel_developStart,
        BuildingRemodel_developComplete,

        BuildingRemodel_boostDevelopCompleteWithGold,
        BuildingRemodel_fasterDevelopCompleteWithTicket,

        // DevelopLabo
        DevelopLabo_delivery, DevelopLabo_start, DevelopLabo_complete, DevelopLabo_completeWithGold, DevelopLabo_completeWithTicket,

        // DevelopBuilding
        DevelopBuilding_delivery, DevelopBuilding_start, DevelopBuilding_complete, DevelopBuilding_completeWithGold, DevelopBuilding_completeWithTicket,
        
        RecycleLabo_recycle,

        EvolutionLabo_evolution,

        Product_boostWithGold,

        //Object
        BuildingObject_releaseObject, BuildingObject_releaseObjectWithCoin, BuildingObject_releaseObjectWithGold, BuildingObject_releaseBuilding,

        // BuildingSkill
        BuildingSkill_happeningSupport, BuildingSkill_boostBuyoutComplete, BuildingSkill_boostCoinCommercial, BuildingSkill_resetCollectCoinCommercial, BuildingSkill_increaseBuyoutCoin, BuildingSkill_collectCoinCommercialLogout,
        BuildingSkill_protectMeteorite, BuildingSkill_moveCoinfFromSingle, BuildingSkill_createMeteorite, BuildingSkill_protectBuyout, BuildingSkill_reduceHappeningHp, BuildingSkill_highSpeedCollectCoin,
        BuildingSkill_getCoinNumberOfCommercial, BuildingSkill_getCoinRangePeople, BuildingSkill_getCoinTotalPeople, BuildingSkill_collectTax, BuildingSkill_getCoinAllRangeCommercial, BuildingSkill_getCoinRangeCommercial,
        BuildingSkill_getCoinRangeHouseSquares, BuildingSkill_getCoinBaseBuildingRank, BuildingSkill_getCoinBuildingNum,
        /// <summary>
        /// The first name here starts its verb with a capital B, unlike its neighbours, so any
        /// case-sensitive lookup by name has to match that spelling exactly.
        /// </summary>
        BuildingSkill_BoostBuildingCompleteTime, BuildingSkill_boostBuildingCompleteTimeByRate, BuildingSkill_boostAllBuildingCompleteTime, BuildingSkill_boostAllBuildingCompleteTimeByRate,
        BuildingSkill_takeHappening, BuildingSkill_takePvpRandomEvent, BuildingSkill_miningFever, BuildingSkill_destroyRandomBuildings, BuildingSkill_destroyRandomBuildingsRange, BuildingSkill_createBuildings,
        BuildingSkill_finishAllProductGenerateItem, BuildingSkill_finishAllCoin, BuildingSkill_forceCancelBuyout, BuildingSkill_autoCollectOther, BuildingSkill_completeBuildingRandom, BuildingSkill_completeBuildingsRandom,
        BuildingSkill_completeBuildingRandomWithItem, BuildingSkill_completeBuildingRandomWithItemWithGold, BuildingSkill_boostActiveSkillCoolTime, BuildingSkill_boostActiveSkillCoolTimePartial, BuildingSkill_boostTransferBuilding,
        BuildingSkill_startLevelUpBuildingsRandom, BuildingSkill_startLevelUpBuildingRandom, BuildingSkill_solveAllHappening, BuildingSkill_startLevelUpAreaBuildingsRandom,
        BuildingSkill_createRandomItems, BuildingSkill_getRandomItems, BuildingSkill_createRandomItemsWithCoin, BuildingSkill_getRandomItemsWithCoin, BuildingSkill_increaseProductGenerateItem, BuildingSkill_increaseProductItem, BuildingSkill_increaseCoin,
        BuildingSkill_createSmog, BuildingSkill_takeSilence, BuildingSkill_snatchBuildings, BuildingSkill_chooseGetItem, BuildingSkill_chooseGetReward, BuildingSkill_gameGetReward,
        BuildingSkill_immediatelyCompleteBuilding, BuildingSkill_defenseArea,
        /// <summary>
        /// Even though they are marked as dummies, this entry and the next take numbers like any
        /// other member, so removing them would shift every later value.
        /// </summary>
        BuildingSkill_chooseActiveSkill, // Dummy
        BuildingSkill_none, // Dummy
        BuildingSkill_startGenerateAttacker, BuildingSkill_generateMob, BuildingSkill_growBuildingPeople, 
        BuildingSkill_exchangePointToPeople,
        
        BuildingSkill_immediatelyCompleteBuildings,
        BuildingSkill_immediatelyCompleteAreaBuilding,
        BuildingSkill_immediatelyCompleteAreaBuildings,

        BuildingSkill_expandItemStorage,
        BuildingSkill_expandBuildingStorage,        

        Ability_areaComplete, Ability_buildingComplete, Ability_collectMerchantCoin, Ability_meteorite, Ability_buildingRepair, Ability_buildingRepairWithGold,
        /// <summary>
        /// Each ByUser variant is declared right after its plain counterpart, so within this line
        /// the two members of each pair differ by one.
        /// </summary>
        Buyout_create, Buyout_createByUser, Buyout_complete, Buyout_completeByUser, Buyout_cancel, Buyout_cancelByUser, Buyout_remove, Buyout_opposed, Buyout_boostCoolTimeBuyoutWithGold,

        // Mobs
        MobMessage_reward,

        // Mission
        Mission_start, Mission_update, Mission_complete, Mission_delivery,

        // Scene
        Scene_complete,

        // AreaMission
        AreaMission_complete,

        // Staff
        Staff_create, Staff_open, Staff_contract, Staff_abort, Staff_expire, Staff_createEventPanel,

        // Storage
        StorageBuilding_add, StorageBuilding_addByRange, StorageBuilding_remove, StorageBuilding_sell, StorageBuilding_convert, StorageBuilding_buyWithGold,

        // MiniMission
        MiniMission_achieve,

        // User
        User_levelup, User_sellItem, User_buyItem, User_updateLastPeople,

        // EventPanel
        EventPanel_start,
        EventPanel_coinHalf, EventPanel_coinZero, EventPanel_coinIncrease, EventPanel_coinDecrease, EventPanel_buildingLevelMax, EventPanel_buildingLevelOne,
        EventPanel_buildingChangeOwner, EventPanel_buildingBomb,

        // Social
        Social_selectCapsule, Social_openCapsule, Social_collectVein, Social_sendMessage, Social_beginWriteMessage, Social_endWriteMessage,
        Social_move, Social_mobTap, Social_mobRewardNotify, Social_thankYou,
        // Surprise
        Surprise_send, Surprise_tap, Surprise_complete, Surprise_open,
        // Hunt
        Hunt_sync, Hunt_tap, Hunt_update, Hunt_missTap, Hunt_send,
        //Donation
        Social_sendBoost, Social_recvBoost, Social_goBack,
        // Team
        Team_levelup, Team_finish, Team_progress, Reserve_execute,

        // Mining
        Mining_ownerReward,

        /// <summary>
        /// These User_ members are numbered well apart from the earlier User_ block that ends at
        /// User_updateLastPeople.
        /// </summary>
        User_updatePresent, User_updateUser,
    
        // Attacker
        Attacker_put, Attacker_changeTarget, Attacker_changeTargetDefender, Attacker_changePath, Attacker_attack, Attacker_attackDefender, Attacker_finish, Attacker_takeHappening, Attacker_collectCoin, Attacker_collectItem, Attacker_putDefender, Attacker_reportDefenseBuilding, Attacker_explodeMine,
        Attacker_buildingBreakdown, Attacker_buildingRecovery, Attacker_buildingRecoveryWithGold, Attacker_buildingAbilityComplete, Attacker_ownerLogin, Attacker_levelUp, Attacker_generate,

        /// <summary>
        /// These BuildingSkill_ members come after the Attacker_ block and are numbered after it;
        /// moving them up into the main BuildingSkill_ block would renumber every Attacker_ member.
        /// </summary>
        BuildingSkill_eraseSkillEffect, BuildingSkill_eraseSkillEffectRange,

        /// <summary>
        /// Because it sits between the erase-effect skills and the final members, inserting
        /// anything above this line would change its value and the values of Combined, Error and
        /// Tutorial_collectItem.
        /// </summary>
        Twitter_send,

        // Core
        Combined, Error, Tutorial_collectItem,
    }


}
