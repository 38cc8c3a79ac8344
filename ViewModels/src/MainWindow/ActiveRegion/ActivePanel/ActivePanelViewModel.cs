/*
 * Drives the main window's active panel from event-broker streams. The primary-call, related-call,
 * content, alert-level and health-alert state all follow those events. When the application menu
 * changes, each listed action is resolved and wrapped in a proxy, merged with the injected
 * main-menu actions and sorted by Order into Actions. When the active-region menu changes, a fresh
 * proxy factory builds the context actions, which are ordered and cleared of repeated shortcut
 * keys. Up to four of them go into ActionItems and the rest into a single overflow entry. Requests
 * to change presence are passed to the interaction request service on the UI dispatcher.
 */
using Autofac.Features.OwnedInstances;
using Contracts;
using Contracts.EventBroker;
using Contracts.EventBroker.Enum;
using Contracts.Menus;
using Contracts.ViewModel;
using Contracts.ViewModel.ActiveRegion;
using Localisation;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Windows.Input;
using System.Windows.Threading;
using Utilities;
using Utilities.Windows;
using Utilities.Windows.Controls;
using ViewModels.ContextualAction;
using ViewModels.MainWindow.Actions;
using CallControlActionProxyFactory = ViewModels.MainWindow.Actions.CallControlActionProxy.CallControlActionProxyFactory;

namespace ViewModels.MainWindow.ActiveRegion.ActivePanel
{
    public class ActivePanelViewModel : Utilities.Observable, IActivePanelViewModel
    {
        /// <summary>
        /// Context actions after the first four are moved into the overflow entry. With six
        /// actions, ActionItems holds four proxies plus the overflow entry, and the overflow entry
        /// holds the remaining two.
        /// </summary>
        private const int MaxPrimaryActions = 4;
        /// <summary>
        /// Backs Actions: the injected main-menu actions plus the proxies for the current
        /// application menu, kept sorted by Order.
        /// </summary>
        private readonly ObservableBag<IContextualAction> m_menuActions = new ObservableBag<IContextualAction>();
        /// <summary>
        /// Backs ActionItems: the first context proxies, followed by m_overflowActions only when
        /// some are left over.
        /// </summary>
        private readonly ObservableBag<IContextualItem> m_actionItems = new ObservableBag<IContextualItem>();
        /// <summary>
        /// One overflow instance is reused across rebuilds; only its ActionBag contents are
        /// replaced.
        /// </summary>
        private readonly OverflowActions m_overflowActions = new OverflowActions();

        private readonly IActionProvider m_actionProvider;
        /// <summary>
        /// Invoked once per context menu change to produce a new factory, which then replaces
        /// m_callControlActionFactory.
        /// </summary>
        private readonly Func<CallControlActionProxyFactory> m_callControlActionFactoryFactory;
        /// <summary>
        /// Used for application-menu proxies and, unlike the context factory, never replaced.
        /// </summary>
        private readonly CallControlActionProxyFactory m_applicationActionFactory;
        private readonly ILogger m_logger;
        private readonly IInteractionRequestServiceInternal m_interactionRequestServiceInternal;
        /// <summary>
        /// Null until the first ActiveRegionMenuChanged event arrives.
        /// </summary>
        private CallControlActionProxyFactory m_callControlActionFactory;

        public ActivePanelViewModel(
            IOperatorStatusViewModel operatorStatusViewModel,
            IEnumerable<IMainMenuAction> actions,
            IApplicationEventBroker applicationEvents,
            IActiveRegionEventBroker activeRegionEvents,
            IPrimaryCallViewModel primaryCallViewModel,
            IRelatedCallViewModel relatedCallViewModel,
            IDetailedContactViewModel detailedContactViewModel,
            IHealthStateViewModel healthStateViewModel,
            IHealthStateEventBroker healthStateEventBroker,
            IActionProvider actionProvider,
            Func<CallControlActionProxyFactory> callControlActionFactoryFactory,
            CallControlActionProxyFactory applicationActionFactory,
            IInteractionRequestServiceInternal interactionRequestServiceInternal,
            ILogger logger
            )
        {
            // Only this argument is guarded, so a null here throws before any subscription is
            // made.
            if (interactionRequestServiceInternal == null)
            {
                throw new ArgumentNullException(nameof(interactionRequestServiceInternal));
            }

            m_actionProvider = actionProvider;
            m_callControlActionFactoryFactory = callControlActionFactoryFactory;
            m_applicationActionFactory = applicationActionFactory;
            m_logger = logger;
            // Only the injected actions that implement IContextualAction are kept. Because they
            // are not proxies, they survive every application-menu rebuild.
            m_menuActions.AddRange(actions.OfType<IContextualAction>());

            OperatorStatusViewModel = operatorStatusViewModel;
            PrimaryCallViewModel = primaryCallViewModel;
            RelatedCallViewModel = relatedCallViewModel;
            DetailedContactViewModel = detailedContactViewModel;
            HealthStateViewModel = healthStateViewModel;
            m_interactionRequestServiceInternal = interactionRequestServiceInternal;
            // Starts false and becomes true for any application state other than Worst.
            IsOnHealthAlert = healthStateEventBroker.ApplicationStateChanged.ObserveOnUIDispatcher()
                .Do(x => { logger.Excess($"**** Application state = {x.ApplicationState}"); })
                .Select(x => x.ApplicationState != ApplicationState.Worst)
                .ToReactiveProperty(false);
            
            // The primary and related flags follow the latest changed or cleared event on the UI
            // dispatcher. Disposing the handles kept in these properties stops those updates.
            PrimaryCallChanged = activeRegionEvents.PrimaryCallChanged.ObserveOnUIDispatcher()
                 .Subscribe(x => { HasPrimaryCall = true; });

            PrimaryCallCleared = activeRegionEvents.PrimaryCallCleared.ObserveOnUIDispatcher()
                .Subscribe(x => { HasPrimaryCall = false; });

            RelatedCallChanged = activeRegionEvents.RelatedCallChanged.ObserveOnUIDispatcher()
                .Subscribe(x => { HasRelatedCall = true; });

            RelatedCallCleared = activeRegionEvents.RelatedCallCleared.ObserveOnUIDispatcher()
                .Subscribe(x => { HasRelatedCall = false; });

            // Repeats are dropped, then a value is published only after 300 ms without another
            // change. For example, content A, then B and A again within 300 ms, leaves the
            // property at A.
            ActiveCall = activeRegionEvents.ActiveRegionActiveCallChanged
                .Do(x=> {logger.Excess($"**** ActiveContent state = {x.ActiveContent}");})
                .Select(x => x.ActiveContent)
                .DistinctUntilChanged()
                .Throttle(TimeSpan.FromMilliseconds(300))
                .ToReactiveProperty(ActiveContent.Nothing);

            // RelatedContent and AlertLevel read the same event as ActiveCall but are not
            // throttled, so they can change up to 300 ms before ActiveCall does.
            RelatedContent = activeRegionEvents.ActiveRegionActiveCallChanged
                .Select(x => x.RelatedContent)
                .ToReactiveProperty(Contracts.EventBroker.Enum.RelatedContent.NoRelatedContent);

            AlertLevel = activeRegionEvents.ActiveRegionActiveCallChanged
                .Do(x => { logger.Excess($"**** AlertLevel = {x.AlertLevel}"); })
                .Select(x => x.AlertLevel)
                .ToReactiveProperty(Contracts.EventBroker.Enum.AlertLevel.Normal);

            // The menu handlers are not moved to the UI dispatcher; they run on the publishing
            // thread, and the rebuilds take the bags' Sync locks.
            activeRegionEvents.ActiveRegionMenuChanged
                .Select(x => x.Menu)
                .DistinctUntilChanged()
                .Subscribe(UpdateContextMenu);

            applicationEvents.ApplicationMenuChanged
                .Select(x => x.ApplicationMenu)
                .DistinctUntilChanged()
                .Subscribe(UpdateApplicationMenu);

            // Consecutive equal requests are dropped, and the rest reach the interaction service
            // on the UI dispatcher.
            applicationEvents.RequestChangePresenceInteraction
                .DistinctUntilChanged()
                .ObserveOnUIDispatcher()
                .Subscribe(x => { RequestChangePresenceInteraction(x.PresenceItems, x.ChangePresenceNoteAction); });
        }

        private void RequestChangePresenceInteraction(
            IEnumerable<PresenceItem> presenceItems,
            Action<string> changePresenceNoteAction)
        {
            m_interactionRequestServiceInternal.RequestChangeAvailability(presenceItems, changePresenceNoteAction);
        }
        
        public ReactiveProperty<RelatedContent> RelatedContent { get; set; }
        public IDisposable RelatedCallCleared { get; set; }
        public IDisposable RelatedCallChanged { get; set; }
        public IRelatedCallViewModel RelatedCallViewModel { get; set; }
        public IDetailedContactViewModel DetailedContactViewModel { get; set; }

        public IEnumerable Actions => m_menuActions;

        public IEnumerable ActionItems => m_actionItems;

        private bool m_hasContextCommands;
        
        public bool HasContextCommands
        {
            get { return m_hasContextCommands; }
            private set { SetAndRaiseIfChanged(ref m_hasContextCommands, value); }
        }

        public ReactiveProperty<ActiveContent> ActiveCall { get; set; }

        public ReactiveProperty<AlertLevel> AlertLevel { get; set; }

        public IHealthStateViewModel HealthStateViewModel { get; set; }

        private bool m_hasPrimaryCall;

        public bool HasPrimaryCall
        {
            get { return m_hasPrimaryCall; }
            private set { SetAndRaiseIfChanged(ref m_hasPrimaryCall, value); }
        }

        private bool m_hasRelatedCall;

        public bool HasRelatedCall
        {
            get { return m_hasRelatedCall; }
            set { SetAndRaiseIfChanged(ref m_hasRelatedCall, value); }
        }

        public ReactiveProperty<bool> IsOnHealthAlert { get; set; }

        public IOperatorStatusViewModel OperatorStatusViewModel { get; set; }

        public IDisposable PrimaryCallChanged { get; set; }

        public IDisposable PrimaryCallCleared { get; set; }

        public IPrimaryCallViewModel PrimaryCallViewModel { get; set; }

        /// <summary>
        /// Each action id is resolved through the action provider, and ids it cannot find are
        /// skipped.
        /// </summary>
        private void UpdateApplicationMenu(IMenu menu)
        {
            var actions = new List<ICallControlActionProxy>();
            foreach (var action in menu.Actions)
            {
                var applicationAction = m_actionProvider.FindAction(action);
                if (applicationAction == null)
                {
                    continue;
                }

                // A proxy is marked as the default only when the menu names a default and it
                // equals this action's ActionId; with no default named, none is marked.
                var proxy =
                    m_applicationActionFactory.Invoke(
                        applicationAction,
                        menu.DefaultAction != null && applicationAction.ActionId == menu.DefaultAction);
                actions.Add(proxy.Value);
            }

            var totalActions = new List<IContextualAction>();

            // The main-menu actions are copied under the bag's lock; the clear and re-add that
            // follow run outside it. The previous application menu's proxies are not kept.
            lock (m_menuActions.Sync)
            {
                // Filtering out proxies removes the previous application menu's entries and keeps
                // the injected main-menu actions.
                totalActions.AddRange(m_menuActions.Where(a => !(a is ICallControlActionProxy)));
            }
            // The new actions are appended to the main-menu actions, then everything is
            // re-sorted by Order.
            totalActions.AddRange(actions);

            m_menuActions.Clear();
            // OrderBy is stable, so on equal Order the main-menu action stays ahead of the new
            // proxy. For example, main-menu Orders 1 and 5 and an application action of Order 3
            // give 1, 3, 5.
            m_menuActions.AddRange(totalActions.OrderBy(a => a.Order));
        }

        private void UpdateContextMenu(IMenu menu)
        {
            // The previous factory is released before a new one is built, so each context menu's
            // proxies come from their own factory.
            if (m_callControlActionFactory != null)
            {
                m_callControlActionFactory.DisposeIfDisposable();
            }
            m_callControlActionFactory = m_callControlActionFactoryFactory.Invoke();

            var actions = new List<ICallControlActionProxy>();
            foreach (var action in menu.Actions)
            {
                var applicationAction = m_actionProvider.FindAction(action);
                if (applicationAction == null)
                {
                    continue;
                }

                var proxy =
                    m_callControlActionFactory.Invoke(
                        applicationAction,
                        menu.DefaultAction != null &&
                        applicationAction.ActionId == menu.DefaultAction);
                actions.Add(proxy.Value);
            }

            var orderedActions = actions.OrderBy(a => a.Order);

            // RemoveDuplicateShortcutKeys is lazy: shortcut keys are cleared only while ToList on
            // the next line enumerates it, once per rebuild and before the split into primary and
            // overflow actions.
            var actionsNoRepeatedKeys = RemoveDuplicateShortcutKeys(orderedActions);

            var distinctActions = actionsNoRepeatedKeys.ToList();

            List<IContextualAction> overflowActions;

            lock (m_actionItems.Sync)
            {
                m_actionItems.Clear(false);
                m_actionItems.AddRange(distinctActions.Take(MaxPrimaryActions));
                overflowActions = distinctActions.Skip(MaxPrimaryActions).OfType<IContextualAction>().ToList();

                // When nothing is left over, the overflow entry is kept out of ActionItems, and
                // its bag is emptied below.
                if (overflowActions.Any())
                {
                    m_actionItems.Add(m_overflowActions);
                }
                else
                {
                    m_actionItems.Remove(m_overflowActions, false);
                }
            }

            lock (m_overflowActions.ActionBag.Sync)
            {
                m_overflowActions.ActionBag.Clear(false);

                if (overflowActions.Any())
                {
                    m_overflowActions.ActionBag.AddRange(overflowActions);
                }
            }

            // Counts overflow actions too; false only when no action in the menu could be
            // resolved.
            HasContextCommands = distinctActions.Any();
        }

        //we need to carefully run through in the order listed
        //if the shortcut key has already been seen we
        //should remove it from the action. 
        
        //e.g. we should be left with only one option with the defined key gesture

        //make sure this is ordered prior to invoking this e.g. application actions and primary actions are in a
        //simple list and ordered.
        private IEnumerable<ICallControlActionProxy> RemoveDuplicateShortcutKeys(IOrderedEnumerable<ICallControlActionProxy> orderedActions)
        {
            var shortCutKeys = new HashSet<KeyGesture>();
            foreach (var item in orderedActions)
            {
                var kg = item.ShortCutKey;
                // The first action in Order keeps a gesture. For example, with Ctrl+H on actions
                // of Order 1 and 4, the Order 4 action's ShortCutKey is set to null.
                if (kg != null && shortCutKeys.Any(k => k != null && k.Key == kg.Key && k.Modifiers == kg.Modifiers))
                {
                    item.ShortCutKey = null;
                }
                else
                {
                    // Gestures are compared by key and modifiers (each proxy has its own instance);
                    // a null gesture is added too but matches nothing.
                    shortCutKeys.Add(item.ShortCutKey);
                }
                // Every action is yielded; only its gesture may be removed.
                yield return item;
            }
        }
    }
}
