/*
 * Declares a feature toggle that adds nothing and relies wholly on SimpleFeatureToggle.
 */
#region 

using FeatureToggle.Toggles;

#endregion

namespace FeatureToggles
{
    public class ApplicationInsightsActionTracking : SimpleFeatureToggle
    {
    }
}
