/*
 * Reflection helpers for describing assemblies: reading one attribute, getting a product version
 * with fallbacks, and filtering out assemblies that are in the global cache, dynamic, or resource
 * satellites.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace Utilities.Extensions
{
    public static class AssemblyExtensions
    {
        private const string m_unknownVersion = "0.0.0.0 *";

        public static TAttribute GetAttribute<TAttribute>(this Assembly assembly)
        {
            // SingleOrDefault gives the default when the attribute is absent and throws when it
            // occurs more than once; inherited attributes are not searched.
            return (TAttribute)assembly.GetCustomAttributes(typeof(TAttribute), false).SingleOrDefault();
        }

        public static string GetProductVersion(this Assembly assembly)
        {
            if (assembly == null)
            {
                return m_unknownVersion;
            }

            try
            {
                FileVersionInfo subAssemblyVersionInfo =
                    FileVersionInfo.GetVersionInfo(assembly.Location);

                return subAssemblyVersionInfo.ProductVersion;
            }
            catch (Exception)
            {
                // When the file's version information can't be read, falls back to the name-based
                // overload below.
                return GetProductVersion(assembly.GetName());
            }
        }

        public static string GetProductVersion(this AssemblyName assemblyName)
        {
            if (assemblyName == null)
            {
                return m_unknownVersion;
            }

            try
            {
                Assembly loadedAssembly = Assembly.ReflectionOnlyLoad(assemblyName.FullName);
                
                FileVersionInfo subAssemblyVersionInfo =
                    FileVersionInfo.GetVersionInfo(loadedAssembly.Location);

                return subAssemblyVersionInfo.ProductVersion;
            }
            catch (Exception)
            {
                return assemblyName.Version + " *";
            }
        }

        public static bool IsProductionAssembly(this Assembly assembly)
        {
            return !assembly.GlobalAssemblyCache &&
                !assembly.IsDynamic &&
                (assembly.FullName.IndexOf(".resources", StringComparison.OrdinalIgnoreCase) < 0);
        }
    }
}
