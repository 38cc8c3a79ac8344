namespace SkypeClient.Connector.Queue
{
    /// <summary>
    /// Queue contact status
    /// </summary>
    internal enum QueueContactStatus
    {
        /// <summary>
        /// The Contact was created using the QueryURI
        /// </summary>
        Created = 0,

        /// <summary>
        /// The Contact is found to be exist in the AB and
        /// was succesfully subscribed
        /// </summary>
        Subscribed,

        /// <summary>
        /// The Queue was Resolved.
        /// </summary>
        Resolved
    }
}
