/*
 * Declares a feature toggle whose state comes only from SimpleFeatureToggle's inherited behaviour.
 */
#region 

using FeatureToggle.Toggles;

#endregion

namespace FeatureToggles
{
    public class RunningOnPrivatiaDomains : SimpleFeatureToggle
    {
    }
}
