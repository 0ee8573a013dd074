/*
 * Spotlights a mob picked by its MobDef. Execute takes the first mob in MobController.I.mobs with
 * that def, zooms to 150 over 0.5, then runs the base spotlight setup. GetPosition tracks that
 * mob's transform.
 */
using UnityEngine;
using System.Linq;

using President.Grid;
using President.Models;
using President.Models.Defs;
using President.Views;


namespace President.Tutorial.Defs
{
    [Describe("スポットライト/モブ")]
    [SubClass(TutorialInstructionType.SPOTLIGHT_ON_MOB)]
    public class SpotlightOnMobInstruction : SpotlightInstruction
    {
        [SerializableField("mobId")]
        private Def<MobDef>.Ref m_mob;

        /// <summary>
        /// Set only in Execute. GetPosition returns Vector2.zero before Execute runs, or when no
        /// mob has the def.
        /// </summary>
        private Mob mob;
        public MobDef mobdef
        {
            get{ return m_mob.Value; }
        }

        public override Vector2 GetDefaultOffset()
		{
			return new Vector2(0, 20);
		}

		public override UnityEngine.Vector2 GetDefaultSize()
		{
			return new Vector2(200, 200);
		}

		public override void Execute(TutorialController controller)
		{
			mob = MobController.I.mobs.FirstOrDefault(x => x.def == mobdef);

			GridCamera.Instance.ZoomTo(150, 0.5f);

			base.Execute(controller);
		}

        /// <summary>
        /// Reads the mob's transform on each call, so each result reflects where the mob is at that
        /// moment, mapped through the grid camera to screen and back to a UI-camera world point.
        /// </summary>
        public override Vector2 GetPosition()
        {
         	if(mob != null){
				var screenPos = GridCamera.Instance.WorldToScreen(mob.transform.position);
				return UICamera.Instance.mainCamera.camera.ScreenToWorldPoint (screenPos);
			}
			return Vector2.zero;
        }
    }
}
