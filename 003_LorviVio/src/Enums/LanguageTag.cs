/*
 * Attribute that carries one language tag string, set once through its constructor.
 */
namespace LorviVio.Enums;

class LanguageTag : Attribute
{
    public string Tag { get; }

    public LanguageTag(string symbol)
    {
        Tag = symbol;
    }
}
