/*
 * Presents a call being transferred as three text lines read once from its destination contact in
 * the constructor, alongside the behaviour inherited from CallBaseViewModel. Its shape matches the
 * parked-call view model, and CallsHandledViewModel keeps the two kinds in separate bags.
 */
using System;
using Autofac.Features.OwnedInstances;
using Contracts;
using Contracts.Call_Manager.Interfaces;
using Localisation.Globalisation;
using Utilities;

namespace ViewModels.MainWindow.CallsHandled
{
    public sealed class TransferredCallViewModel : CallBaseViewModel, ITransferredCallViewModel
    {
        /// <summary>
        /// Returns an Owned wrapper, which CallsHandledViewModel stores and later disposes to end
        /// the instance's lifetime scope. The parameters mirror the first four constructor
        /// arguments.
        /// </summary>
        public delegate Owned<ITransferredCallViewModel> TransferredCallViewModelFactory(IUICall call, IUIContact destinationContact, Action selectionAction, Action defaultAction);
        
        private readonly IUICall m_call;
        private readonly IUIContact m_destinationContact;
        private readonly IResourceLookup m_resourceLookup;
        
        private string m_line1;
        private string m_line2;
        private string m_line3;
        
        public TransferredCallViewModel(IUICall call, IUIContact destinationContact, Action selectionAction, Action defaultAction,
                                        IResourceLookup resourceLookup, IRunTimeAccessor runTimeAccessor, ISecondTicker secondTicker,
                                        IUITransitionTicker transitionTicker, ILogger logger)
            : base(call, selectionAction, defaultAction, runTimeAccessor, secondTicker, transitionTicker, logger, resourceLookup)
        {
            m_call = call;
            m_destinationContact = destinationContact;
            m_resourceLookup = resourceLookup;

            // The base class receives this fixed value before Update fills the display lines.
            SetTimeToReachMaxPriority(20000d);

            Update();
        }

        public IUICall Call => m_call;
        public string Line1 { get { return m_line1; } private set { SetAndRaiseIfChanged(ref m_line1, value); } }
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
            // The raw Line2 text serves both as the lookup key and as the second argument.
            Line2 = m_resourceLookup.Lookup(m_destinationContact.Line2, m_destinationContact.Line2);
            // Passed through unchanged, so a contact with no third line leaves Line3 null; the
            // parked variant substitutes an empty string instead.
            Line3 = m_destinationContact.Line3;
        }
    }
}
