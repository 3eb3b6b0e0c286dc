/*
 * Prism event whose payload is a single Guid.
 */
using Prism.Events;

namespace LorviVio.Events.Gsm;

public class BackgroundServicesGsmIoStateChange : PubSubEvent<Guid> { }
