using System.Windows.Input;
using BoilerplateGenerator;
using MauiIcons.Material.Outlined;
using Prism.Mvvm;

namespace LorviVio.Models;

/// <summary>
/// One SMS command button of an Ultra device; IsLoading shows while the command is being sent.
/// </summary>
public partial class SmsButtonModel : BindableBase
{
    public MaterialOutlinedIcons Icon { get; set; }
    public string CommandName { get; set; }
    public ICommand Command { get; set; }
    [PrismProperty] private bool _isLoading;
}
