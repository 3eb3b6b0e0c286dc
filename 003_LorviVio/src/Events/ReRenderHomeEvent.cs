/*
 * Prism event without payload; publishing it only signals the occurrence.
 */
using Prism.Events;

namespace LorviVio.Events;

public class ReRenderHomeEvent : PubSubEvent { }
