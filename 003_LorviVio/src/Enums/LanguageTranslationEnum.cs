/*
 * Language choices, each tagged with a LanguageTag in IETF language tag form, an IconUri image
 * name and a Description string; English is 0 and so the default.
 */
using System.ComponentModel;
using LorviVio.Attributes;

namespace LorviVio.Enums;

public enum LanguageTranslationEnum
{
    [LanguageTag("en"), IconUri("language_english.png"), Description("LanguageTranslationEnglish")]
    English,
        
    [LanguageTag("ar"), IconUri("language_arabic.png"), Description("LanguageTranslationArabic")] 
    Arabic,
        
    [LanguageTag("es"), IconUri("language_spanish.png"), Description("LanguageTranslationSpanish")] 
    Spanish,
        
    /// <summary>
    /// SpanishMexico and PortugueseBrazil use region subtags, es-MX and pt-BR, beside the plain es
    /// and pt tags of Spanish and Portuguese.
    /// </summary>
    [LanguageTag("es-MX"), IconUri("language_mexico.png"), Description("LanguageTranslationSpanishMexico")] 
    SpanishMexico,
        
    [LanguageTag("fr"), IconUri("language_french.png"), Description("LanguageTranslationFrench")] 
    French,
        
    [LanguageTag("pt"), IconUri("language_portuguese.png"), Description("LanguageTranslationPortuguese")] 
    Portuguese,
        
    [LanguageTag("pt-BR"), IconUri("language_brazil.png"), Description("LanguageTranslationPortugueseBrazil")] 
    PortugueseBrazil,
        
    [LanguageTag("th"), IconUri("language_thai.png"), Description("LanguageTranslationThai")] 
    Thai
}
