/*
 * Batch action that shows the toaster window. Execute passes ToasterWindow.Show to the injected
 * dispatcher's BeginInvoke instead of calling it directly, and the action reports its name and the
 * ShowToaster slot in batch order.
 */
using System.Windows;
using Contracts;
using Utilities;

namespace Views.WPF.Toaster
{
    public class StartToasterWindowAction : IBatchAction, INamedAction
    {
        private readonly ToasterWindow m_toaster;
        private readonly IDispatcher m_dispatcher;

        public StartToasterWindowAction(ToasterWindow toaster, IDispatcher dispatcher)
        {
            m_toaster = toaster;
            m_dispatcher = dispatcher;
        }

        public void Execute()
        {
            m_dispatcher.BeginInvoke(() => { m_toaster.Show(); });
        }

        public string ActionName => "StartToasterWindowAction";

        public BatchActionExecutionOrder BatchActionExecutionOrder => BatchActionExecutionOrder.ShowToaster;
    }
}
