/*
 * Presents one building's buyout data for display: coin price, buyout duration, name, electricity,
 * water, coin income and icon. Most values are read from the building model on each access and
 * turned into strings. The buyout duration is scaled by a rate fixed in the constructor.
 */
namespace President.ViewModels
{
    using System;

	using President.Models;

    public class BuyoutViewModel : BasicViewModel
    {
        private BuildingModel m_model;

        public event Command OnStart = () => { };

        private float m_timeRate;

        public BuyoutViewModel(BuildingModel model)
        {
            m_model = model;

            // Both factors are 1, so m_timeRate is 1 and the buyout time is shown unscaled.
            var flow = 1f;
            var soldier = 1f;

            m_timeRate = flow * soldier;
        }

        public BuildingModel model
        {
            get { return m_model; }
            set { m_model = value; }
        }

        public string price
        {
            get { return model.buyoutPrice.coin.ToString(); }
        }

        public string time
        {
            get
            {
                var timeSpan = model.GetFixedBuyoutTime().Mul(m_timeRate);
                // Adding the span to a default DateTime and formatting HH:mm:ss drops whole days,
                // so 25 hours shows as 01:00:00.
                var time = new DateTime().Add(timeSpan).ToString("HH:mm:ss");
                return time;
            }
        }

        public string name
        {
            get { return model.def.name; }
        }

        public string power
        {
            get { return model.GetElectricity().ToString(); }
        }

        public string water
        {
            get { return model.GetWater().ToString(); }
        }

        public string coin
        {
            get { return model.GetIncreaseCoin().ToString(); }
        }

        public SpriteRepresentation image
        {
            get { return model.def.icon; }
        }
    }
}
