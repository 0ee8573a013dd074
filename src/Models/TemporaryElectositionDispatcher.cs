/*
 * Provides electricity and water dispatchers that write their result to a building's temporary
 * supply flags, not the real ones. They skip transmitter marking and ignore supply rates.
 */
namespace President.Models
{
    /// <summary>
    /// 建物を移動中に作られる一時的な電力モデル
    /// 現状一部機能は破綻する
    /// </summary>
    public class TemporaryElectricityDispatcher : ElectricityDispatcher
    {
        public TemporaryElectricityDispatcher(bool markTransmitters) : base(markTransmitters){}

        /// <summary>
        /// Reports every transmitter as marked and records no mark.
        /// </summary>
        protected override bool MarkTransmitter(BuildingModel building, TransmittingRepresentation mark)
        {
            return true;
        }

        protected override void ApplyImpl(BuildingModel building, bool applied)
        {
            // Only the temporary flag is written, so the building's real power state is left as it
            // is.
            building.temporaryPowerSupplied = applied;
        }

        public override void ApplyRate(BuildingModel supplier, float rate)
        {
            // no-op
        }
    }

    public class TemporaryWaterDispatcher : WaterDispatcher
    {
        public TemporaryWaterDispatcher(bool markTransmitters) : base(markTransmitters){}
        
        protected override bool MarkTransmitter(BuildingModel building, TransmittingRepresentation mark)
        {
            // Like the electricity version, this marks nothing and reports success.
            return true;
        }
        
        protected override void ApplyImpl(BuildingModel building, bool applied)
        {
            building.temporaryWaterSupplied = applied;
        }

        public override void ApplyRate(BuildingModel supplier, float rate)
        {
            // no-op
        }
    }
}
