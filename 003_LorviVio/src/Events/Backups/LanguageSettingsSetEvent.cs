/*
 * Prism event whose subscribers receive a LanguageSettingsSet instance.
 */
using Prism.Events;

namespace LorviVio.Events.Backups;

public class LanguageSettingsSetEvent : PubSubEvent<LanguageSettingsSet> { }
