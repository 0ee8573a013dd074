/*
 * Tutorial steps that prepare the store UI. The Schedule* steps hand a building, gacha id, land
 * item or category to GameUI and need no open panel. The other steps act on a store panel already
 * on screen. They find it through the transform marked "TutorialItem" and the PanelBuild above it,
 * and do nothing when either is absent.
 */
using UnityEngine;
using System.Linq;

using President.Models.Defs;

namespace President.Tutorial.Defs
{
    [Describe("UI/Store/Shopを開いたときに指定したBuildingを開く")]
    [SubClass(TutorialInstructionType.SCHEDULE_SELECT_STORE_BUILDING_ITEM)]
    public class ScheduleSelectStoreBuildingItemInstruction : TutorialInstruction
    {
        [SerializableField("building")]
        private Def<BuildingDef>.Ref m_building;

        public override void Execute(TutorialController controller)
        {
        	// Passes the referenced BuildingDef to GameUI.ScheduleShowBuilding; nothing is opened
        	// directly here.
        	GameUI.Instance.ScheduleShowBuilding(m_building.Value);            
        }
    }
    
    [Describe("UI/Store/Shopを開いたときに指定したガチャを開く")]
    [SubClass(TutorialInstructionType.SCHEDULE_SELECT_STORE_GACHA_ITEM)]
    public class ScheduleSelectStoreGachaItemInstruction : TutorialInstruction
    {
        [SerializableField("gachaId")]
        private int m_gachaId;

        public override void Execute(TutorialController controller)
        {
			// The gacha is given as a plain integer id rather than a Def reference.
			GameUI.Instance.ScheduleShowGacha(m_gachaId);
        }
    }
    
    [Describe("UI/Store/ストアアイテムのInfoスポットライト制御")]
    [SubClass(TutorialInstructionType.STORE_SET_HIGHLIGHT_BUILDING_INFO)]
    public class HighLightStoreInfoInstruction : TutorialInstruction
    {
        [SerializableField("building")]
        private Def<BuildingDef>.Ref m_building;

		[SerializableField("enabled")]
        private bool m_enabled;

        /// <summary>
        /// Looks the marker up and reads the Scroller on the marked transform, then stops if no
        /// PanelBuild is above it. When showChecker is true, it scans the scroll objects for a
        /// StoreBuildingDef context whose building equals m_building.
        /// </summary>
        public override void Execute(TutorialController controller)
        {
			if (TransformMarker.Retrieve("TutorialItem") != null)
            {
				var pos = TransformMarker.Retrieve("TutorialItem").myTransform;
				var scrollView  = pos.GetComponent<Scroller>();
				var objects = scrollView.GetObjects();
                if(pos.GetComponentInParent<PanelBuild>() == null)
                {
                    return;
                }
				if(pos.GetComponentInParent<PanelBuild>().showChecker())
				{
					foreach(var scrollObj in objects)
					{
						var context = scrollObj.GetDynamicScrollContext() as StoreBuildingDef;
						if(context != null && context.building == m_building.Value)
						{
							return;
						}
					}
				}
            }
        }
    }

    [Describe("UI/Store/ストアのカテゴリを変更する")]
	[SubClass(TutorialInstructionType.CHANGE_STORE_CATEGORY)]
    public class ChangeStoreCategoryInstruction : TutorialInstruction
    {
        [SerializableField("category")]
        private Def<StoreCategoryGroupDef>.Ref m_category;

        public override void Execute(TutorialController controller)
        {
			// Acts only when the "TutorialItem" marker exists and a PanelBuild is above it. Then
			// that panel is switched straight to the configured category group.
			if (TransformMarker.Retrieve("TutorialItem") != null)
            {
				var pos = TransformMarker.Retrieve("TutorialItem").myTransform;
                var panel = pos.GetComponentInParent<PanelBuild>();
				if(pos.GetComponentInParent<PanelBuild>() == null)
				{
				        return;
				}
                panel.ShowBuilding(m_category.Value);
            }
        }
    }
    
    [Describe("UI/Store/Shopを開いたときに指定したLandを開く")]
    [SubClass(TutorialInstructionType.SCHEDULE_SELECT_STORE_LAND_ITEM)]
    public class ScheduleSelectStoreLandItemInstruction : TutorialInstruction
    {
       

        public override void Execute(TutorialController controller)
        {
			// The current user filters the land items. First throws InvalidOperationException when
			// GetAll yields none, so the user must have at least one store land item.
			var user = facade.currentUser;

			GameUI.Instance.ScheduleShowItem( StoreLandDef.GetAll(user).First() );
        }
    }
    
    [Describe("UI/Store/Shopを開いたときに指定したカテゴリを開く")]
    [SubClass(TutorialInstructionType.SCHEDULE_SELECT_STORE_CATEGORY)]
    public class ScheduleSelectStoreCategoryInstruction : TutorialInstruction
    {
        [SerializableField("category")]
        private Def<StoreCategoryGroupDef>.Ref m_category;

        public override void Execute(TutorialController controller)
        {
			// Hands the category group to GameUI.ScheduleStoreCategory, unlike
			// ChangeStoreCategoryInstruction, which changes an already open panel.
			GameUI.Instance.ScheduleStoreCategory(m_category.Value);
        }
    }
}
