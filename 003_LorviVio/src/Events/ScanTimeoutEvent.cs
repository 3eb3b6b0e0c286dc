/*
 * Prism event without payload, looked up by type on the aggregator.
 */
using Prism.Events;

namespace LorviVio.Events;

public class ScanTimeoutEvent : PubSubEvent { }
