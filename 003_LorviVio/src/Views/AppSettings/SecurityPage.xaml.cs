/*
 * Defines a page whose constructor only builds the user interface declared in its XAML markup.
 */
using System.CodeDom.Compiler;
namespace LorviVio.Views.AppSettings;

public partial class SecurityPage : ContentPage
{
	public SecurityPage()
	{
		// Creates the controls declared in the markup, so named elements are null until this call.
		InitializeComponent();
	}
}
