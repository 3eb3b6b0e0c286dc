/*
 * Prism event whose subscribers receive an OverlayModel.
 */
using LorviVio.Models;
using Prism.Events;

namespace LorviVio.Events;

public class OverlayParsedEvent : PubSubEvent<OverlayModel> { }
