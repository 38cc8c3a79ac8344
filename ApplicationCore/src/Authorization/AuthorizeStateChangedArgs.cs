/*
 * Event payload carrying only whether the application is authorized, fixed at construction.
 */
using System;

namespace ApplicationCore.Authorization
{
   public class AuthorizeStateChangedArgs : EventArgs
   {
      public bool IsAuthorized { get; }

      public AuthorizeStateChangedArgs(bool isAuthorized)
      {
         IsAuthorized = isAuthorized;
      }
   }
}
