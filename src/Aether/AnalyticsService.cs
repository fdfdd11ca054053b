using System.Collections.Generic;

namespace Aether
{
    /// <summary>
    /// Analytics events ("analytics"); the native session starts when the service is created.
    /// </summary>
    public interface AnalyticsService
    {
        void SetLogEventFilter(int bits);
        void LogEvent(string eventName);
        void LogEvent(string eventName, Dictionary<string, object> eventParams);
        void SetCustomerID(string cid);
    }
}
