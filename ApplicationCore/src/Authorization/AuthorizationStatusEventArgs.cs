/*
 * Event payload that carries one authorization status to subscribers. The status is fixed at
 * construction, and nothing here rejects null.
 */
using System;

namespace ApplicationCore.Authorization
{
   public class AuthorizationStatusEventArgs : EventArgs
   {
      public IAuthorizationStatus AuthorizationStatus { get; }

      public AuthorizationStatusEventArgs(IAuthorizationStatus authorizationStatus)
      {
         AuthorizationStatus = authorizationStatus;
      }
   }
}
