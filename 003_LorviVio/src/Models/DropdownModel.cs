namespace LorviVio.Models;

/// <summary>
/// One entry of a drop-down or filter list: the shown name and the enum value it stands for.
/// </summary>
public class DropdownModel
{
    public string Name { get; set; }
    public Enum Value { get; set; }
}
