/*
 * Prism event whose subscribers receive an ActivationResponseEnum value.
 */
using LorviVio.Enums.Activations;
using Prism.Events;

namespace LorviVio.Events.Car;

public class CarActivationResultEvent : PubSubEvent<ActivationResponseEnum> { }
