/*
 * Forwards focus requests from the application event broker to plain .NET events that views can
 * handle. The constructor subscribes once to each broker stream, logs each request, then raises
 * the matching event. Search requests are moved onto the UI dispatcher first. Application focus
 * requests are raised on whichever thread the broker publishes them.
 */
using System;
using Contracts;
using Contracts.EventBroker;
using Reactive.Bindings.Extensions;
using Utilities;

namespace ViewModels.MainWindow
{
    public class FocusManager : IFocusManager
    {
        public event EventHandler RequestSearchFocus;
        public event EventHandler RequestApplicationFocus;

        public FocusManager(IApplicationEventBroker applicationEventBroker,
                            ILogger logger)
        {
            // ObserveOnUIDispatcher runs the callback below on the UI thread, so
            // RequestSearchFocus handlers run there too.
            applicationEventBroker.RequestSearchFocus
                                  .ObserveOnUIDispatcher()
                                  .Subscribe(x =>
                                             {
                                                 logger.Trace("Focus requested: RequestSearchFocus");
                                                 RequestSearchFocus.Raise();
                                             });

            applicationEventBroker.RequestApplicationFocus
                                  .Subscribe(x =>
                                             {
                                                 logger.Trace("Focus requested: RequestApplicationFocus");
                                                 RequestApplicationFocus.Raise();
                                             });
        }
    }
}
