/*
 * Prism event carrying one int to every subscriber.
 */
using Prism.Events;

namespace LorviVio.Events.Car;

public class CarActivationTappedEvent : PubSubEvent<int> { }
