/*
 * Presents a parked call as three text lines taken from its destination contact, on top of the
 * behaviour inherited from CallBaseViewModel. The lines are filled once in the constructor, and no
 * code here refreshes them later. Line2 is passed through the resource lookup, and a null Line3
 * becomes an empty string.
 */
using System;
using Autofac.Features.OwnedInstances;
using Contracts;
using Contracts.Call_Manager.Interfaces;
using Localisation.Globalisation;
using Utilities;

namespace ViewModels.MainWindow.CallsHandled
{
    public sealed class ParkedCallViewModel : CallBaseViewModel, IParkedCallViewModel
    {
        /// <summary>
        /// Returns an Owned wrapper so the caller controls disposal of the instance and its
        /// lifetime scope. The parameters mirror the first four constructor arguments.
        /// </summary>
        public delegate Owned<IParkedCallViewModel> ParkedCallViewModelFactory(IUICall call, IUIContact destinationContact, Action selectionAction, Action defaultAction);
        
        private readonly IUICall m_call;
        private readonly IUIContact m_destinationContact;
        private readonly IResourceLookup m_resourceLookup;

        private string m_line1;
        private string m_line2;
        private string m_line3;

        public ParkedCallViewModel(IUICall call, IUIContact destinationContact, Action selectionAction, Action defaultAction,
                                   IResourceLookup resourceLookup, IRunTimeAccessor runTimeAccessor, ISecondTicker secondTicker,
                                   IUITransitionTicker transitionTicker, ILogger logger)
            : base(call, selectionAction, defaultAction, runTimeAccessor, secondTicker, transitionTicker, logger, resourceLookup)
        {
            m_call = call;
            m_destinationContact = destinationContact;
            m_resourceLookup = resourceLookup;

            // Passes the same fixed value as the transferred-call view model to the base class,
            // before the lines are set.
            SetTimeToReachMaxPriority(20000d);
            Update();
        }

        public IUICall Call => m_call;
        public string Line1 { get { return m_line1; } private set { SetAndRaiseIfChanged(ref m_line1, value); } }
        /// <summary>
        /// Explicit cast of the call's CallReference to uint.
        /// </summary>
        public uint CallRef => (uint)m_call.CallReference;
        public string Line2 { get { return m_line2; } private set { SetAndRaiseIfChanged(ref m_line2, value); } }
        public string Line3 { get { return m_line3; } private set { SetAndRaiseIfChanged(ref m_line3, value); } }

        private void Update()
        {
            UpdateParties();
        }

        private void UpdateParties()
        {
            Line1 = m_destinationContact.Line1;
            // The raw Line2 text is passed both as the lookup key and as the second argument.
            Line2 = m_resourceLookup.Lookup(m_destinationContact.Line2, m_destinationContact.Line2);
            // A null Line3 becomes an empty string, so the bound text is never null.
            Line3 = m_destinationContact.Line3 ?? string.Empty;
        }
    }
}
