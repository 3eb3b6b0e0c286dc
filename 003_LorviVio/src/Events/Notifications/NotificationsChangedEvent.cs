/*
 * Prism event without payload; subscribers only learn that it fired.
 */
using Prism.Events;

namespace LorviVio.Events.Notifications;

public class NotificationsChangedEvent : PubSubEvent { }
