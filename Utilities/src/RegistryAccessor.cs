using Contracts;
using Microsoft.Win32;

namespace Utilities
{
    /// <summary>
    /// Reads and writes the values of this application's key in the current user's hive (e.g.
    /// "Screenpop", the script that builds a caller's screen-pop address). The key is Software
    /// followed by the per-user folder's path below the local application data folder.
    /// </summary>
    public class RegistryAccessor : IRegistryAccessor
    {
        private readonly string m_applicationKey;

        public RegistryAccessor(IRunTimeAccessor runTimeAccessor)
        {
            var localApplicationData = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
            m_applicationKey = "Software" + runTimeAccessor.PerUserFolder.Substring(localApplicationData.Length);
        }

        public void SetCurrentUserValue(string key, object value)
        {
            using (var applicationKey = Registry.CurrentUser.CreateSubKey(m_applicationKey))
            {
                applicationKey.SetValue(key, value);
            }
        }

        public bool TryGetCurrentUserValue<TValue>(string key, out TValue value)
        {
            value = default(TValue);
            using (var applicationKey = Registry.CurrentUser.OpenSubKey(m_applicationKey))
            {
                // A value of another type than asked for counts as absent.
                if (applicationKey?.GetValue(key) is TValue stored)
                {
                    value = stored;
                    return true;
                }
            }
            return false;
        }
    }
}
