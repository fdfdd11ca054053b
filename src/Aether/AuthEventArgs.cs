/*
 * Carries the parsed account to authentication and renewal event handlers.
 */
using System;

namespace Aether
{
    public class AuthEventArgs : EventArgs
    {
        public AetherAccount Account;

        public AuthEventArgs(AetherAccount acct)
        {
            Account = acct;
        }
    }
}
