/*
 * Declares a payload-free Prism event type for publishing through an event aggregator.
 */
using Prism.Events;

namespace TimeTracker.Core
{
  public class SyncIsFailingEvent : PubSubEvent
  {
    public SyncIsFailingEvent() : base() { }
  }
}
