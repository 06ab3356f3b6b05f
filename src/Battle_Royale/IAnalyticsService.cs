/*
 * Abstraction over an analytics backend: named events with zero, one or many parameters, plus
 * Flush.
 */
using System.Collections.Generic;

namespace Battle_Royale
{
    public interface IAnalyticsService
    {
        void Event(string eventName);
        void Event(string eventName, string eventParam);
        void Event(string eventName, Dictionary<string, object> parameters);
        void Flush();
    }
}
