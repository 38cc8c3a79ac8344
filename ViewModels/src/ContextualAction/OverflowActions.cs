/*
 * Holds the actions that do not fit in the main action area. Callers add them to ActionBag, and
 * Actions returns that same bag as a plain enumerable for binding.
 */
using System.Collections;
using Contracts;
using Utilities.Windows;
using Utilities.Windows.Controls;

namespace ViewModels.ContextualAction
{
	public class OverflowActions : ContextualItemBase, IOverflowActions
	{
        public readonly ObservableBag<IContextualAction> ActionBag = new ObservableBag<IContextualAction>();

		public OverflowActions()
			: base(ActionEmphasis.Neutral, ActionGroup.Primary, 0, null, null, true, true)
		{
		}

	    public IEnumerable Actions
		{
			get
			{
                return ActionBag;
			}
		}
	}
}
