/*
 * Prism event carrying one int to its subscribers on each publish.
 */
using Prism.Events;

namespace LorviVio.Events.Otp;

public class OtpTimerTickedEvent : PubSubEvent<int> { }
