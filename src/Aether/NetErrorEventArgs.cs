/*
 * Holds read-only error details for failed authentication and identity linking, filled from the
 * four dispatched arguments. RefId and Msg are null when the native side sent "nil".
 */
using System;

namespace Aether
{
    public class NetErrorEventArgs : EventArgs
    {
        private int mStatus;
        /// <summary>
        /// A 64-bit value, parsed with Int64.Parse from the second argument.
        /// </summary>
        private long mErrCode;
        private string mRefId;
        private string mMsg;

        public NetErrorEventArgs(int status, long errCode, string refId, string msg)
        {
            mStatus = status;
            mErrCode = errCode;
            mRefId = refId;
            mMsg = msg;
        }

        public int Status
        {
            get { return mStatus; }
        }

        public long ErrorCode
        {
            get { return mErrCode; }
        }

        public string RefId
        {
            get { return mRefId; }
        }

        public string Msg
        {
            get { return mMsg; }
        }
    }
}
