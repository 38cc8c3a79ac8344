/*
 * Builds the file URI of the local help page for the current UI culture. It falls back from the
 * specific culture to its parent, then to English, and returns null if none of these files exists.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using Contracts.Help;

namespace ViewModels.Help
{
    public class HelpUrlCreator : IHelpUrlCreator
    {
        private readonly string m_helpDirectory;
        private readonly string m_helpFile = "Standard\\Standard.htm";

        public HelpUrlCreator()
        {
            // Help pages live in a Help folder beside the entry executable; a null directory name
            // falls back to an empty base.
            m_helpDirectory = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) ?? string.Empty, "Help\\");
        }

        public Uri HelpUrl(int id)
        {
            CultureInfo uiCulture = Thread.CurrentThread.CurrentUICulture;

            string helpPath = Path.Combine(m_helpDirectory, uiCulture.Name, m_helpFile);

            if (!File.Exists(helpPath))
            {
                // Example: for culture de-CH with no de-CH page, the de folder is tried next.
                helpPath = Path.Combine(m_helpDirectory, uiCulture.Parent.Name, m_helpFile);
            }

            if (!File.Exists(helpPath))
            {
                helpPath = Path.Combine(m_helpDirectory, "en", m_helpFile);
            }

            if (!File.Exists(helpPath))
            {
                return null;
            }

            if (id > 0)
            {
                helpPath = string.Format("file://{0}#cshid={1}", helpPath, id.ToString(CultureInfo.InvariantCulture));
            }

            return new Uri(helpPath);
        }
    }
}
