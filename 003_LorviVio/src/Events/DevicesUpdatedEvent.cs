/*
 * Prism event; GsmService publishes it after storing configurations or adding a demo device.
 */
using Prism.Events;

namespace LorviVio.Events;

public class DevicesUpdatedEvent : PubSubEvent { }
