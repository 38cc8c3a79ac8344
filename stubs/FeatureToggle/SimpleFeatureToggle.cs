// Stand-in for FeatureToggle.Toggles.SimpleFeatureToggle of the FeatureToggle package, which is not served here.
// Written from its callers: a toggle is on or off as appSettings "FeatureToggle.<ClassName>" says ("true"/"false").
using System;
using System.Configuration;

namespace FeatureToggle.Toggles
{
    public abstract class SimpleFeatureToggle
    {
        public bool FeatureEnabled
        {
            get
            {
                var key = "FeatureToggle." + GetType().Name;
                var value = ConfigurationManager.AppSettings[key];
                if (value == null)
                {
                    throw new InvalidOperationException("The appSettings key '" + key + "' is missing.");
                }
                return bool.Parse(value);
            }
        }
    }
}
