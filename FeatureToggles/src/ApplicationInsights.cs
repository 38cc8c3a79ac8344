/*
 * Declares a feature toggle whose on/off state comes entirely from the inherited
 * SimpleFeatureToggle behaviour.
 */
#region 

using FeatureToggle.Toggles;

#endregion

namespace FeatureToggles
{
    public class ApplicationInsights : SimpleFeatureToggle
    {
    }
}
