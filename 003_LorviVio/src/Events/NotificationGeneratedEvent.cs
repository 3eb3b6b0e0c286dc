/*
 * Prism event whose subscribers receive a NotificationModel.
 */
using LorviVio.Models;
using Prism.Events;

namespace LorviVio.Events;

public class NotificationGeneratedEvent : PubSubEvent<NotificationModel> { }
