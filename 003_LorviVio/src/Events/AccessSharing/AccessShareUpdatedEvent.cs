/*
 * Prism event without payload; subscribers only learn that it was published.
 */
using Prism.Events;

namespace LorviVio.Events.AccessSharing;

public class AccessShareUpdatedEvent : PubSubEvent { }
