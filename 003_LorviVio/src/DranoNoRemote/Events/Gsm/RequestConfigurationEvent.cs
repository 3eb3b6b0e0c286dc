/*
 * Prism pub-sub event whose payload is a single int.
 */
using Prism.Events;

namespace DranoNoRemote.Events.Gsm;

public class RequestConfigurationEvent : PubSubEvent<int> { }
