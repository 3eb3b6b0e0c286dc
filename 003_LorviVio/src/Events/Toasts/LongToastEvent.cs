/*
 * Prism event carrying one string to its subscribers.
 */
using Prism.Events;

namespace LorviVio.Events.Toasts;

public class LongToastEvent : PubSubEvent<string> { }
