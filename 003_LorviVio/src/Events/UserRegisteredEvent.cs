/*
 * Prism event without payload, passed through the event aggregator.
 */
using Prism.Events;

namespace LorviVio.Events;

public class UserRegisteredEvent : PubSubEvent { }
