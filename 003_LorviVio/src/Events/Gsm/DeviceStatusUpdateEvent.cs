/*
 * Prism event; GsmService publishes it after every status request, including failed ones.
 */
using LorviVio.Models;
using Prism.Events;

namespace LorviVio.Events.Gsm;

public class DeviceStatusUpdateEvent : PubSubEvent<DeviceStatusUpdate> { }
