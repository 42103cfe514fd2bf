using System.Collections.Generic;

namespace DalriRa.Services.Firebase
{
    /// <summary>
    /// Analytics events; the platform project implements it.
    /// </summary>
    public interface IFirebaseAnalytics
    {
        void SendEvent(string eventId, IDictionary<string, string> parameters);
    }
}
