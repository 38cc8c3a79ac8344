using System;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace Utilities.Windows.Exception
{
    /// <summary>
    /// What the exception dialog and the exception actions show of an unhandled exception: the
    /// application's name, the exception's message and its full details.
    /// </summary>
    public class ExceptionInfo
    {
        private readonly System.Exception m_exception;
        private readonly string m_additionalInformation;
        private string m_fullExceptionDetails;

        public ExceptionInfo(System.Exception exception, string additionalInformation)
        {
            m_exception = exception;
            m_additionalInformation = additionalInformation;
        }

        public string ApplicationName { get; private set; }

        public string Message => m_exception.Message;

        /// <summary>
        /// Built on first read, so the exception actions that read it before Initialise get the
        /// same text as the dialog.
        /// </summary>
        public string FullExceptionDetails => m_fullExceptionDetails ?? (m_fullExceptionDetails = BuildDetails());

        /// <summary>
        /// Takes the application's name from the entry assembly's title, else its name.
        /// </summary>
        public void Initialise()
        {
            var entryAssembly = Assembly.GetEntryAssembly();
            var title = entryAssembly?.GetCustomAttribute<AssemblyTitleAttribute>()?.Title;
            ApplicationName = string.IsNullOrWhiteSpace(title)
                                  ? entryAssembly?.GetName().Name ?? AppDomain.CurrentDomain.FriendlyName
                                  : title;
        }

        /// <summary>
        /// The clipboard needs a single-threaded apartment; from any other thread (the finalizer
        /// thread of an unobserved task) the copy runs on one of its own.
        /// </summary>
        public void CopyToClipboard()
        {
            if (Thread.CurrentThread.GetApartmentState() == ApartmentState.STA)
            {
                Clipboard.SetText(FullExceptionDetails);
                return;
            }

            var thread = new Thread(() => Clipboard.SetText(FullExceptionDetails));
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
        }

        private string BuildDetails()
        {
            var details = new StringBuilder();
            var entryAssembly = Assembly.GetEntryAssembly();
            if (entryAssembly != null)
            {
                details.AppendLine(entryAssembly.GetName().FullName);
            }
            details.AppendLine(DateTime.UtcNow.ToString("u"));
            if (!string.IsNullOrWhiteSpace(m_additionalInformation))
            {
                details.AppendLine(m_additionalInformation);
            }
            details.AppendLine();
            // ToString carries the type, message and stack of the exception and of every inner one.
            details.Append(m_exception);
            return details.ToString();
        }
    }
}
