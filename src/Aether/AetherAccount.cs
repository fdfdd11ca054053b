/*
 * Holds one account as the auth service returns it: its UID plus the identities linked to it. The
 * account parser adds those identities one at a time.
 */
using System.Collections.Generic;

namespace Aether
{
    public class AetherAccount
    {
        private string mUID;
        private List<AetherIdentity> mIdentities = new List<AetherIdentity>();

        public AetherAccount()
        {

        }

        public string UID
        {
            get { return mUID; }
            set { mUID = value; }
        }

        public void addIdentity(AetherIdentity ident) {
            mIdentities.Add(ident);
        }

        public List<AetherIdentity> Identities
        {
            get { return mIdentities; }
        }
    }
}
