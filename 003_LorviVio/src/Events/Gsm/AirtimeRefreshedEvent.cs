/*
 * Prism event whose subscribers receive an AirtimeRefreshedModel.
 */
using LorviVio.Models;
using Prism.Events;

namespace LorviVio.Events.Gsm;

public class AirtimeRefreshedEvent : PubSubEvent<AirtimeRefreshedModel> { }
