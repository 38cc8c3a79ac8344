/*
 * Finds the client executable once, when constructed, by reading a fixed list of machine-wide
 * registry values that each name an install folder, and appending a file name to each folder. A
 * path is kept only when every match points at the same existing file. StartClient then launches
 * it, does nothing when no path was kept, and discards any exception from the launch.
 */
using System;
using System.Diagnostics;
using System.IO;
using Contracts;
using Microsoft.Win32;

namespace Call.Manager
{
    internal class ClientStarterService : IClientStarterService
    {
        private readonly string m_skypeClientExePath;

        /// <summary>
        /// Read through the 64-bit registry view, so the Wow6432Node entries reach 32-bit installs
        /// and the others 64-bit ones; when two entries agree, the earlier entry's spelling of the
        /// path is returned.
        /// </summary>
        private readonly RegistryEntry[] m_registryEntries = 
        {
            new RegistryEntry(
                @"SOFTWARE\Wow6432Node\Microsoft\Office\16.0\Lync\InstallRoot",
                "Path",
                "lync.exe"
                ),
            new RegistryEntry(
                @"SOFTWARE\Wow6432Node\Microsoft\Office\16.0\Lync",
                "InstallationDirectory", 
                "lync.exe"
                ),
            new RegistryEntry(
                @"SOFTWARE\Wow6432Node\Microsoft\Office\15.0\Lync",
                "InstallationDirectory", 
                "lync.exe"
                ),
            new RegistryEntry(
                @"SOFTWARE\Microsoft\Office\16.0\Lync\InstallRoot",
                "Path", 
                "lync.exe"
                ),
            new RegistryEntry(
                @"SOFTWARE\Microsoft\Office\16.0\Lync",
                "InstallationDirectory", 
                "lync.exe"
                ),
            new RegistryEntry(
                @"SOFTWARE\Microsoft\Office\15.0\Lync",
                "InstallationDirectory", 
                "lync.exe"
            )
        };

        public ClientStarterService()
        {
            m_skypeClientExePath = FindSkypeClientExecutable();
        }

        /// <summary>
        /// False when no entry matched, or when entries name different files, so the client is never launched
        /// from an ambiguous path.
        /// </summary>
        public bool CanStartClient => !string.IsNullOrWhiteSpace(m_skypeClientExePath);

        public void StartClient()
        {
            if (!CanStartClient)
                return;

            try
            {
                // Any launch failure is swallowed, so callers get no sign of whether the client
                // started.
                Process.Start(m_skypeClientExePath);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Returns the path only when the entries yield one existing file; for example, two
        /// matches of different files give an empty string.
        /// </summary>
        private string FindSkypeClientExecutable()
        {
            var foundFile = string.Empty;

            foreach (var entry in m_registryEntries)
            {
                // Missing keys, missing or blank values and registry errors all skip the entry.
                if (!GetStringValueFromRegistry(entry.Key, entry.Entry, out var value))
                    continue;

                // For example, a value of D:\Apps\Office16 gives D:\Apps\Office16\lync.exe.
                var fullFilename = Path.Combine(value, entry.FileName);
                if (File.Exists(fullFilename))
                {
                    if (string.IsNullOrWhiteSpace(foundFile))
                        foundFile = fullFilename;
                    // Office 16 names the same folder under InstallRoot and under Lync: the same file twice is one client
                    else if (!string.Equals(Path.GetFullPath(foundFile), Path.GetFullPath(fullFilename), StringComparison.OrdinalIgnoreCase))
                    {
                        // file was already found with a another registry key so leave properly file alone
                        foundFile = string.Empty;
                        // Stop at the first conflicting match; later entries cannot restore a
                        // path.
                        break;
                    }
                }
            }

            return foundFile;
        }

        private bool GetStringValueFromRegistry(string key, string entry, out string value)
        {
            value = string.Empty;

            try
            {
                using (var environmentKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                using (var subKey = environmentKey.OpenSubKey(key, false))
                {
                    if (subKey == null)
                        return false;

                    // A missing value makes GetValue return null, so ToString throws and the catch
                    // below returns false.
                    value = subKey.GetValue(entry).ToString();
                }

                return !string.IsNullOrWhiteSpace(value);
            }
            catch
            {
                // Access errors and the null case above are both reported as no value.
                return false;
            }
        }
        
        /// <summary>
        /// Immutable triple of subkey path, value name and executable file name.
        /// </summary>
        private class RegistryEntry
        {
            public string Key { get; }
            public string Entry { get; }
            public string FileName { get; }

            public RegistryEntry(
                string key, 
                string entry, 
                string fileName)
            {
                Key = key;
                Entry = entry;
                FileName = fileName;
            }
        }
    }
}
