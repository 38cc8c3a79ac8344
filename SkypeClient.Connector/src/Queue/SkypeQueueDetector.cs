/*
 * Works out the name of the queue a conversation was routed through. FindQueue reads the
 * ReferredBy URI of the first participant. If that contact is already typed as a routing group,
 * FindQueue returns its display name at once. Otherwise, and only when the self participant's
 * CounterPartyInfo is an application with the same URI, it either returns the name of a known
 * QueueContact or starts a directory search and returns an empty string. OnQueueSearchCallback
 * later sends the name to the conversation with UpdateQueue and keeps a QueueContact, subscribed
 * through one shared ContactSubscription, for later calls from the same queue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Contracts;
using Contracts.Skype_Connector.Enums;
using Microsoft.Lync.Model;
using Microsoft.Lync.Model.Conversation;
using SkypeClient.Connector.Common;
using SkypeClient.Connector.Common.Interface;
using Contracts.Skype_Connector.Interfaces;

namespace SkypeClient.Connector.Queue
{
    class SkypeQueueDetector : ISkypeQueueDetector
    {
        /// <summary>
        /// Queue contacts seen so far, found by URI through QueueContact.Equals; every access locks
        /// this list.
        /// </summary>
        private readonly IList<QueueContact> m_queueContacts;

        private readonly ISkypeCommon m_skypeCommon;
        private readonly ITaskSequencer m_taskSequencer;
        private readonly ILogger m_logger;

        /// <summary>
        /// Created on the first search callback that needs it and then shared by every queue
        /// contact.
        /// </summary>
        private ContactSubscription m_subscription;
    
        public SkypeQueueDetector(ISkypeCommon skypeCommon, ITaskSequencer taskSequencer, ILogger logger)
        {
            m_skypeCommon = skypeCommon;
            m_taskSequencer = taskSequencer;
            m_logger = logger;
            m_subscription = null;

            m_queueContacts = new List<QueueContact>();
        }

        /// <summary>
        /// Returns an empty string whenever a participant, property or contact is missing, and also
        /// when a search is started; in that case the name arrives later through UpdateQueue.
        /// </summary>
        public string FindQueue(LyncClient skypeClient, ISkypeConversation conversation)
        {
            string queueName = string.Empty;

            // A null conversation passes this cast and is caught by the check below; any other
            // ISkypeConversation implementation makes the cast throw.
            var skypeConversation = (SkypeConversation) conversation;
            if (skypeClient == null || skypeConversation == null)
            {
                return queueName;
            }
             var contactManager = skypeClient.ContactManager;

            // The first participant in the list is taken to be the caller.
            Participant caller = skypeConversation.GetParticipants().FirstOrDefault();
            if ((caller == null) || (!caller.Properties.ContainsKey(ParticipantProperty.ReferredBy)))
            {
                return queueName;
            }

            var referredBy=(string)caller.Properties[ParticipantProperty.ReferredBy];
            if (string.IsNullOrWhiteSpace(referredBy))
            {
                return queueName;
            }

            Contact contact = contactManager.GetContactByUri(referredBy);
            if (contact == null)
            {
                return queueName;
            }

            if ((ContactType)contact.GetContactInformation(ContactInformationType.ContactType) == ContactType.RoutingGroup)
            {
                queueName = contact.GetContactInformation(ContactInformationType.DisplayName) as string;

                m_logger.Trace(string.Format("[{0}]A call, identified by the referredBy contact, is delivered from a RG or HG => name:<{1}> uri:<{2}>", conversation.CallReference, queueName, referredBy));

                return queueName;
            }


            var properties = skypeConversation.SelfParticipant.Properties;
            if (!(properties.ContainsKey(ParticipantProperty.CounterPartyInfo)))
            {
                return queueName;
            }

            var counterpartyInfo = properties[ParticipantProperty.CounterPartyInfo] as RepresentationInfo;

            // The URI comparison ignores case, so a ReferredBy of "sip:sales@x" matches an
            // application counterparty of "SIP:Sales@x".
            if (counterpartyInfo != null && counterpartyInfo.Type == RepresentationType.Application && referredBy.Equals(counterpartyInfo.Uri, StringComparison.OrdinalIgnoreCase))
            {
                lock (m_queueContacts)
                {
                    var queueContact = m_queueContacts.FirstOrDefault(c => c.Equals(referredBy));
                    if (queueContact != null)
                    {
                        // A conversation from a queue that is still unresolved is queued on the
                        // contact so it gets the final name. The name returned now may be
                        // provisional or empty.
                        if (queueContact.Status != QueueContactStatus.Resolved)
                            queueContact.AddConversation(skypeConversation);

                        return queueContact.Name;
                    }
                }

                // Search for the queue name
                SearchQueueAsync(new QSearchPassOnData(skypeClient, skypeConversation, referredBy, caller));
            }

            return queueName;
        }

        /// <summary>
        /// Starts one BeginSearch per provider, each with at most 10 results and the same state
        /// object, so the callback can run several times for one conversation. A provider whose
        /// BeginSearch throws is logged and skipped.
        /// </summary>
        private void SearchQueueAsync(QSearchPassOnData qSearchPassOnData)
        {
            m_logger.Trace(string.Format("[{0}]SearchQueueAsync - Queue:<{1}>", qSearchPassOnData.Conversation.CallReference, qSearchPassOnData.Queue));

            foreach (var searchProvider in m_skypeCommon.LoadSearchProviders(qSearchPassOnData.SkypeClient))
            {
                    try
                    {
                        qSearchPassOnData.SkypeClient.ContactManager.BeginSearch(qSearchPassOnData.Queue, searchProvider,
                        m_skypeCommon.LoadSearchFields(), SearchOptions.Default, 10, OnQueueSearchCallback,
                        qSearchPassOnData);
                    }
                    catch (Exception ex)
                    {
                        m_logger.Error(string.Format("SearchQueueAsync for <{0}> got exception => {1}", qSearchPassOnData.Queue, ex));
                    }  
            }
        }

        /// <summary>
        /// EndSearch runs before the passed-in objects are checked. Any exception in the callback
        /// is caught and logged at the end.
        /// </summary>
        private void OnQueueSearchCallback(IAsyncResult ar)
        {
            try
            {
                var qSearchPassOnData = (QSearchPassOnData)ar.AsyncState;
                if (qSearchPassOnData == null)
                {
                    return;
                }

                SearchResults results = qSearchPassOnData.SkypeClient.ContactManager.EndSearch(ar);

                var conversation = qSearchPassOnData.Conversation;
                var queue = qSearchPassOnData.Queue;
                var caller = qSearchPassOnData.Caller;

                if ((conversation == null) || (string.IsNullOrWhiteSpace(queue)) || (caller == null))
                {
                    m_logger.Error("OnQueueSearchCallback - some objects supposed to be passed in have missed, so can't process this callback!");
                    return;
                }

                m_logger.Trace(string.Format("[{0}]OnQueueSearchCallback for <{1}> - Search Results with <{2}> contact(s)", conversation.CallReference, queue, results.Contacts.Count));

                // Only a contact whose URI equals the queue URI, ignoring case, is used; if none
                // matches, nothing is sent to the conversation.
                Contact contact = results.Contacts.FirstOrDefault(c => c.Uri.Equals(queue, StringComparison.OrdinalIgnoreCase));
                if (contact == null)
                    return;

                var queueName = (string)contact.GetContactInformation(ContactInformationType.DisplayName);

                var type = (ContactType)contact.GetContactInformation(ContactInformationType.ContactType);
                var availability = (SkypeContactAvailability)contact.GetContactInformation(ContactInformationType.Availability);
                var activity = (string)contact.GetContactInformation(ContactInformationType.Activity);

                m_logger.Trace(string.Format("[{0}]OnQueueSearchCallback - Name:<{1}> Type:<{2}> Uri:<{3}> [Availability:<{4}> Activity:<{5}>]", conversation.CallReference, queueName, type, contact.Uri, availability, activity));

                var properties = caller.Properties;

                // The lookup, the creation and the adding all sit under one lock, so a second
                // callback for the same queue finds the contact the first one added.
                lock (m_queueContacts)
                {
                    var queueContact = m_queueContacts.FirstOrDefault(c => c.Equals(queue));
                    if (queueContact != null)
                    {
                        if (queueContact.Status != QueueContactStatus.Resolved)
                            queueContact.AddConversation(conversation);

                        // Copied to a local so the queued delegate uses the name as it is at this
                        // moment.
                        var resolvedQueueName = queueContact.Name;

                        m_logger.Trace(string.Format("[{0}]OnQueueSearchCallback for <{1}>, which has already been resolved with name:<{2}>", conversation.CallReference, queue, resolvedQueueName));

                        m_taskSequencer.Execute(delegate { conversation.UpdateQueue(resolvedQueueName, queue); });
                        return;
                    }
                        
                    // Bypass the weird null display name returned from location service
                    if (string.IsNullOrWhiteSpace(queueName))
                        return;

                    // A contact the directory already types as a routing group starts Resolved
                    // here and is never subscribed.
                    var newQueueContact = new QueueContact(contact, m_taskSequencer, m_logger);
                    if (!m_queueContacts.Contains(newQueueContact))
                        m_queueContacts.Add(newQueueContact);

                    if (newQueueContact.Status != QueueContactStatus.Resolved)
                    {
                        // For a queue such as "sip:sales@x", IndexOf(':') is 3 and Substring(4) is
                        // "sales@x". A display name equal to that is only the address, so the
                        // caller's localized calling group name is used instead.
                        if (queue.IndexOf(':') == 3 && queueName.Equals(queue.Substring(4), StringComparison.OrdinalIgnoreCase))
                        {
                            queueName = properties[ParticipantProperty.LocalizedCallingGroupName] as string;
                            m_logger.Trace(string.Format("[{0}]OnQueueSearchCallback - This should be a call from HG or RG => resolved name:<{1}> uri:<{2}>", conversation.CallReference, queueName, queue));
                        }
                        else 
                            m_logger.Trace(string.Format("[{0}]OnQueueSearchCallback - This should be a call from HG or RG => name:<{1}> uri:<{2}>", conversation.CallReference, queueName, queue));


                        if (m_subscription == null)
                        {
                            m_subscription = qSearchPassOnData.SkypeClient.ContactManager.CreateSubscription();
                        }

                        // Subscribe stores the chosen name and queues this conversation for the
                        // resolved name.
                        newQueueContact.Subscribe(m_subscription, queueName, conversation);
                    }
                }

                // Sends the name found now, which may be a provisional one. A later resolution
                // sends the final name again through QueueContact.
                m_taskSequencer.Execute(delegate { conversation.UpdateQueue(queueName, queue); });
            }
            catch (Exception ex)
            {
                m_logger.Error(string.Format("OnQueueSearchCallback got exception => {0}", ex));
            }
        }
    }
}
