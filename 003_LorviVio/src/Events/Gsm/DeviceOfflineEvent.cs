/*
 * Prism event; GsmService publishes the id of a device it found unreachable.
 */
using Prism.Events;

namespace LorviVio.Events.Gsm;

public class DeviceOfflineEvent : PubSubEvent<int> { }
