/*
 * Prism event carrying a single bool result to its subscribers.
 */
using Prism.Events;

namespace LorviVio.Events;

public class BackgroundPinAuthenticationResultEvent : PubSubEvent<bool> { }
