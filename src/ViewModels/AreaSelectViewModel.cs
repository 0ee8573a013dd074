/*
 * Builds the area-selection screen model: one list of item rows for every released area definition
 * and a second for the user's session areas that have a building hash, plus people counters and a
 * map image for the header. Each row pairs an area definition with the user's matching session
 * area, if there is one. That match decides whether the row is locked, whether it can be selected
 * and whether it shows a people count. Choosing a row calls the parent's OnSelectArea with that
 * session area. Rows create a visitor object lazily, and Dispose must release it.
 */
using System.Collections.Generic;
using System.Linq;
using President.Grid;
using President.Models;
using President.Models.Apis.Attack;
using President.Models.Defs;
using President.Views;
using UnityEngine;

namespace President.ViewModels
{
    public class AreaSelectViewModel : BasicViewModel
    {
        /// <summary>
        /// Defaults to an empty handler so rows can invoke it without a null check; the screen
        /// assigns its own handler to react to the chosen area.
        /// </summary>
        public System.Action<AreaModel> OnSelectArea = x => { };

        public AreaSelectViewModel(UserModel user)
        {
            m_user = user;

            // Both lists are materialized once here, so areas released or gained later do not
            // appear until a new view model is built.
            this.mapItems = Def<AreaDef>.GetAll()
                .Where(a => a.IsReleased())
                .Select(x => new AreaSelectItemViewModel(x, m_user, this))
                .ToList();

            this.mallItems = m_user.session.areas
                .Where(x => x.buildingHash != null)
                .Select(a => a.def)
                .Select(x => new AreaSelectItemViewModel(x, m_user, this))
                .ToList();
        }

        public IEnumerable<AreaSelectItemViewModel> mapItems { get; private set; }
        public IEnumerable<AreaSelectItemViewModel> mallItems { get; private set; }

        public string currentPeople { get { return NumericValueFormatter.FormatNumericSeparatorForGameUI(GameUI.Instance.peopleBar.currentPeople); } }
        public string nextLevelPeople { get { return "/" + NumericValueFormatter.FormatNumericSeparatorForGameUI(GameUI.Instance.peopleBar.nextPeople); } }

        public SpriteRepresentation mapImage { get { return SpriteRepresentation.Common("CB_UI_BG_WorldMap02_A_001"); } }

        public bool isNewVersion { get { return Def<AreaDef>.Get(1).IsNewVersion; } }

        public class AreaSelectItemViewModel : ViewModel
        {
            public Command OnSelect = () => { };

            public AreaSelectItemViewModel(AreaDef area, UserModel user, AreaSelectViewModel parent) : base(parent)
            {
                m_area = area;
                m_user = user;
                // Null when the user has no session area with this id; most of the row states
                // below test this field.
                m_userArea = Session.current.areas.FirstOrDefault(a => a.def.id == area.id);

                this.OnSelect += () =>
                {
                    // Rows for areas the user does not have raise nothing, so locked rows do
                    // nothing when chosen.
                    if (m_userArea != null)
                    {
                        parent.OnSelectArea(m_userArea);
                    }
                };
            }

            /// <summary>
            /// The first read starts Visitor.Create for the user's passport and returns null. The
            /// callback stores the visitor and calls SetDirty, so the view reads again and gets its
            /// object. m_hasVisitor stops a second creation while the first is still pending.
            /// </summary>
            public GameObject visitor
            {
                get
                {
                    if (m_hasVisitor)
                    {
                        return m_visitor == null ? null : m_visitor.gameObject;
                    }
                    m_hasVisitor = true;

                    Visitor.Create(m_user.passport, (v, holder, e) =>
                    {
                        // If the row was disposed before the callback ran, the new visitor is
                        // destroyed at once instead of being kept.
                        if (m_disposed)
                        {
                            Object.Destroy(v.gameObject);
                            return;
                        }
                        m_visitor = v;
                        SetDirty();
                    });
                    return null;
                }
            }

            /// <summary>
            /// A second call does nothing. Setting m_disposed first lets a visitor callback that is
            /// still pending destroy its own object.
            /// </summary>
            public override void Dispose()
            {
                if (m_disposed)
                {
                    return;
                }
                m_disposed = true;
                m_hasVisitor = false;

                // Unity's bool check on the component is false both for null and for an object
                // that is already destroyed.
                if (!m_visitor)
                {
                    return;
                }
                Object.Destroy(m_visitor.gameObject);
                m_visitor = null;
            }

            /// <summary>
            /// Selectable only when the area is not the one the user is in and the user has a
            /// session area for it.
            /// </summary>
            public bool isSelectable { get { return m_area.id != m_user.area.def.id && m_userArea != null; } }

            public bool isLocked { get { return m_userArea == null; } }

            public bool isCurrentArea { get { return m_area.id == m_user.area.def.id; } }

            public SpriteRepresentation icon { get { return m_area.logoCommonImage; } }

            public SpriteRepresentation logo { get { return m_area.logoImage; } }

            public SpriteRepresentation building
            {
                get
                {
                    // Looked up again on each read rather than taken from m_userArea, so a
                    // building added after construction still shows.
                    var area = Session.current.areas.FirstOrDefault(a => a.def.id == m_area.id);
                    if (area == null || area.building == null)
                    {
                        return null;
                    }
                    return area.building.Value.icon;
                }
            }

            public string name { get { return m_area.name; } }
            public Vector3 position { get { return m_area.logoPosition; } }
            public Vector3 scale { get { return m_area.logoScale; } }
            public Vector3 lockPosition { get { return m_area.lockPosition; } }
            public Vector3 peoplePosition { get { return m_area.peoplePosition; } }
            public Vector3 ulLogoPosition { get { return m_area.ulLogoPosition; } }
            public Vector3 ulLogoScale { get { return m_area.ulLogoScale; } }
            public Vector3 mobPosition { get { return m_area.mobPosition; } }

            public string currentPeople { get { return m_userArea == null ? string.Empty : NumericValueFormatter.FormatNumericSeparatorForGameUI(m_userArea.people); } }
            public bool dispPeople
            {
                get
                {
                    // Shown only for new-version areas the user has. A positive people count
                    // always shows it, and with zero people it shows only for ids below 20000 or
                    // one of the six listed ids.
                    if (!m_area.IsNewVersion)
                    {
                        return false;
                    }

                    if (m_userArea == null || m_area == null)
                    {
                        return false;
                    }

                    if (m_userArea.people > 0)
                    {
                        return true;
                    }

                    return
                        m_area.id < 20000 ||
                        m_area.id == 20105 ||
                        m_area.id == 20107 ||
                        m_area.id == 20109 ||
                        m_area.id == 20118 ||
                        m_area.id == 25001 ||
                        m_area.id == 20131;
                }
            }
            public bool isNewVersion { get { return m_area.IsNewVersion; } }

            protected AreaModel m_userArea;
            protected AreaDef m_area;
            protected UserModel m_user;

            protected bool m_disposed;
            protected bool m_hasVisitor;
            protected Visitor m_visitor;
        }

        protected UserModel m_user;
    }
}
