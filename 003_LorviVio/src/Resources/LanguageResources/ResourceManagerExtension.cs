using LorviVio.Enums;

namespace LorviVio.Resources.LanguageResources
{
    public static class ResourceManagerExtension
    {
        /// <summary>
        /// The language the app's resources are set to.
        /// </summary>
        public static LanguageTranslationEnum SelectedLanguage { get; set; }
    }
}
