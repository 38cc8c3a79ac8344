/*
 * Declares an empty feature toggle type that inherits all switching logic from
 * SimpleFeatureToggle.
 */
#region 

using FeatureToggle.Toggles;

#endregion

namespace FeatureToggles
{
    public class ShowBuyNowButton : SimpleFeatureToggle
    {
    }
}
