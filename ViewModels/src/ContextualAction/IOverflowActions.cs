namespace ViewModels.ContextualAction
{
    using System.Collections;

    using Utilities.Windows.Controls;

    /// <summary>
    /// Interface required by the consumers of a contextual model that contains an <see cref="IOverflowActions"/>.
    /// </summary>
    public interface IOverflowActions : IContextualItem
    {
        /// <summary>
        /// Gets the set of logical actions that are in the overflow.
        /// </summary>
        IEnumerable Actions { get; }
    }
}
