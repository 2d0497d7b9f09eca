/*
 * Picks a page template for each flickering item by its runtime type, returning the matching
 * template property, so both properties must be set before items bind.
 */
using Luxmeter.Models;
using System;
using Xamarin.Forms;

namespace Luxmeter.Views
{
    public class FlickeringPageSelector : DataTemplateSelector
    {
        public DataTemplate RiskAssessmentPage { get; set; }

        public DataTemplate RawDataPage { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Any other item type throws, so each new model needs its own case here.
            return item switch
            {
                RiskAssessmentModel _ => RiskAssessmentPage,
                RawDataModel _ => RawDataPage,
                _ => throw new NotImplementedException()
            };
        }
    }
}
