// Stands in for Prism.Maui's PageNavigationService: navigation over the MAUI pages of the app's window.
// "/A/B" replaces the window's page; "A/B" pushes onto the current NavigationPage (modally when there is none).
// A NavigationPage segment takes the pages after it as its stack. Each new page gets its registered view model,
// which hears IInitialize.Initialize before the page is shown and IPageLifecycleAware on the page's Appearing and
// Disappearing; INavigatedAware.OnNavigatedFrom/OnNavigatedTo follow every navigation.
using Microsoft.Maui.Controls;
using Prism.AppModel;
using Prism.Common;

namespace Prism.Navigation;

internal sealed class PageNavigationService(ViewRegistry views) : INavigationService
{
    internal Window? Window { get; set; }

    // True while the service pops a page itself (PrismNavigationPage then leaves the navigation calls to it).
    internal static bool Popping { get; private set; }

    // The top modal page, else the window's page.
    private Page? TopPage => Window?.Page?.Navigation.ModalStack.LastOrDefault() ?? Window?.Page;

    private Page? CurrentPage => TopPage is NavigationPage navigationPage ? navigationPage.CurrentPage : TopPage;

    public async Task<NavigationResult> NavigateAsync(string name, INavigationParameters? parameters)
    {
        parameters ??= new NavigationParameters();
        try
        {
            var from = CurrentPage;
            var absolute = name.StartsWith('/');
            var pages = name.Split('/', StringSplitOptions.RemoveEmptyEntries).Select(s => CreatePage(s, parameters)).ToList();
            Page? root = null;
            var host = absolute ? null : TopPage as NavigationPage;
            foreach (var page in pages)
            {
                if (absolute && root is null)
                    root = page;
                else if (host is not null)
                    await host.PushAsync(page);
                else
                    await Window!.Page!.Navigation.PushModalAsync(page);
                if (page is NavigationPage navigationPage)
                    host = navigationPage;
            }
            if (root is not null)
                Window!.Page = root;
            MvvmHelpers.InvokeViewAndViewModelAction<INavigatedAware>(from, a => a.OnNavigatedFrom(parameters));
            foreach (var page in pages)
                MvvmHelpers.InvokeViewAndViewModelAction<INavigatedAware>(page, a => a.OnNavigatedTo(parameters));
            return new NavigationResult();
        }
        catch (Exception ex)
        {
            return new NavigationResult(ex);
        }
    }

    public async Task<NavigationResult> GoBackAsync(INavigationParameters? parameters = null)
    {
        parameters ??= new NavigationParameters();
        try
        {
            var from = CurrentPage;
            var navigation = Window!.Page!.Navigation;
            if (navigation.ModalStack.Count > 0)
                await navigation.PopModalAsync();
            else if (Window.Page is NavigationPage { Navigation.NavigationStack.Count: > 1 } navigationPage)
            {
                Popping = true;
                try { await navigationPage.PopAsync(); } finally { Popping = false; }
            }
            else
                throw new InvalidOperationException("There is no page to go back to.");
            Navigated(from, parameters);
            return new NavigationResult();
        }
        catch (Exception ex)
        {
            return new NavigationResult(ex);
        }
    }

    public async Task<NavigationResult> GoBackToRootAsync(INavigationParameters? parameters = null)
    {
        parameters ??= new NavigationParameters();
        try
        {
            var from = CurrentPage;
            if (Window!.Page is not NavigationPage navigationPage)
                throw new InvalidOperationException("The window's page is not a NavigationPage.");
            Popping = true;
            try { await navigationPage.PopToRootAsync(); } finally { Popping = false; }
            Navigated(from, parameters);
            return new NavigationResult();
        }
        catch (Exception ex)
        {
            return new NavigationResult(ex);
        }
    }

    private void Navigated(Page? from, INavigationParameters parameters)
    {
        MvvmHelpers.InvokeViewAndViewModelAction<INavigatedAware>(from, a => a.OnNavigatedFrom(parameters));
        MvvmHelpers.InvokeViewAndViewModelAction<INavigatedAware>(CurrentPage, a => a.OnNavigatedTo(parameters));
    }

    private Page CreatePage(string name, INavigationParameters parameters)
    {
        var page = views.Create<Page>(views.Pages, name);
        page.Appearing += (_, _) => MvvmHelpers.InvokeViewAndViewModelAction<IPageLifecycleAware>(page, a => a.OnAppearing());
        page.Disappearing += (_, _) => MvvmHelpers.InvokeViewAndViewModelAction<IPageLifecycleAware>(page, a => a.OnDisappearing());
        MvvmHelpers.InvokeViewAndViewModelAction<IInitialize>(page, a => a.Initialize(parameters));
        return page;
    }
}

// The page registered as "NavigationPage": the container builds it empty (NavigationPage's other constructor would
// get a blank root page), and the segments after it fill its stack. A page popped outside the navigation service (the
// app's back key) is a system go-back, as Prism's NavigationPageSystemGoBackBehavior has it: the popped page hears
// OnNavigatedFrom and the page shown OnNavigatedTo, with the same parameters.
internal sealed class PrismNavigationPage : NavigationPage
{
    private Page? _shown;

    public PrismNavigationPage() => PropertyChanged += (_, e) =>
    {
        if (e.PropertyName != nameof(CurrentPage))
            return;
        var from = _shown;
        _shown = CurrentPage;
        if (PageNavigationService.Popping || from is null || Navigation.NavigationStack.Contains(from))
            return;
        var parameters = new NavigationParameters();
        MvvmHelpers.InvokeViewAndViewModelAction<INavigatedAware>(from, a => a.OnNavigatedFrom(parameters));
        MvvmHelpers.InvokeViewAndViewModelAction<INavigatedAware>(CurrentPage, a => a.OnNavigatedTo(parameters));
    };
}
