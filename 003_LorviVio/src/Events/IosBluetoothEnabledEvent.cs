/*
 * Prism event without payload, shared by type through the aggregator.
 */
using Prism.Events;

namespace LorviVio.Events;

public class IosBluetoothEnabledEvent : PubSubEvent { }
