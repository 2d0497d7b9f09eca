using Luxmeter.Models;
using System;
using Xamarin.Forms;

namespace Luxmeter.Views
{
    public class PhotometryPageSelector : DataTemplateSelector
    {
        public DataTemplate IlluminancePage { get; set; }

        public DataTemplate PlanckianLocusPage { get; set; }

        public DataTemplate SensorDataPage { get; set; }

        /// <summary>
        /// SensorDataPage is never returned here; only illuminance and Planckian locus items get a
        /// layout.
        /// </summary>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Null or any other model type throws NotImplementedException.
            return item switch
            {
                IlluminanceModel _ => IlluminancePage,
                PlanckianLocusModel _ => PlanckianLocusPage,
                _ => throw new NotImplementedException()
            };
        }
    }
}
