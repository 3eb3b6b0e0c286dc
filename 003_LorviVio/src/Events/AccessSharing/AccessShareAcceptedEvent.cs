/*
 * Payload-free Prism event that publishers and subscribers share through the event aggregator.
 */
using Prism.Events;

namespace LorviVio.Events.AccessSharing;

public class AccessShareAcceptedEvent : PubSubEvent { }
