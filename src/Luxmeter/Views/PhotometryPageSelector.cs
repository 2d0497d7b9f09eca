/*
 * Picks a page template for each photometry item by its runtime type and returns the template
 * property set for that model; any unmatched type throws.
 */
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
        /// Each photometry model gets its own layout: illuminance, Planckian locus or sensor data.
        /// </summary>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Cases are tried top to bottom, so a subclass of an earlier model would get that
            // earlier model's page.
            return item switch
            {
                IlluminanceModel _ => IlluminancePage,
                PlanckianLocusModel _ => PlanckianLocusPage,
                SensorDataListModel _ => SensorDataPage,
                _ => throw new NotImplementedException()
            };
        }
    }
}
