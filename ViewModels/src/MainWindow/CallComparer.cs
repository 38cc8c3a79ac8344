/*
 * Orders call view models by the time they entered their current state, earliest first, with nulls
 * placed last. The static Default offers the same ordering through the non-generic IComparer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Contracts;
using Contracts.Call_Manager.Interfaces;

namespace ViewModels.MainWindow
{
    public sealed class CallComparer : IComparer<ICallBaseViewModel>, IComparer
	{
        public int Compare(ICallBaseViewModel x, ICallBaseViewModel y)
		{
			if (Object.ReferenceEquals(x, y))
			{
				return 0;
			}
			// A null x returns 1, so Compare(null, call) places the null after the call, and two
			// nulls are equal through the reference check above.
			if (x == null)
			{
				return 1;
			}
			if(y == null)
			{
				return -1;
			}

			return CompareItemContent(x, y);
		}
		
		public static readonly IComparer Default = new CallComparer();

		public int CompareItemContent(ICallBaseViewModel x, ICallBaseViewModel y)
		{
		    return DateTime.Compare(x.StateStartTime, y.StateStartTime);
		}

		int IComparer.Compare(object x, object y) { return Compare((ICallBaseViewModel)x, (ICallBaseViewModel)y); }
	}
}
