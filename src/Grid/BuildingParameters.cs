using System;
using UnityEngine;
using President.Grid.BuildingHandlers;

namespace President.Grid
{
	/// <summary>
	/// The prefabs, materials and colours the building handlers use, one block per handler, set
	/// on the GridFacade. The handlers read their block through BuildingHandler.parameters.
	/// </summary>
	[Serializable]
	public class BuildingParameters
	{
		/// <summary>
		/// Colours of the back-building view: buildings in front of the viewed point, and
		/// buildings whose owner is not known.
		/// </summary>
		[Serializable]
		public class Colors
		{
			public Color SemiTransparentColor = new Color(1f, 1f, 1f, 0.5f);
			public Color ReservedColor = new Color(0.5f, 0.5f, 0.5f, 1f);
		}

		public Colors color = new Colors();

		public BuildingInfoController.Params buildingInfoController = new BuildingInfoController.Params();
		public BuildingBarController.Params buildingBarController = new BuildingBarController.Params();
		public AutoCollectController.Params autoCollectController = new AutoCollectController.Params();
		public BrokenController.Params brokenController = new BrokenController.Params();
		public RewardEffectController.Params rewardEffectController = new RewardEffectController.Params();
		public CompleteEffectController.Params completeEffectController = new CompleteEffectController.Params();
		public TrainController.Params trainController = new TrainController.Params();
		public PromotionController.Params promotionController = new PromotionController.Params();
		public TroubleEffectController.Params troubleEffectController = new TroubleEffectController.Params();
		public AreaEffectDisplayController.Params areaEffectDisplayController = new AreaEffectDisplayController.Params();
		public RescueController.Params rescueController = new RescueController.Params();
		public SpriteEffectController.Params spriteEffectController = new SpriteEffectController.Params();
		public BadStatusInfoController.Params badStatusInfoController = new BadStatusInfoController.Params();
		public BuildingAnimationPlayer.Params buildingAnimationPlayer = new BuildingAnimationPlayer.Params();
	}
}
