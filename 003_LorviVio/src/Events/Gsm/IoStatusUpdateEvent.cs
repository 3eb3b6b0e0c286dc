/*
 * Prism event; GsmService publishes each IO state Root that an IO poll returns.
 */
using LorviVio.Models.IoStateModel;
using Prism.Events;

namespace LorviVio.Events.Gsm;

public class IoStatusUpdateEvent : PubSubEvent<Root> { }
