using System.Diagnostics;
using Contracts.Help;

namespace Views.WPF.Controls.Help
{
    /// <summary>
    /// Opens the help page for an id in the user's default browser. HelpManager (F1) and the Help
    /// menu tile both come here.
    /// </summary>
    public class HelpViewer : IHelpViewer
    {
        private readonly IHelpUrlCreator m_helpUrlCreator;

        public HelpViewer(IHelpUrlCreator helpUrlCreator)
        {
            m_helpUrlCreator = helpUrlCreator;
        }

        public void ShowHelp(int id = 0)
        {
            // No url means no help files are installed for any culture, so nothing is opened.
            var url = m_helpUrlCreator.HelpUrl(id);
            if (url == null)
            {
                return;
            }

            // The absolute form keeps the topic anchor (#cshid=id) that a plain file path would lose.
            Process.Start(url.AbsoluteUri);
        }
    }
}
