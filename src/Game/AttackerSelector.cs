/*
 * Holds a selection view model for specialist items and binds it to m_context. The initializing
 * method disposes any earlier view model before creating and binding a new one, so it can be
 * called repeatedly; every getter forwards to the current view model and returns null until that
 * method has run.
 */
using President.Binders;
using President.Models.Defs;
using President.ViewModels;
using System.Collections.Generic;
using UnityEngine;

namespace President.Game
{
    [RequireComponent(typeof(UIObject))]
    public class AttackerSelector : MonoBehaviour
    {
        [SerializeField]
        BindingContext m_context;
        AttackerSelectorViewModel m_viewModel;

        public void InitializeAttackerList()
        {
            if (m_viewModel != null)
            {
                // Disposes the replaced view model; the context is then pointed at the new one.
                m_viewModel.Dispose();
            }
            m_viewModel = new AttackerSelectorViewModel();
            m_context.SetViewModel(m_viewModel);
        }

        public Def<ItemDef>.Ref<SpecialistItemDef> GetSelectedAttacker()
        {
            if (m_viewModel == null)
            {
                return null;
            }
            return m_viewModel.GetSelectedAttacker();
        }

        public Def<ItemDef>.Ref<SpecialistItemDef> GetLastSelectedAttacker()
        {
            if (m_viewModel == null)
            {
                return null;
            }
            return m_viewModel.GetLastSelectedAttacker();
        }

        public Def<ItemDef>.Ref<SpecialistItemDef> GetAttacker(Def<ItemDef>.Ref<SpecialistItemDef> item)
        {
            if (m_viewModel == null)
            {
                return null;
            }
            return m_viewModel.GetAttacker(item);
        }

        public List<Def<ItemDef>.Ref<SpecialistItemDef>> GetAllAttackers()
        {
            // Returns null rather than an empty list before initialization, so callers must check
            // for null.
            if (m_viewModel == null)
            {
                return null;
            }
            return m_viewModel.GetAllAttackers();
        }
    }
}
