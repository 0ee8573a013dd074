/*
 * Spotlights parts of the open store panel. SpotlightOnStoreItem, SpotlightOnStoreItemInfo and
 * SpotlightLandStoreItem find the transform marked "TutorialItem", read its Scroller and the
 * PanelBuild above it, and, when showChecker is true, return the position of the scroll entry
 * whose context matches. Every other path in them returns invalidPosition. The two concrete
 * store-item subclasses only say which item to look for and whether to lock it.
 * SpotlightOnProduceItem reads the "PRODUCE_PANEL" marker instead.
 */
using UnityEngine;
using System.Linq;

using President.Models;
using President.Models.Defs;

namespace President.Tutorial.Defs
{
    [Describe("スポットライト/ストアアイテム")]
    [SubClass(TutorialInstructionType.SPOTLIGHT_ON_STORE_ITEM)]
    public class SpotlistOnStoreBuildingItem : SpotlightOnStoreItem
    {
        [SerializableField("storeID")]
        private Def<StoreBuildingDef>.Ref m_store;

        /// <summary>
        /// Optional. When true and the purchase condition in GetPosition holds, the panel's
        /// tutorialLocker is called with this item.
        /// </summary>
        [SerializableField("lock"), Optional]
        private bool m_locked;

        public override IStoreItem store
        {
            get
            {
                return m_store.Value;
            }
        }

        public override bool locked
        {
            get
            {
                return m_locked;
            }
        }
    }

    [Describe("スポットライト/土地アイテム")]
    [SubClass(TutorialInstructionType.SPOTLIGHT_ON_STORE_LAND)]
    public class SpotlistOnStoreLandItem : SpotlightOnStoreItem
    {
        [Optional][SerializableField("lock")]
        private bool m_locked;

        public override IStoreItem store
        {
            get
            {
                // Takes the first of Def<StoreLandDef>.GetAll(); First throws when there are none.
                return Def<StoreLandDef>.GetAll().First();
            }
        }

        public override bool locked
        {
            get
            {
                return m_locked;
            }
        }
    }

    /// <summary>
    /// Shared base for store-item spotlights. Subclasses supply the item and the lock flag, and
    /// this class supplies the quad shape, the 200x430 size and the position lookup.
    /// </summary>
    public abstract class SpotlightOnStoreItem : SpotlightInstruction
    {
        public abstract IStoreItem store { get; }
        public abstract bool locked { get; }
        
        public override SpotlightShapeType GetDefaultShape()
        {
            return SpotlightShapeType.QUAD;
        }

        public override UnityEngine.Vector2 GetDefaultSize()
        {
            return new Vector2(200, 430);
        }

        /// <summary>
        /// Asking for a position can have a side effect: each call may lock the panel onto the item
        /// before the entry is searched.
        /// </summary>
        public override Vector2 GetPosition()
        {
            if (TransformMarker.Retrieve("TutorialItem") != null)
            {
				var pos = TransformMarker.Retrieve("TutorialItem").myTransform;
				var scrollView  = pos.GetComponent<Scroller>();
				var objects = scrollView.GetObjects();

                if(pos.GetComponentInParent<PanelBuild>() == null)
	            {
	                return  invalidPosition;
	            }
				// The lock applies when the user can pay the item's price, or whenever BUY_FREE is
				// off. For example, with BUY_FREE off, a user who cannot pay still gets the lock.
				if(facade.currentUser.IsPayable(store.GetPrice(facade.currentUser)) || !facade.features[FeatureType.BUY_FREE]){
	                if(locked)
	                {
	                    //locked force to lock
						var panel = pos.GetComponentInParent<PanelBuild>();
						panel.GetComponent<PanelBuild>().tutorialLocker(store);
	                }
            	}

				if(pos.GetComponentInParent<PanelBuild>().showChecker())
				{
					foreach(var scrollObj in objects)
					{
						// The item is matched with == against each scroll entry's context.
						if(store == scrollObj.GetDynamicScrollContext())
						{
							//オブジェクトの座標スポットライトに表示できるようにずらす
							var position = scrollObj.transform.position;
							// Shifts by +7 on x and -24 on y, so an entry at (100, 50, 0) yields
							// (107, 26, 0).
							var onfocusPos = new Vector3(position.x + 7f, position.y-24f, position.z);							
		                    return onfocusPos;
						}
					}
				}

                return invalidPosition;
            }
            return invalidPosition;
        }
    }

    [Describe("スポットライト/ストアアイテムのInfoボタン")]
    [SubClass(TutorialInstructionType.SPOTLIGHT_ON_STORE_ITEM_INFO)]
    public class SpotlightOnStoreItemInfo : SpotlightInstruction
    {
        [SerializableField("storeID")]
        private Def<StoreBuildingDef>.Ref m_store;

        private StoreBuildingDef store{
            get { return m_store.Value; } 
        }
        public override SpotlightShapeType GetDefaultShape()
        {
            return SpotlightShapeType.QUAD;
        }

        public override UnityEngine.Vector2 GetDefaultSize()
        {
            return new Vector2(220, 90);
        }

        public override UnityEngine.Vector2 GetDefaultOffset()
        {
            return new Vector2(10, -55);
        }

        /// <summary>
        /// Same lookup as SpotlightOnStoreItem, but it only considers StoreBuildingDef contexts and
        /// never locks. The raw entry position is returned, while the (10, -55) default offset and
        /// the 220x90 quad come from the overrides above.
        /// </summary>
        public override Vector2 GetPosition()
        {
            if (TransformMarker.Retrieve("TutorialItem") != null)
            {
				var pos = TransformMarker.Retrieve("TutorialItem").myTransform;
				var scrollView  = pos.GetComponent<Scroller>();
				var objects = scrollView.GetObjects();

                if(pos.GetComponentInParent<PanelBuild>() == null)
                {
                    return  invalidPosition;
                }
				if(pos.GetComponentInParent<PanelBuild>().showChecker())
				{
					foreach(var scrollObj in objects)
					{
						var context = scrollObj.GetDynamicScrollContext() as StoreBuildingDef;
						if(context != null && context == store)
						{
							return scrollObj.transform.position;
						}
					}
				}
                return invalidPosition;
            }
            return invalidPosition;
        }
    }

    [Describe("スポットライト/生産パネル")]
    [SubClass(TutorialInstructionType.SPOTLIGHT_ON_PRODUCE_PANEL)]
    public class SpotlightOnProduceItem : SpotlightInstruction
    {
        public override SpotlightShapeType GetDefaultShape()
        {
            return SpotlightShapeType.QUAD;
        }

		public override Vector2 GetDefaultOffset()
		{
			return new Vector2(25, 0);
		}

        public override UnityEngine.Vector2 GetDefaultSize()
        {
            return new Vector2(520, 220);
        }

        /// <summary>
        /// Returns the marked transform's position unchanged. The (25, 0) offset and the 520x220
        /// quad come from the overrides above.
        /// </summary>
        public override Vector2 GetPosition()
        {
            if (TransformMarker.Retrieve("PRODUCE_PANEL") != null)
            {
				var pos = TransformMarker.Retrieve("PRODUCE_PANEL").myTransform.position;
				return pos;
            }
            return invalidPosition;
        }
    }

    [Describe("スポットライト/拡張")]
    [SubClass(TutorialInstructionType.SPOTLIGHT_ON_LAND)]
    public class SpotlightLandStoreItem : SpotlightInstruction
    {
        public override SpotlightShapeType GetDefaultShape()
        {
            return SpotlightShapeType.QUAD;
        }

        public override UnityEngine.Vector2 GetDefaultSize()
        {
            return new Vector2(200, 320);
        }

        /// <summary>
        /// tutorialLocker is called with no argument on every call once a PanelBuild is found,
        /// before the showChecker test. The first StoreLandDef entry wins and is shifted +10 on x
        /// and -20 on y.
        /// </summary>
        public override Vector2 GetPosition()
        {
            if (TransformMarker.Retrieve("TutorialItem") != null)
            {
				var pos = TransformMarker.Retrieve("TutorialItem").myTransform;
				var scrollView  = pos.GetComponent<Scroller>();
				var objects = scrollView.GetObjects();
                if(pos.GetComponentInParent<PanelBuild>() == null)
                {
                    return  invalidPosition;
                }
                var panel = pos.GetComponentInParent<PanelBuild>();
                var build = panel.GetComponent<PanelBuild>();
                build.tutorialLocker();

                if (pos.GetComponentInParent<PanelBuild>().showChecker())
				{
					foreach(var scrollObj in objects)
					{
						if(scrollObj.GetDynamicScrollContext() is StoreLandDef)
						{
							var position = scrollObj.transform.position;
							var onfocusPos = new Vector3(position.x + 10f, position.y-20f, position.z);							
		                    return onfocusPos;
						}
					}
				}

                return invalidPosition;
            }
            return invalidPosition;
        }
    }
}
