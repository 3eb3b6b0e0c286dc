/*
 * Prism event without payload, passed through the shared event aggregator.
 */
using Prism.Events;

namespace LorviVio.Events.Backups;

public class BackupOnlineSyncCompleteEvent : PubSubEvent { }
