/*
 * Prism event without payload, shared through the event aggregator.
 */
using Prism.Events;

namespace LorviVio.Events;

public class FavoritesUpdatedEvent : PubSubEvent { }
