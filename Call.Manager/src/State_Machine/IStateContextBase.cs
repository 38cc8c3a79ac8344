namespace Call.Manager.State_Machine
{
	/// <summary>
	/// Marker for the data a state carries (its context); it has no members.
	/// </summary>
	internal interface IStateContextBase
	{
	}
}
