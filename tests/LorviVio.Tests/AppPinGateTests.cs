/*
 * Tests the PIN page's view model on its own, with a navigation stub that records the last target
 * and an in-memory preferences store. The static constructor installs that store behind the static
 * Preferences through its non-public SetDefault, so Preferences.Get reads what the view model
 * saved. That store is shared by every test in the class. Each test sets Pin, runs
 * PinEntryDataChanged and checks where navigation went.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using LorviVio.ViewModels.RegistrationJourney;
using Microsoft.Maui.Storage;
using Prism.Navigation;
using Xunit;

namespace LorviVio.Tests;

/// <summary>The alpha build's PIN gate (DetermineStartupPage leaves it off while IsAlphaAppPinRequired is false).</summary>
public class AppPinGateTests
{
    /// <summary>
    /// Records the name passed to NavigateAsync; going back is not expected, so those methods
    /// throw.
    /// </summary>
    sealed class Navigation : INavigationService
    {
        public string Target;
        public Task<NavigationResult> NavigateAsync(string name, INavigationParameters parameters) { Target = name; return Task.FromResult(new NavigationResult()); }
        public Task<NavigationResult> GoBackAsync(INavigationParameters parameters = null) => throw new NotSupportedException();
        public Task<NavigationResult> GoBackToRootAsync(INavigationParameters parameters = null) => throw new NotSupportedException();
    }

    sealed class Store : IPreferences
    {
        readonly Dictionary<string, object> _values = [];
        public bool ContainsKey(string key, string sharedName = null) => _values.ContainsKey(key);
        public void Remove(string key, string sharedName = null) => _values.Remove(key);
        public void Clear(string sharedName = null) => _values.Clear();
        public void Set<T>(string key, T value, string sharedName = null) => _values[key] = value;
        /// <summary>
        /// Returns defaultValue for a missing key; a stored value of another type fails the cast.
        /// </summary>
        public T Get<T>(string key, T defaultValue, string sharedName = null) => _values.TryGetValue(key, out var value) ? (T)value : defaultValue;
    }

    /// <summary>
    /// Reflection reaches the non-public static SetDefault. If that method were missing, the
    /// null-forgiving operator would let the Invoke call throw.
    /// </summary>
    static AppPinGateTests() =>
        typeof(Preferences).GetMethod("SetDefault", BindingFlags.Static | BindingFlags.NonPublic)!.Invoke(null, [new Store()]);

    [Fact]
    public void The_gate_opens_the_data_declaration_for_its_pin_only()
    {
        var navigation = new Navigation();
        var gate = new AppPinPageViewModel(navigation) { Pin = "1234" };
        gate.PinEntryDataChanged.Execute(null);
        // A wrong PIN navigates nowhere, while the accepted one goes to the data declaration page.
        Assert.Null(navigation.Target);
        gate.Pin = "1967";
        gate.PinEntryDataChanged.Execute(null);
        Assert.Equal("/NavigationPage/DataDeclarationPage", navigation.Target);
    }

    [Fact]
    public void Wrong_pins_past_the_sixth_lock_the_gate_for_good()
    {
        var navigation = new Navigation();
        var gate = new AppPinPageViewModel(navigation) { Pin = "1234" };
        // Seven wrong tries go past the sixth, after which even the accepted PIN is refused.
        for (var i = 0; i < 7; i++)
            gate.PinEntryDataChanged.Execute(null);
        gate.Pin = "1967";
        gate.PinEntryDataChanged.Execute(null);
        Assert.Null(navigation.Target);
        // This is read through the static Preferences, which the static constructor routed to the
        // in-memory store.
        Assert.True(Preferences.Get("AppPinLockout", false));
    }
}
