/*
 * Prism event whose subscribers receive an OperatorRangeTimeoutModel.
 */
using LorviVio.Models;
using Prism.Events;

namespace LorviVio.Events;

public class OperatorRangeTimeoutEvent : PubSubEvent<OperatorRangeTimeoutModel> { }
