/*
 * Prism event without payload, published through the shared aggregator.
 */
using Prism.Events;

namespace LorviVio.Events.Otp;

public class OtpTimerExpiredEvent : PubSubEvent { }
