/*
 * Prism event carrying one string payload to each subscriber.
 */
using Prism.Events;

namespace LorviVio.Events.Toasts;

public class ShortToastEvent : PubSubEvent<string> { }
