using BoilerplateGenerator;
using Prism.Mvvm;

namespace LorviVio.Models;

/// <summary>
/// One phone contact of the contact selection page. Two contacts with the same number are equal.
/// </summary>
public partial class ContactDetailsModel : BindableBase
{
    public string DisplayName { get; set; }
    public string Number { get; set; }
    [PrismProperty] private bool _isSelected;

    public override bool Equals(object obj) => obj is ContactDetailsModel other && other.Number == Number;
    public override int GetHashCode() => Number?.GetHashCode() ?? 0;
}
