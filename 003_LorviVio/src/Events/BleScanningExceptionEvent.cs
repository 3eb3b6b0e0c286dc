/*
 * Prism event without payload; publishing it only signals that it happened.
 */
using Prism.Events;

namespace LorviVio.Events;

public class BleScanningExceptionEvent : PubSubEvent { }
