/*
 * Subclass of TargetBuildingViewModel with no members of its own, forwarding the parent deck and
 * parameter definition to the base constructor.
 */
using President.Models;
using President.Models.Defs;
using President.Views;


namespace President.ViewModels
{
    public class StorageTargetBuildingViewModel : TargetBuildingViewModel
    {
        public StorageTargetBuildingViewModel(DeckViewModel parent, BuildingParameterDef def) : base(parent, def) { }
    }
}
