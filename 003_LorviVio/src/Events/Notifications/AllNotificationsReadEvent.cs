/*
 * Prism event without payload, passed through the event aggregator.
 */
using Prism.Events;

namespace LorviVio.Events.Notifications;

public class AllNotificationsReadEvent : PubSubEvent { }
