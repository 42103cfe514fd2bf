/*
 * A payload-free Prism event whose subscribers are called with no arguments through the event
 * aggregator.
 */
using Prism.Events;

namespace DalriRa.Events
{
    public class TabReselectedEvent : PubSubEvent
    {
    }
}
