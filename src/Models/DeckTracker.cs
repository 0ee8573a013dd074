using System.Collections.Generic;
using System.Linq;
using President.Models.Defs;

namespace President.Models
{
    /// <summary>
    /// Keeps the user's PvP decks in step with storage changes: a deck names placed buildings by
    /// hash and stored ones by parameter, so a building that moves between field and storage
    /// moves between the two in every deck that holds it. Nothing runs before the user has decks.
    /// </summary>
    public class DeckTracker : ITracker
    {
        private UserModel m_user;

        public DeckTracker()
        {
        }

        public DeckTracker(UserModel user)
        {
            m_user = user;
        }

        public void MoveToStorage(BuildingModel building)
        {
            if (!IsReadyForExecute())
            {
                return;
            }
            var field = new CollectionManager<BuildingModel>.Ref(building);
            foreach (var deck in m_user.decks.Where(d => d.GetCount(field) > 0))
            {
                deck.Remove(field);
                deck.Add(building.buildingParam.Reference);
            }
        }

        public void RemoveFromStorage(BuildingParameterDef param, BuildingModel building)
        {
            if (!IsReadyForExecute())
            {
                return;
            }
            // The deck keeps the building: it now names the placed one instead of a stored one.
            foreach (var deck in m_user.decks.Where(d => d.GetCount(param.Reference) > 0))
            {
                deck.Remove(param.Reference);
                deck.Add(new CollectionManager<BuildingModel>.Ref(building));
            }
        }

        public void DeleteFromStorage(BuildingParameterDef param, int count)
        {
            if (!IsReadyForExecute())
            {
                return;
            }
            // A deck cannot hold more of a stored building than storage still has.
            var left = m_user.storageBuildings.Count(param);
            foreach (var deck in m_user.decks)
            {
                while (deck.GetCount(param.Reference) > left)
                {
                    deck.Remove(param.Reference);
                }
            }
        }

        public void Promote(BuildingModel b1, IEnumerable<BuildingModel> materials)
        {
            if (!IsReadyForExecute())
            {
                return;
            }
            // Materials are used up by the promotion, so they leave every deck.
            foreach (var material in materials)
            {
                var field = new CollectionManager<BuildingModel>.Ref(material);
                foreach (var deck in m_user.decks)
                {
                    while (deck.GetCount(field) > 0)
                    {
                        deck.Remove(field);
                    }
                }
            }
        }

        private bool IsReadyForExecute()
        {
            return m_user != null && m_user.decks != null;
        }
    }
}
