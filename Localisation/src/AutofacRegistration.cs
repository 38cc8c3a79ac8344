/*
 * Registers the localisation services with Autofac as single instances. At load time it also scans
 * for satellite resource folders named after cultures and registers a Language instance for each
 * culture whose satellite assembly exists and loads.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Autofac;
using Localisation.Globalisation;

namespace Localisation
{
    public class AutofacRegistration : Autofac.Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            // Registering Localisation as IStartable makes Autofac call its Start method when the
            // container is built.
            builder.RegisterType<Localisation>().As<ILocalisation>().As<IStartable>().SingleInstance();

            builder.RegisterType<ResourceLookup>().As<IResourceLookup>().SingleInstance();
            builder.RegisterType<ResourceManagerAccessor>().As<IResourceManagerAccessor>().SingleInstance();
            builder.RegisterType<LanguageSwitcher>().As<ILanguageSwitcher>().SingleInstance();
            builder.RegisterType<ActionProvider>().As<IActionProvider>().SingleInstance();

            // The invariant culture is left out, so no folder can ever be matched to it. Culture
            // names are the keys used later to match folder names.
            var allCulturesExceptInvariant =
                CultureInfo.GetCultures(CultureTypes.AllCultures)
                           .Except(new[] {CultureInfo.InvariantCulture})
                           .ToDictionary(culture => culture.Name, culture => culture);

            RegisterSatelliteResourceLanguages(builder, allCulturesExceptInvariant);
        }

        private IEnumerable<CultureInfo> RegisterSatelliteResourceLanguages(ContainerBuilder builder, IReadOnlyDictionary<string, CultureInfo> allCulturesExceptInvariant)
        {
            var supportedLanguages = new List<CultureInfo>();

            var resourcesAssembly = typeof(Properties.Resources).Assembly;
            // The set compares paths without regard to case, so the assembly folder and the
            // current directory are scanned once when they are the same place. Only their
            // immediate subfolders are listed.
            var subdirectories =
                new HashSet<string>( new [] { DirectoryFromAssemblyLocation(resourcesAssembly.Location), Environment.CurrentDirectory },
                                     StringComparer.OrdinalIgnoreCase)
                    .SelectMany(Directory.GetDirectories);

            // A folder counts as a candidate only if its last path segment matches a culture name
            // exactly, with case, such as "de" or "fr-FR".
            var potentialLanguages = subdirectories
                                        .Where(subdirectory => subdirectory != null)
                                        .Select(subdirectory => new {subdirectory, directoryName = Path.GetFileName(subdirectory)})
                                        .Where(t => allCulturesExceptInvariant.ContainsKey(t.directoryName))
                                        .Select(t => new { Culture = allCulturesExceptInvariant[t.directoryName], t.subdirectory });

            var assemblyName = resourcesAssembly.GetName().Name;

            foreach (var language in potentialLanguages)
            {
                // The candidate folder must hold a file named after the resources assembly
                // followed by ".resources.dll".
                if (File.Exists(Path.Combine(language.subdirectory, assemblyName) + ".resources.dll"))
                {
                    var culture = language.Culture;

                    try
                    {
                        // This call proves the satellite assembly can be loaded. If it throws
                        // FileNotFoundException, the catch below skips the culture, so no Language
                        // is registered for it.
                        resourcesAssembly.GetSatelliteAssembly(culture);

                        builder.RegisterInstance(new Language(culture.IetfLanguageTag, culture));

                        supportedLanguages.Add(culture);
                    }
                    catch(FileNotFoundException) { }
                }
            }

            return supportedLanguages;
        }

        /// <summary>
        /// Turns an assembly location, which may be in URI form, into a local directory path. A
        /// null or whitespace location is returned unchanged.
        /// </summary>
        private static string DirectoryFromAssemblyLocation(string location)
        {
            return string.IsNullOrWhiteSpace(location) ? location : Path.GetDirectoryName(new Uri(location).LocalPath);
        }
    }
}
