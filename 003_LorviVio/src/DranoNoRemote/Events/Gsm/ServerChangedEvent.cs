/*
 * Prism pub-sub event with no payload; subscribers only learn it fired.
 */
using Prism.Events;

namespace DranoNoRemote.Events.Gsm;

public class ServerChangedEvent : PubSubEvent { }
