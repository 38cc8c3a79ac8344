/*
 * Kinds of extra information that can be attached to a call, with None meaning no information.
 */
using System;

namespace Call.Manager.Call_Repository.Enum
{
    internal enum CallInformationType
    {
        None,

        CallCount,

        Recalled,

        Handled,

        ParkedFor,
        
        Delegated
    }
}
