namespace SkypeClient.Connector.Park
{
    /// <summary>
    /// Holds the currect Status of the Parked process
    /// This Status is mainly used to handle multiple scenarios
    /// </summary>
    internal enum ParkStatus
    {
        /// <summary>
        /// Null value stating nothing to be taking in to considertaion
        /// </summary>
        None,
        /// <summary>
        /// The process is in Parking
        /// </summary>
        Parking,
        /// <summary>
        /// The call is being parked for somebody 
        /// </summary>
        ParkingFor,
        /// <summary>
        /// The conversation is successfully Parked
        /// </summary>
        Parked,
        /// <summary>
        /// The People who are in the orbit is on the Orbit
        /// </summary>
        ImOnParkOrbit,
        /// <summary>
        /// The People are not in the orbit
        /// </summary>
        ImOffParkOrbit,
        /// <summary>
        /// If the caller in ParkSinglton and Park For, hung up, 
        /// this status is used to nofify the Person in the orbit of the same. 
        /// </summary>
        CallerHungUp,
        /// <summary>
        /// If the person in the orbit picks the call.
        /// </summary>
        PickedUp,
        /// <summary>
        /// This is used to tell the person in the orbit the incoming call is Parked for him. 
        /// </summary>
        PickedUpByParkFor
    }
}
