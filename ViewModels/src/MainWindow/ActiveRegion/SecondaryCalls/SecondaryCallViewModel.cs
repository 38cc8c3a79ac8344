/*
 * Extends the shared call view model with a SecondaryCallType that is fixed at construction. Every
 * other constructor argument goes unchanged to CallBaseViewModel, which supplies the remaining
 * behaviour.
 */
using System;
using Autofac.Features.OwnedInstances;
using Contracts;
using Contracts.Call_Manager.Interfaces;
using Contracts.EventBroker.Enum;
using Localisation.Globalisation;
using Utilities;

namespace ViewModels.MainWindow.ActiveRegion.SecondaryCalls
{
    public class SecondaryCallViewModel : CallBaseViewModel, ISecondaryCallViewModel
    {
        public SecondaryCallType SecondaryCallType { get; }

        /// <summary>
        /// The parameters mirror the first four constructor arguments, so a container-built
        /// delegate can supply the remaining services. Unlike the handled-call factories, it
        /// returns the view model itself rather than an Owned wrapper.
        /// </summary>
        public delegate ISecondaryCallViewModel SecondaryCallViewModelFactory(IUICall call, Action selectionAction, Action defaultAction, SecondaryCallType secondaryCallType);

        public SecondaryCallViewModel(IUICall call, Action selectionAction, Action defaultAction, SecondaryCallType secondaryCallType, IRunTimeAccessor runTimeAccessor, ISecondTicker secondTicker, IUITransitionTicker transitionTicker, ILogger logger, IResourceLookup resourceLookup)
            : base(call, selectionAction, defaultAction, runTimeAccessor, secondTicker, transitionTicker, logger, resourceLookup)
        {
            SecondaryCallType = secondaryCallType;
        }
    }
}
