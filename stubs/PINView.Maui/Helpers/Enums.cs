// Stands in for PINView.Maui.Helpers' BoxShapeType and InputKeyboardType (the values the app sets).
namespace PINView.Maui.Helpers;

public enum BoxShapeType
{
    RoundCorner
}

public enum InputKeyboardType
{
    Numeric
}
