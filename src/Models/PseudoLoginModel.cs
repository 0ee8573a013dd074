/*
 * Builds a LoginModel in memory from supplied objects rather than from serialized fields, and
 * reports itself as both multiplayer and pseudo. The constructor splits users into self and others
 * and creates a single area from area definition 1 with the given range. It also starts with empty
 * happenings and reservations. The original user, teams and an optional scene are kept as passed;
 * hasScene tells whether a scene reference was supplied before scene dereferences it.
 */
namespace President.Models
{
    using President.App;
    using President.Models.Defs;
    using President.Tutorial;
    using System.Collections.Generic;
    using System.Linq;

    public class PseudoLoginModel : LoginModel
    {
        private UserModel m_user;
        private List<UserModel> m_otherUsers;
        private EventPanelDataModel m_eventPanel;
        private AreaSettingModel m_areaSetting;
        private SerializableAsset<Instructions>.Ref m_instructions;
        protected Teams m_teams;
        private List<InviolableArea> m_inviolableAreas;
        private Def<SceneDef>.Ref m_scene;

        public PseudoLoginModel(List<UserModel> users, Buildings buildings, EventPanelDataModel eventPanel, List<InviolableArea> inviolableAreas, SerializableAsset<Instructions>.Ref nextInstructions, AreaSettingModel areaSetting, Def<SceneDef>.Ref scene, UserModel originalUser, Teams teams, int areaRange = 10)
        {
            // The first entry becomes self and the rest become otherUsers. users needs at least
            // one entry, since First throws on an empty sequence.
            m_user = users.First();
            m_otherUsers = users.Skip(1).ToList();
            m_buildings = buildings;
            m_eventPanel = eventPanel;
            m_inviolableAreas = inviolableAreas;
            m_areas = new Areas();
            // A single area built from area definition 1 with areaRange, which defaults to 10, is
            // the only entry in m_areas.
            AreaModel area = new AreaModel(Def<AreaDef>.Get(1), areaRange);
            ((IHashSettable)area).SetHash(user.currentAreaHash);
            m_areas.Add(area);
            m_instructions = nextInstructions;
            // Happenings and reserved happenings start empty, so the pseudo session begins with
            // none pending.
            m_reservedHappening = new List<HappeningReservedModel>();
            m_happenings = new Happenings();
            m_areaSetting = areaSetting;
            m_scene = scene;
            this.originalUser = originalUser;
            m_teams = teams;
        }

        public override UserModel self
        {
            get { return m_user; }
        }

        public override bool isMulti
        {
            get { return true; }
        }

        public override bool isPseudo
        {
            get { return true; }
        }

        public override List<UserModel> otherUsers
        {
            get { return m_otherUsers; }
        }

        public override EventPanelDataModel eventPanel
        {
            get { return m_eventPanel; }
        }

        public override AreaSettingModel areaSetting
        {
            get { return m_areaSetting; }
        }

        public override Instructions instructions
        {
            get { return m_instructions == null ? null : m_instructions.value; }
        }

        public override Teams teams
        {
            get { return m_teams; }
        }

        public override List<InviolableArea> inviolableAreas
        {
            get { return m_inviolableAreas; }
        }

        public UserModel originalUser { get; private set; }

        public override int compatibleVersion
        {
            get { return Env.compatibilityVersion; }
        }

        public SceneDef scene
        {
            // Dereferences m_scene directly, and hasScene reports whether that reference is
            // non-null.
            get { return this.m_scene.Value; }
        }

        public bool hasScene
        {
            get { return this.m_scene != null; }
        }
    }
}
