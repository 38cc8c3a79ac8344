/*
 * Runs a user-configured C# script to build a URL for each screen-pop request, then opens that URL
 * through the shell. The script path comes from the current user's "Screenpop" registry value. A
 * missing or blank setting ends the request without logging. A missing file, read failure, compile
 * errors, script exceptions or an empty URL are logged and also end it. The script is compiled in
 * memory on every request, so edits take effect at the next pop without a restart.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Contracts;
using Contracts.EventBroker;
using Microsoft.CSharp;
using Utilities;

namespace ViewModels.MainWindow
{
    internal class ScreenpopManager : IScreenpopManager
    {
        private readonly ILogger m_logger;
        private readonly IRegistryAccessor m_registryAccessor;

        public ScreenpopManager(IApplicationEventBroker applicationEventBroker,
                                ILogger logger,
                                IRegistryAccessor registryAccessor)
        {
            m_logger = logger;
            m_registryAccessor = registryAccessor;
            applicationEventBroker.RequestScreenPop.Subscribe(DoScreenpop);
        }

        /// <summary>
        /// The script must define a public class UrlBuilder with a parameterless constructor and a
        /// public BuildUrl method that takes no arguments. Public writable Name and Address
        /// properties are optional and are set only when present.
        /// </summary>
        private void DoScreenpop(ScreenPopArgs args)
        {
            string scriptFile;
            if (!m_registryAccessor.TryGetCurrentUserValue("Screenpop", out scriptFile))
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(scriptFile))
            {
                return;
            }

            if (!File.Exists(scriptFile))
            {
                m_logger.Warning("Screenpop script file '{0}' not found.", scriptFile);
                return;
            }

            string scriptContents;
            try
            {
                scriptContents = File.ReadAllText(scriptFile);
            }
            catch (Exception ex)
            {
                m_logger.Error("Failed to load Screenpop script file [{0}].", scriptFile);
                m_logger.Error("    Exception: {0}:", ex.Message);
                return;
            }

            string url;

            try
            {
                m_logger.Trace(string.Format("Screenpop for Name:<{0} Address:<{1}>", args.Name, args.Address));

                using (CSharpCodeProvider csCodeProvider = new CSharpCodeProvider())
                {
                    CompilerParameters compilerParameters = new CompilerParameters
                    {
                        GenerateInMemory = true
                    };

                    CompilerResults compilerResults =
                        csCodeProvider.CompileAssemblyFromSource(compilerParameters, new[] { scriptContents });

                    if (compilerResults.Errors.HasErrors)
                    {
                        m_logger.Warning("Errors interpreting Screenpop script file [{0}]:", scriptFile);
                        foreach (object compilerError in compilerResults.Errors)
                        {
                            m_logger.Warning("  {0}", compilerError);
                        }
                        return;
                    }

                    // GetType is given the bare name, so UrlBuilder must sit outside any
                    // namespace. If the type is not found, CreateInstance throws and the outer
                    // catch logs it.
                    Type urlBuilderType = compilerResults.CompiledAssembly.GetType("UrlBuilder");
                    object urlBuilder = Activator.CreateInstance(urlBuilderType);

                    string name = args.Name.Trim();
                    
                    // For example, a name of "+15551234" with an address of "tel:+15551234" is
                    // cleared, so the script receives an empty Name.
                    if (name.StartsWith("+") && args.Address.Contains(name))
                    {
                        // The name only repeats the caller's number, so it is not used.
                        name = "";
                    }

                    var prop = urlBuilderType.GetProperty("Name", BindingFlags.Instance | BindingFlags.Public);
                    if (null != prop && prop.CanWrite)
                    {
                        prop.SetValue(urlBuilder, name, null);
                    }

                    prop = urlBuilderType.GetProperty("Address", BindingFlags.Instance | BindingFlags.Public);
                    if (null != prop && prop.CanWrite)
                    {
                        prop.SetValue(urlBuilder, args.Address, null);
                    }

                    m_logger.Trace(string.Format("Build screenpop url for Name:<{0} Address:<{1}>", name, args.Address));

                    // ToString is called on whatever BuildUrl returns; a null result throws and is
                    // logged by the catch below.
                    url = urlBuilderType.GetMethod("BuildUrl")
                                .Invoke(urlBuilder, new object[] { })
                                .ToString();
                }
            }
            catch (Exception ex)
            {
                m_logger.Error("Exception when running screenpop script:");
                m_logger.Error(ex.Message);
                return;
            }

            if (string.IsNullOrWhiteSpace(url))
            {
                m_logger.Error("Screenpop script file did not produce an URL to show");
                return;
            }

            m_logger.Trace("Showing [{0}] in Browser Screenpop", url);

            try
            {
                // Process.Start hands the URL to the shell, which opens it with the handler
                // registered for its scheme.
                Process.Start(url, null);
            }
            catch (Exception ex)
            {
                m_logger.Error(ex, "Browser popup failed for [{0}]", url);
            }
        }
    }
}
