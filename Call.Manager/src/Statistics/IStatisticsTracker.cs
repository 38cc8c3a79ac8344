/*
 * Records call statistics. Transferred, handled and offering calls are reported with their
 * ISkypeCall, and queue updates are reported by CallRef with a SQLLite.CallHistory record.
 * RefreshStatistics takes no input.
 */
using Call.Manager.Call_Repository;
using Contracts;
using Contracts.Call_Manager.Interfaces;
using Contracts.Skype_Connector.Interfaces;

namespace Call.Manager.Statistics
{
    #region IStatisticsTracker

    internal interface IStatisticsTracker
	{
		void TransferredCall(ISkypeCall call, string transferDestination);
		void HandledCall(ISkypeCall call, Contracts.CallHistory.Data.CallDirection direction);
		void OfferingCall(ISkypeCall call);
        void UpdateQueue(CallRef callReference, SQLLite.CallHistory.Data.CallHistory callHistory);
        void RefreshStatistics();
	}
	#endregion
}
