/*
 * Sets the app's active culture and chooses a language-specific database model.
 * SetConfiguredLanguage reads a stored language tag, falling back to the device culture's tag,
 * turns it into a CultureInfo and hands it to SetCultureInfo. SetCultureInfo pushes that culture
 * into the thread defaults, the calling thread, the resource class and the static Culture
 * property, which Translate then uses for lookups. CheckAndSetLanguageModel uses none of that
 * state: it maps a language enum value to a model instance.
 */
using System.Globalization;
using LorviVio.Database.Models.V1.Languages;
using LorviVio.Enums;
using LorviVio.Constants;

namespace LorviVio.Resources.LanguageResources
{
    public static class LanguageHelpers
    {
        /// <summary>
        /// Assigned only by SetCultureInfo here; while it is null, Translate looks strings up in
        /// the calling thread's current culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        public static string Translate(string key)
        {
            try
            {
                // A missing entry returns the key itself, and so does any exception from the
                // lookup, so untranslated text appears as its key.
                return LanguageResource.ResourceManager.GetString(key, Culture ?? CultureInfo.CurrentCulture) ?? key;
            }
            catch (Exception)
            {
                return key;
            }
        }

        public static void SetConfiguredLanguage()
        {
            var language = Preferences.Get(PreferenceConstants.SelectedLanguageTag, "NoLanguageSetDefault");
            // The sentinel default marks "never chosen"; for example, with no stored preference on
            // a device set to fr-FR, the tag becomes "fr-FR".
            if (language.Equals("NoLanguageSetDefault")) language = CultureInfo.CurrentCulture.IetfLanguageTag;

            SetCultureInfoByLanguageTag(language);
        }

        public static void SetCultureInfoByLanguageTag(string languageTag)
        {
            // An unrecognised tag makes this call throw, and nothing in this class catches it.
            var cultureInfo = System.Globalization.CultureInfo.GetCultureInfoByIetfLanguageTag(languageTag);

            SetCultureInfo(cultureInfo);
        }

        public static void SetCultureInfo(CultureInfo cultureInfo)
        {
            // The defaults cover threads created later, and the next two lines change the calling
            // thread at once, so both use the same culture.
            CultureInfo.DefaultThreadCurrentCulture = cultureInfo;
            CultureInfo.DefaultThreadCurrentUICulture = cultureInfo;
            CultureInfo.CurrentCulture = cultureInfo;
            CultureInfo.CurrentUICulture = cultureInfo;
            LanguageResource.Culture = cultureInfo;
            Culture = cultureInfo;
        }

        /// <summary>
        /// Returns null for English and for any enum value without its own case; otherwise it
        /// returns a model matching the language.
        /// </summary>
        public static ILanguageModelDb CheckAndSetLanguageModel(ILanguageModelDb currentModel,
            LanguageTranslationEnum language)
        {
            switch (language)
            {
                case LanguageTranslationEnum.Arabic:
                {
                    // Only an exact type match is reused; for example, a LanguageModelDbAr passed
                    // with Arabic comes back unchanged, while passing it with Thai yields a new
                    // LanguageModelDbTh.
                    if (currentModel != null && currentModel?.GetType() == typeof(LanguageModelDbAr)) return currentModel;

                    currentModel = new LanguageModelDbAr();
                    break;
                }
                case LanguageTranslationEnum.Spanish:
                {
                    if (currentModel != null && currentModel?.GetType() == typeof(LanguageModelDbEs)) return currentModel;

                    currentModel = new LanguageModelDbEs();
                    break;
                }
                case LanguageTranslationEnum.SpanishMexico:
                {
                    if (currentModel != null && currentModel?.GetType() == typeof(LanguageModelDbEsMx)) return currentModel;

                    currentModel = new LanguageModelDbEsMx();
                    break;
                }
                case LanguageTranslationEnum.French:
                {
                    if (currentModel != null && currentModel?.GetType() == typeof(LanguageModelDbFr)) return currentModel;

                    currentModel = new LanguageModelDbFr();
                    break;
                }
                case LanguageTranslationEnum.Portuguese:
                {
                    if (currentModel != null && currentModel?.GetType() == typeof(LanguageModelDbPt)) return currentModel;

                    currentModel = new LanguageModelDbPt();
                    break;
                }
                case LanguageTranslationEnum.PortugueseBrazil:
                {
                    if (currentModel != null && currentModel?.GetType() == typeof(LanguageModelDbPtBr)) return currentModel;

                    currentModel = new LanguageModelDbPtBr();
                    break;
                }
                case LanguageTranslationEnum.Thai:
                {
                    if (currentModel != null && currentModel?.GetType() == typeof(LanguageModelDbTh)) return currentModel;

                    currentModel = new LanguageModelDbTh();
                    break;
                }
                case LanguageTranslationEnum.English:
                default:
                    return null;
            }

            return currentModel;
        }
    }
}
