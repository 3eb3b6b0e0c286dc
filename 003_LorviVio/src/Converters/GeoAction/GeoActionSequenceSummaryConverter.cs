/*
 * Builds a one-line summary of a sequence's triggers: the first trigger's device name and
 * translated trigger name, plus a localized template for any others. Null, an empty list and
 * anything other than a List of GeoFenceTriggerModel, such as another collection type, give an
 * empty string.
 */
using LorviVio.Models.GeoFences;
using LorviVio.Resources.LanguageResources;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace LorviVio.Converters.GeoAction
{
    /// <summary>
    /// Converter for GeoAction Sequence triggers to summary text.
    /// </summary>
    internal class GeoActionSequenceSummaryConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is List<GeoFenceTriggerModel> triggers))
                return "";

            if (triggers.Count == 0)
                return "";
            
            string singleActiveTrigger = triggers[0].DeviceName + " - " + Resources.LanguageResources.LanguageHelpers.Translate(triggers[0].TriggerName);

            // One trigger gives the pair alone, two use the singular template, and three or more
            // use the plural template with the remaining count, e.g. four triggers pass 3.
            if (triggers.Count == 1)
                return $"{singleActiveTrigger}";
            else if (triggers.Count == 2)
                return string.Format(LanguageResource.GeoActionSequenceSummary, singleActiveTrigger);
            else
                return string.Format(LanguageResource.GeoActionSequenceSummaryPlural, singleActiveTrigger, triggers.Count - 1);

        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
