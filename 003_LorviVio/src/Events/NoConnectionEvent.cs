/*
 * Prism event; GsmService publishes true after a 503 answer, false otherwise.
 */
using Prism.Events;

namespace LorviVio.Events;

public class NoConnectionEvent : PubSubEvent<bool> { }
