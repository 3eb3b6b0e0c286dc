// Stands in for Prism.Behaviors.EventToCommandBehavior: runs Command when the attached element raises the event named
// EventName, passing the event args, or what EventArgsConverter makes of them. It takes the element's binding
// context, so its Command binds to the element's view model.
using System.Globalization;
using System.Reflection;
using System.Windows.Input;
using Microsoft.Maui.Controls;

namespace Prism.Behaviors;

public class EventToCommandBehavior : Behavior<VisualElement>
{
    public static readonly BindableProperty EventNameProperty =
        BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior));

    public static readonly BindableProperty CommandProperty =
        BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));

    public static readonly BindableProperty EventArgsConverterProperty =
        BindableProperty.Create(nameof(EventArgsConverter), typeof(IValueConverter), typeof(EventToCommandBehavior));

    public string? EventName
    {
        get => (string?)GetValue(EventNameProperty);
        set => SetValue(EventNameProperty, value);
    }

    public ICommand? Command
    {
        get => (ICommand?)GetValue(CommandProperty);
        set => SetValue(CommandProperty, value);
    }

    public IValueConverter? EventArgsConverter
    {
        get => (IValueConverter?)GetValue(EventArgsConverterProperty);
        set => SetValue(EventArgsConverterProperty, value);
    }

    private EventInfo? _event;
    private Delegate? _handler;

    protected override void OnAttachedTo(VisualElement bindable)
    {
        base.OnAttachedTo(bindable);
        BindingContext = bindable.BindingContext;
        bindable.BindingContextChanged += OnBindingContextChanged;
        _event = bindable.GetType().GetRuntimeEvent(EventName ?? "")
            ?? throw new ArgumentException($"{bindable.GetType().Name} has no event named '{EventName}'.");
        _handler = Delegate.CreateDelegate(_event.EventHandlerType!, this,
            typeof(EventToCommandBehavior).GetMethod(nameof(OnEventRaised), BindingFlags.Instance | BindingFlags.NonPublic)!);
        _event.AddEventHandler(bindable, _handler);
    }

    protected override void OnDetachingFrom(VisualElement bindable)
    {
        _event?.RemoveEventHandler(bindable, _handler);
        bindable.BindingContextChanged -= OnBindingContextChanged;
        base.OnDetachingFrom(bindable);
    }

    private void OnBindingContextChanged(object? sender, EventArgs e) => BindingContext = ((BindableObject)sender!).BindingContext;

    private void OnEventRaised(object? sender, object? eventArgs)
    {
        // The converter always gets a null parameter here; Prism's behavior passes its
        // EventArgsConverterParameter, and it also has CommandParameter and
        // EventArgsParameterPath, which this stub lacks.
        var parameter = EventArgsConverter is null
            ? eventArgs
            : EventArgsConverter.Convert(eventArgs, typeof(object), null, CultureInfo.CurrentUICulture);
        if (Command?.CanExecute(parameter) == true)
            Command.Execute(parameter);
    }
}
