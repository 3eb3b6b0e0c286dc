/*
 * Empty bindable view model with no state or behavior of its own.
 */
using Prism.Mvvm;

namespace LorviVio.ViewModels.HomePage;

internal class LoadingTabViewModel : BindableBase
{
	public LoadingTabViewModel()
	{
	}
}
