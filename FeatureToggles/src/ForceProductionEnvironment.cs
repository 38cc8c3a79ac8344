/*
 * Defines an empty SimpleFeatureToggle subclass, so its state is decided by inherited logic.
 */
#region 

using FeatureToggle.Toggles;

#endregion

namespace FeatureToggles
{
    public class ForceProductionEnvironment : SimpleFeatureToggle
    {
    }
}
