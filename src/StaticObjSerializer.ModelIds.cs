/*
 * Fills the shared static map typeToIdDirect with fixed integer ids for action, event, condition,
 * ability, building, definition and collection types, covering ids 220 through 559 in this part of
 * the class. Each RegisterTypeToIdDirectN method writes twenty consecutive ids starting at N×20,
 * so method 11 begins at 220 and method 27 ends at 559. The methods take no arguments and return
 * nothing, and they only write to the map without reading it. typeToIdDirect must already hold a
 * map object before any of them runs, because an indexer assignment on a null reference throws
 * NullReferenceException. Within this file no id value repeats and no type is written twice, so
 * these seventeen methods give the same entries whatever order they run in.
 */
namespace President
{
	public partial class StaticObjSerializer
	{
		/// <summary>
		/// Writes ids 220 through 239: 11 × 20 = 220 for the first line, and offsets 0 to 19 reach
		/// 239. The list mixes types from President.Models with types from
		/// global::Assets.President.Models.Actions.Staff. A type's id comes only from the literal
		/// on its own line, not from its namespace.
		/// </summary>
		private static void RegisterTypeToIdDirect11()
		{
			// Each id is a written-out literal, not a running counter. Moving lines around changes
			// no id, and inserting a new line here would not shift the numbers that follow it.
			// GetCoinRangePeopleAction gets 220 wherever this line sits in the method.
			typeToIdDirect[typeof(President.Models.GetCoinRangePeopleAction)] = 220;
			typeToIdDirect[typeof(President.Models.GetCoinRangeSquareAction)] = 221;
			typeToIdDirect[typeof(President.Models.GetCoinTotalPeopleAction)] = 222;
			typeToIdDirect[typeof(President.Models.GetRandomItemActiveSkillAction)] = 223;
			typeToIdDirect[typeof(President.Models.GetRandomItemUseCoinActiveSkillAction)] = 224;
			typeToIdDirect[typeof(President.Models.GetRandomItemAction)] = 225;
			// Because this code sits inside namespace President, the compiler would first look for
			// Assets as a member of President before trying the root. The global:: alias sends the
			// lookup straight to the root namespace, so nothing named Assets under President can
			// take this reference.
			typeToIdDirect[typeof(global::Assets.President.Models.Actions.Staff.GrowBuildingPeopleSkillAction)] = 226;
			typeToIdDirect[typeof(President.Models.HighSpeedCollectCoinAction)] = 227;
			typeToIdDirect[typeof(President.Models.ImmediatelyCompleteAreaBuildingAction)] = 228;
			typeToIdDirect[typeof(President.Models.ImmediatelyCompleteAreaBuildingsAction)] = 229;
			typeToIdDirect[typeof(President.Models.ImmediatelyCompleteBuildingAction)] = 230;
			typeToIdDirect[typeof(President.Models.ImmediatelyCompleteBuildingsAction)] = 231;
			typeToIdDirect[typeof(President.Models.MoveCoinToPvPAction)] = 232;
			typeToIdDirect[typeof(global::Assets.President.Models.Actions.Staff.NoneActiveSkillAction)] = 233;
			typeToIdDirect[typeof(President.Models.RandomMeteoriteAction)] = 234;
			typeToIdDirect[typeof(President.Models.SnatchBuildingActiveSkillAction)] = 235;
			typeToIdDirect[typeof(global::Assets.President.Models.Actions.Staff.BoostProductSkillAction)] = 236;
			typeToIdDirect[typeof(global::Assets.President.Models.Actions.Staff.BoostGenerateProductSkillAction)] = 237;
			typeToIdDirect[typeof(global::Assets.President.Models.Actions.Staff.BoostCoinSkillAction)] = 238;
			// TakeSilenceSkillAction closes the block at 239, which is 11 × 20 + 19.
			// RegisterTypeToIdDirect12 continues at 240, so the run has no gap between the two
			// methods.
			typeToIdDirect[typeof(global::Assets.President.Models.Actions.Staff.TakeSilenceSkillAction)] = 239;
		}

		/// <summary>
		/// Writes ids 240 through 259, which is 12 × 20 plus offsets 0 to 19. Staff skill actions
		/// open the block. Storage, team, item and scene actions follow.
		/// </summary>
		private static void RegisterTypeToIdDirect12()
		{
			typeToIdDirect[typeof(global::Assets.President.Models.Actions.Staff.CreateSmogAction)] = 240;
			typeToIdDirect[typeof(global::Assets.President.Models.Actions.Staff.AutoCollectOtherSkillAction)] = 241;
			typeToIdDirect[typeof(global::Assets.President.Models.Actions.Staff.DefenseAreaSkillAction)] = 242;
			// Here the list switches back from the Staff namespace to President.Models without any
			// break in numbering. StartGenerateAttackerActiveSkillAction takes 243, directly after
			// DefenseAreaSkillAction at 242.
			typeToIdDirect[typeof(President.Models.StartGenerateAttackerActiveSkillAction)] = 243;
			typeToIdDirect[typeof(President.Models.StartLevelUpAreaBuildingsRandomAction)] = 244;
			typeToIdDirect[typeof(President.Models.StartLevelUpBuildingRandomAction)] = 245;
			typeToIdDirect[typeof(President.Models.StartLevelUpBuildingsRandomAction)] = 246;
			typeToIdDirect[typeof(President.Models.TakeHappeningAction)] = 247;
			typeToIdDirect[typeof(President.Models.TakePvPEventSkillAction)] = 248;
			typeToIdDirect[typeof(President.Models.StorageBuildingAddByRangeAction)] = 249;
			typeToIdDirect[typeof(President.Models.StorageBuildingAddAction)] = 250;
			// StorageBuildingBuyWithGoldAction is the only entry in this block from
			// President.Models.Actions.Storage. Its neighbours come from President.Models. Full
			// qualification on every line is what lets types from different namespaces share one
			// list.
			typeToIdDirect[typeof(President.Models.Actions.Storage.StorageBuildingBuyWithGoldAction)] = 251;
			typeToIdDirect[typeof(President.Models.StorageBuildingConvertAction)] = 252;
			typeToIdDirect[typeof(President.Models.StorageBuildingRemoveAction)] = 253;
			typeToIdDirect[typeof(President.Models.StorageBuildingSellAction)] = 254;
			typeToIdDirect[typeof(President.Models.FinishInTeamAction)] = 255;
			typeToIdDirect[typeof(President.Models.ProgressInTeamAction)] = 256;
			typeToIdDirect[typeof(President.Models.TwitterSendAction)] = 257;
			typeToIdDirect[typeof(President.Models.BuyItemAction)] = 258;
			typeToIdDirect[typeof(President.Models.CompleteSceneAction)] = 259;
		}

		/// <summary>
		/// Writes ids 260 through 279, which is 13 × 20 plus offsets 0 to 19. The block moves from
		/// action types to event models and then to target data types.
		/// </summary>
		private static void RegisterTypeToIdDirect13()
		{
			typeToIdDirect[typeof(President.Models.LevelUpAction)] = 260;
			typeToIdDirect[typeof(President.Models.ExecuteReservationAction)] = 261;
			typeToIdDirect[typeof(President.Models.SellItemAction)] = 262;
			typeToIdDirect[typeof(President.Models.TeamLevelUpAction)] = 263;
			typeToIdDirect[typeof(President.Models.UpdatePresentAction)] = 264;
			typeToIdDirect[typeof(President.Models.UpdateUserModelAction)] = 265;
			// TournamentStatus comes from President.Models.Apis and is placed among action and
			// event types at 266. The numbering follows line order only, not any grouping by
			// namespace.
			typeToIdDirect[typeof(President.Models.Apis.TournamentStatus)] = 266;
			// Each type named in this method is its own key. EventModel maps to 267 and
			// ShopEventModel to 269, so the map holds separate values for them and no shared one.
			typeToIdDirect[typeof(President.Models.EventModel)] = 267;
			typeToIdDirect[typeof(President.Models.NotImplEventModel)] = 268;
			typeToIdDirect[typeof(President.Models.ShopEventModel)] = 269;
			typeToIdDirect[typeof(President.Models.CaptureEventModel)] = 270;
			typeToIdDirect[typeof(President.Models.BattleEventModel)] = 271;
			typeToIdDirect[typeof(President.Models.SpaEventModel)] = 272;
			typeToIdDirect[typeof(President.Models.RestaurantEventModel)] = 273;
			// TargetData takes 274. Its Capture variants run from 276 to 279 and continue at 280
			// in the next method, so this group spans two methods.
			typeToIdDirect[typeof(President.Models.TargetData)] = 274;
			typeToIdDirect[typeof(President.Models.NoneTargetData)] = 275;
			typeToIdDirect[typeof(President.Models.CaptureFirstTargetData)] = 276;
			typeToIdDirect[typeof(President.Models.CaptureAmountTargetData)] = 277;
			typeToIdDirect[typeof(President.Models.CaptureEvolutionTargetData)] = 278;
			typeToIdDirect[typeof(President.Models.CaptureGenreCompleteTargetData)] = 279;
		}

		/// <summary>
		/// Writes ids 280 through 299, which is 14 × 20 plus offsets 0 to 19. The block holds the
		/// last capture target type, then area ability models, RectArea, the abilities namespace
		/// types, and the first building ability models.
		/// </summary>
		private static void RegisterTypeToIdDirect14()
		{
			typeToIdDirect[typeof(President.Models.CaptureAllCompleteTargetData)] = 280;
			typeToIdDirect[typeof(President.Models.NoneAreaAbilityModel)] = 281;
			typeToIdDirect[typeof(President.Models.AreaAbilityModel)] = 282;
			typeToIdDirect[typeof(President.Models.ChangeBuyoutRateAbilityModel)] = 283;
			typeToIdDirect[typeof(President.Models.ContractMerchantAbilityModel)] = 284;
			typeToIdDirect[typeof(President.Models.MeteoriteAbilityModel)] = 285;
			typeToIdDirect[typeof(President.Models.MovePriceChangeAbilityModel)] = 286;
			// RectArea is placed at 287 between MovePriceChangeAbilityModel and the
			// President.Models.abilities types. As elsewhere in this file, its id depends only on
			// the literal on this line.
			typeToIdDirect[typeof(President.Models.RectArea)] = 287;
			// These six types come from President.Models.abilities, a different namespace from the
			// President.Models ability model types around them. They take 288 through 293 in the
			// order listed.
			typeToIdDirect[typeof(President.Models.abilities.HappeningAbility)] = 288;
			typeToIdDirect[typeof(President.Models.abilities.CollectCoinAbility)] = 289;
			typeToIdDirect[typeof(President.Models.abilities.CollectItemAbility)] = 290;
			typeToIdDirect[typeof(President.Models.abilities.AttackHeadOfficeAbility)] = 291;
			typeToIdDirect[typeof(President.Models.abilities.AttackAroundDefenseBuildingAbility)] = 292;
			typeToIdDirect[typeof(President.Models.abilities.DefenderAbility)] = 293;
			// NoneAbilityModel takes 294 and BuildingAbilityModel 295. The building ability models
			// then run on through 299 here and into 300 through 317 in RegisterTypeToIdDirect15.
			typeToIdDirect[typeof(President.Models.NoneAbilityModel)] = 294;
			typeToIdDirect[typeof(President.Models.BuildingAbilityModel)] = 295;
			typeToIdDirect[typeof(President.Models.NotAvailableBuildingAbilityModel)] = 296;
			typeToIdDirect[typeof(President.Models.RepairableAbilityModel)] = 297;
			typeToIdDirect[typeof(President.Models.GrowBuildingAbilityModel)] = 298;
			typeToIdDirect[typeof(President.Models.GrowBuildingPeopleAbilityModel)] = 299;
		}

		/// <summary>
		/// Writes ids 300 through 319, which is 15 × 20 plus offsets 0 to 19. Most of the block is
		/// building ability models. BuildingModel and NoneBuildingModel close it.
		/// </summary>
		private static void RegisterTypeToIdDirect15()
		{
			typeToIdDirect[typeof(President.Models.ExchangePointToPeopleAbilityModel)] = 300;
			typeToIdDirect[typeof(President.Models.BrokenBuildingAbilityModel)] = 301;
			typeToIdDirect[typeof(President.Models.HighSpeedCollectAbilityModel)] = 302;
			typeToIdDirect[typeof(President.Models.FireBuildingAbilityModel)] = 303;
			typeToIdDirect[typeof(President.Models.MonsterBrokenBuildingAbilityModel)] = 304;
			typeToIdDirect[typeof(President.Models.MonsterHalfBrokenBuildingAbilityModel)] = 305;
			typeToIdDirect[typeof(President.Models.TimeLimitAbilitModel)] = 306;
			typeToIdDirect[typeof(President.Models.AutoCollectOtherBuildingAbilityModel)] = 307;
			typeToIdDirect[typeof(President.Models.BoostGenerateProductAbilityModel)] = 308;
			typeToIdDirect[typeof(President.Models.BoostProductAbilityModel)] = 309;
			typeToIdDirect[typeof(President.Models.BoostCoinAbilityModel)] = 310;
			typeToIdDirect[typeof(President.Models.SkillPriceIncreasingAbilityModel)] = 311;
			typeToIdDirect[typeof(President.Models.SilenceAbilityModel)] = 312;
			typeToIdDirect[typeof(President.Models.SmogAbilityModel)] = 313;
			typeToIdDirect[typeof(President.Models.DefenceAreaAbilityModel)] = 314;
			typeToIdDirect[typeof(President.Models.AttackerBuildingAbilityModel)] = 315;
			typeToIdDirect[typeof(President.Models.DefenseBuildingAbilityModel)] = 316;
			typeToIdDirect[typeof(President.Models.GenerateAttackerAbilityModel)] = 317;
			// BuildingModel at 318 and NoneBuildingModel at 319 end this block. BaseBuildingModel
			// and BlankBuildingModel continue the building model types at 320 and 321 in the next
			// method.
			typeToIdDirect[typeof(President.Models.BuildingModel)] = 318;
			typeToIdDirect[typeof(President.Models.NoneBuildingModel)] = 319;
		}

		/// <summary>
		/// Writes ids 320 through 339, which is 16 × 20 plus offsets 0 to 19. The block covers
		/// building models, promotion models, ColorModel, CommentModel, and the first building
		/// condition types.
		/// </summary>
		private static void RegisterTypeToIdDirect16()
		{
			typeToIdDirect[typeof(President.Models.BaseBuildingModel)] = 320;
			typeToIdDirect[typeof(President.Models.BlankBuildingModel)] = 321;
			typeToIdDirect[typeof(President.Models.NoneBuildingPromotionModel)] = 322;
			typeToIdDirect[typeof(President.Models.BuildingPromotionModel)] = 323;
			typeToIdDirect[typeof(President.Models.LevelUpPromotionModel)] = 324;
			typeToIdDirect[typeof(President.Models.NormalBuildingPromotionModel)] = 325;
			// ColorModel at 326 and CommentModel at 327 sit between the promotion models and the
			// building conditions. Their numbers come only from their position in this written
			// list.
			typeToIdDirect[typeof(President.Models.ColorModel)] = 326;
			typeToIdDirect[typeof(President.Models.CommentModel)] = 327;
			// BuildingCondition takes 328. The building condition types after it run on through
			// RegisterTypeToIdDirect17 and into RegisterTypeToIdDirect18, up to
			// BuildingAreaPeopleHasSupportBuildingId at 368.
			typeToIdDirect[typeof(President.Models.BuildingCondition)] = 328;
			typeToIdDirect[typeof(President.Models.StartPlotBuildingCondition)] = 329;
			typeToIdDirect[typeof(President.Models.MoveBuildingCondition)] = 330;
			typeToIdDirect[typeof(President.Models.ReleaseObstacleCondition)] = 331;
			typeToIdDirect[typeof(President.Models.CompleteBuildingCategoryGroupCondition)] = 332;
			typeToIdDirect[typeof(President.Models.PromoteBuildingCondition)] = 333;
			typeToIdDirect[typeof(President.Models.FindBuildingCondition)] = 334;
			typeToIdDirect[typeof(President.Models.FindBuildingParamCondition)] = 335;
			typeToIdDirect[typeof(President.Models.IsConnectToRoadBuildingCondition)] = 336;
			typeToIdDirect[typeof(President.Models.IsNotConnectToRoadBuildingCondition)] = 337;
			typeToIdDirect[typeof(President.Models.CreateBuildingCondition)] = 338;
			typeToIdDirect[typeof(President.Models.ReadyBuildingCondition)] = 339;
		}

		/// <summary>
		/// Writes ids 340 through 359, which is 17 × 20 plus offsets 0 to 19. Every entry in this
		/// block is a building condition type.
		/// </summary>
		private static void RegisterTypeToIdDirect17()
		{
			typeToIdDirect[typeof(President.Models.CompleteBuildingCondition)] = 340;
			typeToIdDirect[typeof(President.Models.ReleaseBuildingCondition)] = 341;
			typeToIdDirect[typeof(President.Models.EntryBuildingCondition)] = 342;
			typeToIdDirect[typeof(President.Models.EntryObjectCondition)] = 343;
			typeToIdDirect[typeof(President.Models.RankUpBuildingCondition)] = 344;
			typeToIdDirect[typeof(President.Models.LevelUpBuildingCondition)] = 345;
			typeToIdDirect[typeof(President.Models.HasBrokenCondition)] = 346;
			typeToIdDirect[typeof(President.Models.HasNotBrokenCondition)] = 347;
			typeToIdDirect[typeof(President.Models.PassiveSkillBuildingCondition)] = 348;
			typeToIdDirect[typeof(President.Models.HasPlaceFieldtypeBuilding)] = 349;
			// Names such as TargetBuildingCondtion and BuildingPeopleCondtion must match the
			// declared type names exactly. typeof needs a resolvable type at compile time, so
			// renaming a type without updating its line here stops the build.
			typeToIdDirect[typeof(President.Models.TargetBuildingCondtion)] = 350;
			typeToIdDirect[typeof(President.Models.BuildingPeopleCondtion)] = 351;
			typeToIdDirect[typeof(President.Models.BuildingHasEffectiveBuildingId)] = 352;
			typeToIdDirect[typeof(President.Models.BuildingHasEffectiveBuildingType)] = 353;
			typeToIdDirect[typeof(President.Models.BuildingHasSupportBuildingType)] = 354;
			typeToIdDirect[typeof(President.Models.BuildingHasSupportBuildingsType)] = 355;
			typeToIdDirect[typeof(President.Models.BuildingHasSupportBuildingId)] = 356;
			typeToIdDirect[typeof(President.Models.BuildingHasSupportBuildingsId)] = 357;
			typeToIdDirect[typeof(President.Models.BuildingCanEvolveHouse)] = 358;
			typeToIdDirect[typeof(President.Models.BuildingHasOverPeopleRate)] = 359;
		}

		/// <summary>
		/// Writes ids 360 through 379, which is 18 × 20 plus offsets 0 to 19. The last building
		/// conditions sit next to the general condition types.
		/// </summary>
		private static void RegisterTypeToIdDirect18()
		{
			typeToIdDirect[typeof(President.Models.BuildingToProgressTime)] = 360;
			typeToIdDirect[typeof(President.Models.BuildingFromProgressTime)] = 361;
			typeToIdDirect[typeof(President.Models.PlaceFieldTypeBuildingCondition)] = 362;
			typeToIdDirect[typeof(President.Models.CompleteRemodelBuildingCondition)] = 363;
			typeToIdDirect[typeof(President.Models.PlaceInnerAreaBuilding)] = 364;
			typeToIdDirect[typeof(President.Models.AreaPeopleBuildingCondition)] = 365;
			typeToIdDirect[typeof(President.Models.AreaPeopleInAreaBuildingCondition)] = 366;
			typeToIdDirect[typeof(President.Models.BuildingAreaPeopleHasSupportBuildingType)] = 367;
			typeToIdDirect[typeof(President.Models.BuildingAreaPeopleHasSupportBuildingId)] = 368;
			// NotImplementedCondition takes 369. Condition itself follows at 370, in the middle of
			// the condition types rather than at their start, so a lower id here says nothing
			// about how the types relate.
			typeToIdDirect[typeof(President.Models.NotImplementedCondition)] = 369;
			// From Condition at 370 onward, the condition types keep running without a gap. They
			// continue through RegisterTypeToIdDirect22 up to MobTypeTapCondition at 445.
			typeToIdDirect[typeof(President.Models.Condition)] = 370;
			typeToIdDirect[typeof(President.Models.TargetUserCondtion)] = 371;
			typeToIdDirect[typeof(President.Models.MissionCondition)] = 372;
			typeToIdDirect[typeof(President.Models.AreaCondition)] = 373;
			typeToIdDirect[typeof(President.Models.InnerAreaCondition)] = 374;
			typeToIdDirect[typeof(President.Models.SceneCondition)] = 375;
			typeToIdDirect[typeof(President.Models.CoinCondition)] = 376;
			typeToIdDirect[typeof(President.Models.BattlePointCondition)] = 377;
			typeToIdDirect[typeof(President.Models.GoldCondition)] = 378;
			typeToIdDirect[typeof(President.Models.ItemCondition)] = 379;
		}

		/// <summary>
		/// Writes ids 380 through 399, which is 19 × 20 plus offsets 0 to 19. Population, level,
		/// resource and buyout condition types fill this block.
		/// </summary>
		private static void RegisterTypeToIdDirect19()
		{
			typeToIdDirect[typeof(President.Models.PeopleCondition)] = 380;
			typeToIdDirect[typeof(President.Models.PeopleInTheAreaCondition)] = 381;
			typeToIdDirect[typeof(President.Models.RankCondition)] = 382;
			typeToIdDirect[typeof(President.Models.NoneCondition)] = 383;
			typeToIdDirect[typeof(President.Models.UnderValuePopulationCondition)] = 384;
			typeToIdDirect[typeof(President.Models.PeopleRangeCondition)] = 385;
			typeToIdDirect[typeof(President.Models.LevelCondition)] = 386;
			typeToIdDirect[typeof(President.Models.ElectricityCondition)] = 387;
			typeToIdDirect[typeof(President.Models.WaterCondition)] = 388;
			typeToIdDirect[typeof(President.Models.LandRangeCondition)] = 389;
			typeToIdDirect[typeof(President.Models.BuyoutCondition)] = 390;
			typeToIdDirect[typeof(President.Models.BuyoutBattleFirstCondition)] = 391;
			typeToIdDirect[typeof(President.Models.BuyoutBattleLastCondition)] = 392;
			typeToIdDirect[typeof(President.Models.ViewPageCondition)] = 393;
			// The Less and Enough resource conditions come in two runs of three, 394 to 396 and
			// 397 to 399, each listed in the order water, electricity, resources. Only the
			// literals fix these ids, so this pairing is a matter of list order alone.
			typeToIdDirect[typeof(President.Models.LessWaterCondition)] = 394;
			typeToIdDirect[typeof(President.Models.LessElectricityCondition)] = 395;
			typeToIdDirect[typeof(President.Models.LessResourcesCondition)] = 396;
			typeToIdDirect[typeof(President.Models.EnoughWaterCondition)] = 397;
			typeToIdDirect[typeof(President.Models.EnoughElectricityCondition)] = 398;
			typeToIdDirect[typeof(President.Models.EnoughResourcesCondition)] = 399;
		}

		/// <summary>
		/// Writes ids 400 through 419, which is 20 × 20 plus offsets 0 to 19. The block covers
		/// happening, product, social and city conditions.
		/// </summary>
		private static void RegisterTypeToIdDirect20()
		{
			typeToIdDirect[typeof(President.Models.LessCoinCondition)] = 400;
			typeToIdDirect[typeof(President.Models.HappeningCondition)] = 401;
			typeToIdDirect[typeof(President.Models.CreateHappeningCondition)] = 402;
			typeToIdDirect[typeof(President.Models.CompleteHappeningCondition)] = 403;
			typeToIdDirect[typeof(President.Models.ProductCondition)] = 404;
			typeToIdDirect[typeof(President.Models.CreateProductCondition)] = 405;
			typeToIdDirect[typeof(President.Models.CompleteProductCondition)] = 406;
			typeToIdDirect[typeof(President.Models.FollowCondition)] = 407;
			typeToIdDirect[typeof(President.Models.SendGiftCondition)] = 408;
			typeToIdDirect[typeof(President.Models.NeverCondition)] = 409;
			typeToIdDirect[typeof(President.Models.TapObstacleCondition)] = 410;
			typeToIdDirect[typeof(President.Models.RateCondition)] = 411;
			typeToIdDirect[typeof(President.Models.HasHappeningCondition)] = 412;
			typeToIdDirect[typeof(President.Models.TravelCondition)] = 413;
			typeToIdDirect[typeof(President.Models.PopulationCondition)] = 414;
			typeToIdDirect[typeof(President.Models.HasSupriseCondition)] = 415;
			typeToIdDirect[typeof(President.Models.HasNotSurpriseCondition)] = 416;
			typeToIdDirect[typeof(President.Models.IsPvpCondition)] = 417;
			typeToIdDirect[typeof(President.Models.IsPseudoCondition)] = 418;
			typeToIdDirect[typeof(President.Models.IsMyCityCondition)] = 419;
		}

		/// <summary>
		/// Writes ids 420 through 439, which is 21 × 20 plus offsets 0 to 19. City, tutorial, hunt,
		/// collect, PvP and support conditions are listed here.
		/// </summary>
		private static void RegisterTypeToIdDirect21()
		{
			typeToIdDirect[typeof(President.Models.IsOtherCityCondition)] = 420;
			typeToIdDirect[typeof(President.Models.TutorialMultiRoomIdCondition)] = 421;
			typeToIdDirect[typeof(President.Models.MainStateCondition)] = 422;
			typeToIdDirect[typeof(President.Models.HasHuntCondition)] = 423;
			typeToIdDirect[typeof(President.Models.HasNotHuntCondition)] = 424;
			typeToIdDirect[typeof(President.Models.ShowRankingCondition)] = 425;
			typeToIdDirect[typeof(President.Models.ShareLandscapeCondition)] = 426;
			typeToIdDirect[typeof(President.Models.ShowPanelCondition)] = 427;
			typeToIdDirect[typeof(President.Models.CollectAnyCondition)] = 428;
			typeToIdDirect[typeof(President.Models.CollectCoinCondition)] = 429;
			typeToIdDirect[typeof(President.Models.CollectItemCondition)] = 430;
			// The PvP conditions take four consecutive ids from 431 to 434, each as a separate
			// key.
			typeToIdDirect[typeof(President.Models.PvpJoinCondition)] = 431;
			typeToIdDirect[typeof(President.Models.PvpJoinCountCondition)] = 432;
			typeToIdDirect[typeof(President.Models.PvpResultCondition)] = 433;
			typeToIdDirect[typeof(President.Models.PvpTeamResultCondition)] = 434;
			typeToIdDirect[typeof(President.Models.CompleteHuntCondition)] = 435;
			typeToIdDirect[typeof(President.Models.CompleteSurpriseCondition)] = 436;
			typeToIdDirect[typeof(President.Models.RandomLevelUpCondition)] = 437;
			typeToIdDirect[typeof(President.Models.SupportedBuildingCondition)] = 438;
			typeToIdDirect[typeof(President.Models.UnsupportedBuildingCondition)] = 439;
		}

		/// <summary>
		/// Writes ids 440 through 459, which is 22 × 20 plus offsets 0 to 19. The last mob
		/// conditions and Deck are followed by the first President.Models.Defs types.
		/// </summary>
		private static void RegisterTypeToIdDirect22()
		{
			typeToIdDirect[typeof(President.Models.PowerupWaterCondition)] = 440;
			typeToIdDirect[typeof(President.Models.MobCondition)] = 441;
			typeToIdDirect[typeof(President.Models.TapMobCondition)] = 442;
			typeToIdDirect[typeof(President.Models.RecoverStallMobCondition)] = 443;
			typeToIdDirect[typeof(President.Models.MobBallonCondition)] = 444;
			typeToIdDirect[typeof(President.Models.MobTypeTapCondition)] = 445;
			// Deck at 446 is the last President.Models type before the Defs block. From 447
			// through 520 every entry comes from President.Models.Defs.
			typeToIdDirect[typeof(President.Models.Deck)] = 446;
			typeToIdDirect[typeof(President.Models.Defs.ActiveSkillDef)] = 447;
			typeToIdDirect[typeof(President.Models.Defs.AreaBuildingDef)] = 448;
			typeToIdDirect[typeof(President.Models.Defs.AreaDef)] = 449;
			typeToIdDirect[typeof(President.Models.Defs.AreaExtendLevelModel)] = 450;
			typeToIdDirect[typeof(President.Models.Defs.AreaFieldTypeDef)] = 451;
			typeToIdDirect[typeof(President.Models.Defs.AttackerAbility)] = 452;
			typeToIdDirect[typeof(President.Models.Defs.AttackerDef)] = 453;
			typeToIdDirect[typeof(President.Models.Defs.AttackerLevelDef)] = 454;
			typeToIdDirect[typeof(President.Models.Defs.AttributeDef)] = 455;
			typeToIdDirect[typeof(President.Models.Defs.BuildingActiveSkill)] = 456;
			typeToIdDirect[typeof(President.Models.Defs.BuildingActiveSkillParamDef)] = 457;
			typeToIdDirect[typeof(President.Models.Defs.BuildingDef)] = 458;
			typeToIdDirect[typeof(President.Models.Defs.BuildingDeleteCoinDef)] = 459;
		}

		/// <summary>
		/// Writes ids 460 through 479, which is 23 × 20 plus offsets 0 to 19. Every entry is a
		/// President.Models.Defs type, covering buildings, buyout, chat, constants, fields, fishing
		/// and happenings.
		/// </summary>
		private static void RegisterTypeToIdDirect23()
		{
			typeToIdDirect[typeof(President.Models.Defs.BuildingDeleteItemDef)] = 460;
			typeToIdDirect[typeof(President.Models.Defs.BuildingGenerateItemDef)] = 461;
			typeToIdDirect[typeof(President.Models.Defs.BuildingGroupDef)] = 462;
			typeToIdDirect[typeof(President.Models.Defs.BuildingParameterDef)] = 463;
			typeToIdDirect[typeof(President.Models.Defs.BuildingPassiveSkill)] = 464;
			typeToIdDirect[typeof(President.Models.Defs.BuildingProductItemDef)] = 465;
			typeToIdDirect[typeof(President.Models.Defs.BuildingPromotionDef)] = 466;
			typeToIdDirect[typeof(President.Models.Defs.BuildingRemodelDef)] = 467;
			typeToIdDirect[typeof(President.Models.Defs.BuildingTypeDef)] = 468;
			typeToIdDirect[typeof(President.Models.Defs.BuildingTypeEffectDef)] = 469;
			typeToIdDirect[typeof(President.Models.Defs.BuildingTypeMobDef)] = 470;
			typeToIdDirect[typeof(President.Models.Defs.BuyoutRateDef)] = 471;
			typeToIdDirect[typeof(President.Models.Defs.CurveKeyframeModel)] = 472;
			typeToIdDirect[typeof(President.Models.Defs.ChatDef)] = 473;
			typeToIdDirect[typeof(President.Models.Defs.ConstantsDef)] = 474;
			typeToIdDirect[typeof(President.Models.Defs.FieldDef)] = 475;
			typeToIdDirect[typeof(President.Models.Defs.FieldTypeDef)] = 476;
			typeToIdDirect[typeof(President.Models.Defs.FishingDef)] = 477;
			typeToIdDirect[typeof(President.Models.Defs.HappeningDef)] = 478;
			// RangedHappeningDef takes 479 and closes this block. The happening definitions
			// continue at 480 with NoneHappeningDef in RegisterTypeToIdDirect24.
			typeToIdDirect[typeof(President.Models.Defs.RangedHappeningDef)] = 479;
		}

		/// <summary>
		/// Writes ids 480 through 499, which is 24 × 20 plus offsets 0 to 19. The block holds
		/// happening definitions, item definitions, level, mining, mission and mob definitions, all
		/// from President.Models.Defs.
		/// </summary>
		private static void RegisterTypeToIdDirect24()
		{
			typeToIdDirect[typeof(President.Models.Defs.NoneHappeningDef)] = 480;
			typeToIdDirect[typeof(President.Models.Defs.FireHappeningDef)] = 481;
			typeToIdDirect[typeof(President.Models.Defs.DiseaseHappeningDef)] = 482;
			typeToIdDirect[typeof(President.Models.Defs.CrimeHappeningDef)] = 483;
			typeToIdDirect[typeof(President.Models.Defs.MonsterHappeningDef)] = 484;
			typeToIdDirect[typeof(President.Models.Defs.HappeningParamDef)] = 485;
			typeToIdDirect[typeof(President.Models.Defs.HappeningTargetDef)] = 486;
			// ItemDef takes 487. The item definition types listed after it take 488 through 493,
			// each as its own key separate from ItemDef.
			typeToIdDirect[typeof(President.Models.Defs.ItemDef)] = 487;
			typeToIdDirect[typeof(President.Models.Defs.CapsuleItemDef)] = 488;
			typeToIdDirect[typeof(President.Models.Defs.DefaultItemDef)] = 489;
			typeToIdDirect[typeof(President.Models.Defs.SpecialistItemDef)] = 490;
			typeToIdDirect[typeof(President.Models.Defs.TicketItemDef)] = 491;
			typeToIdDirect[typeof(President.Models.Defs.EventItemDef)] = 492;
			typeToIdDirect[typeof(President.Models.Defs.TrainItemDef)] = 493;
			typeToIdDirect[typeof(President.Models.Defs.LevelBuildingGroupDef)] = 494;
			typeToIdDirect[typeof(President.Models.Defs.LevelDef)] = 495;
			typeToIdDirect[typeof(President.Models.Defs.MiningDef)] = 496;
			typeToIdDirect[typeof(President.Models.Defs.MiningLevelDef)] = 497;
			typeToIdDirect[typeof(President.Models.Defs.MissionDef)] = 498;
			typeToIdDirect[typeof(President.Models.Defs.MobDef)] = 499;
		}

		/// <summary>
		/// Writes ids 500 through 519, which is 25 × 20 plus offsets 0 to 19. The block continues
		/// the President.Models.Defs types from monsters through store, team, theme, tip, train and
		/// visitor definitions.
		/// </summary>
		private static void RegisterTypeToIdDirect25()
		{
			typeToIdDirect[typeof(President.Models.Defs.MonsterDef)] = 500;
			typeToIdDirect[typeof(President.Models.Defs.OpenUITriggerDef)] = 501;
			typeToIdDirect[typeof(President.Models.Defs.PassiveSkillDef)] = 502;
			typeToIdDirect[typeof(President.Models.Defs.PopulationLevelDef)] = 503;
			typeToIdDirect[typeof(President.Models.Defs.RatingDef)] = 504;
			typeToIdDirect[typeof(President.Models.Defs.SceneDef)] = 505;
			typeToIdDirect[typeof(President.Models.Defs.StaffDef)] = 506;
			typeToIdDirect[typeof(President.Models.Defs.StoreBuildingDef)] = 507;
			typeToIdDirect[typeof(President.Models.Defs.StoreCategoryDef)] = 508;
			typeToIdDirect[typeof(President.Models.Defs.StoreCategoryGroupDef)] = 509;
			typeToIdDirect[typeof(President.Models.Defs.StoreItemDef)] = 510;
			typeToIdDirect[typeof(President.Models.Defs.StoreLandDef)] = 511;
			typeToIdDirect[typeof(President.Models.Defs.TeamLevelDef)] = 512;
			typeToIdDirect[typeof(President.Models.Defs.ThemeDef)] = 513;
			typeToIdDirect[typeof(President.Models.Defs.TipDef)] = 514;
			typeToIdDirect[typeof(President.Models.Defs.TrainDef)] = 515;
			typeToIdDirect[typeof(President.Models.Defs.TrainPassiveSkill)] = 516;
			// TrainCapacityItemPersentUp and TrainCapacityCoinPersentUp are spelled exactly as the
			// declared types are, since typeof must resolve them. They take 517 and 518.
			typeToIdDirect[typeof(President.Models.Defs.TrainCapacityItemPersentUp)] = 517;
			typeToIdDirect[typeof(President.Models.Defs.TrainCapacityCoinPersentUp)] = 518;
			typeToIdDirect[typeof(President.Models.Defs.VisitorDef)] = 519;
		}

		/// <summary>
		/// Writes ids 520 through 539, which is 26 × 20 plus offsets 0 to 19. DeliveryItemModel is
		/// the last Defs entry. The rest are President.Models event panel, happening and
		/// notification types.
		/// </summary>
		private static void RegisterTypeToIdDirect26()
		{
			// DeliveryItemModel, at 520, is the only President.Models.Defs type in this method.
			// From 521 the list returns to President.Models.
			typeToIdDirect[typeof(President.Models.Defs.DeliveryItemModel)] = 520;
			typeToIdDirect[typeof(President.Models.EventPanel)] = 521;
			typeToIdDirect[typeof(President.Models.NoneEventPanel)] = 522;
			typeToIdDirect[typeof(President.Models.CoinHalfEventPanel)] = 523;
			typeToIdDirect[typeof(President.Models.CoinZeroEventPanel)] = 524;
			typeToIdDirect[typeof(President.Models.CoinIncreaseEventPanel)] = 525;
			typeToIdDirect[typeof(President.Models.CoinDecreaseEventPanel)] = 526;
			typeToIdDirect[typeof(President.Models.BuildingLevelMaxEventPanel)] = 527;
			typeToIdDirect[typeof(President.Models.BuildingLevelOneEventPanel)] = 528;
			typeToIdDirect[typeof(President.Models.BuildingChangeOwnerEventPanel)] = 529;
			typeToIdDirect[typeof(President.Models.BuildingBombEventPanel)] = 530;
			typeToIdDirect[typeof(President.Models.BuildingBombSingleEventPanel)] = 531;
			// ExpandableString, Fishings and GraphicsResourceRepresentation take 532 through 534,
			// between the event panels and the happening models, purely by their place in this
			// list.
			typeToIdDirect[typeof(President.Models.ExpandableString)] = 532;
			typeToIdDirect[typeof(President.Models.Fishings)] = 533;
			typeToIdDirect[typeof(President.Models.GraphicsResourceRepresentation)] = 534;
			typeToIdDirect[typeof(President.Models.HappeningModel)] = 535;
			typeToIdDirect[typeof(President.Models.NoneHappeningModel)] = 536;
			typeToIdDirect[typeof(President.Models.BuildingHappeningModel)] = 537;
			typeToIdDirect[typeof(President.Models.MoveHappeningModel)] = 538;
			typeToIdDirect[typeof(President.Models.InAppNotificationModel)] = 539;
		}

		/// <summary>
		/// Writes ids 540 through 559, which is 27 × 20 plus offsets 0 to 19. The notification
		/// models, InsufficientResources, ItemModel and RewardModel are followed by plural-named
		/// President.Models types from ApplyItems onward.
		/// </summary>
		private static void RegisterTypeToIdDirect27()
		{
			typeToIdDirect[typeof(President.Models.NoneInAppNotificationModel)] = 540;
			typeToIdDirect[typeof(President.Models.LoginInAppNotificationModel)] = 541;
			typeToIdDirect[typeof(President.Models.VisitInAppNotificationModel)] = 542;
			typeToIdDirect[typeof(President.Models.HappeningInAppNotificationModel)] = 543;
			typeToIdDirect[typeof(President.Models.InsufficientResources)] = 544;
			typeToIdDirect[typeof(President.Models.ItemModel)] = 545;
			typeToIdDirect[typeof(President.Models.RewardModel)] = 546;
			// From ApplyItems at 547 to Minings at 559, the plural-named President.Models types
			// each take one id in the order listed.
			typeToIdDirect[typeof(President.Models.ApplyItems)] = 547;
			typeToIdDirect[typeof(President.Models.AreaAbilities)] = 548;
			typeToIdDirect[typeof(President.Models.Areas)] = 549;
			typeToIdDirect[typeof(President.Models.AttackerLevels)] = 550;
			typeToIdDirect[typeof(President.Models.Attackers)] = 551;
			typeToIdDirect[typeof(President.Models.BuildingAbilities)] = 552;
			typeToIdDirect[typeof(President.Models.Buildings)] = 553;
			typeToIdDirect[typeof(President.Models.Buyouts)] = 554;
			typeToIdDirect[typeof(President.Models.Events)] = 555;
			typeToIdDirect[typeof(President.Models.Fields)] = 556;
			typeToIdDirect[typeof(President.Models.Happenings)] = 557;
			typeToIdDirect[typeof(President.Models.MiniMissions)] = 558;
			// Minings at 559 is the highest id this file assigns, and the last line of the last
			// method in this part.
			typeToIdDirect[typeof(President.Models.Minings)] = 559;
		}
	}
}
