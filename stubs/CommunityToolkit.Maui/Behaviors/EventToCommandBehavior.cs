// Stands in for CommunityToolkit.Maui's EventToCommandBehavior and EventToCommandBehavior<TType>:
// runs Command when the named event of the attached element fires.
using System.Globalization;
using System.Reflection;
using System.Windows.Input;
using Microsoft.Maui.Controls;

namespace CommunityToolkit.Maui.Behaviors;

public class EventToCommandBehavior : BaseBehavior<VisualElement>
{
    public static readonly BindableProperty EventNameProperty =
        BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior), propertyChanged: (b, _, _) => ((EventToCommandBehavior)b).Subscribe());

    public static readonly BindableProperty CommandProperty =
        BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));

    public static readonly BindableProperty CommandParameterProperty =
        BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(EventToCommandBehavior));

    public static readonly BindableProperty EventArgsConverterProperty =
        BindableProperty.Create(nameof(EventArgsConverter), typeof(IValueConverter), typeof(EventToCommandBehavior));

    static readonly MethodInfo OnEventMethod = typeof(EventToCommandBehavior).GetMethod(nameof(OnEvent), BindingFlags.NonPublic | BindingFlags.Instance)!;

    EventInfo? subscribedEvent;
    Delegate? handler;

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

    public object? CommandParameter
    {
        get => GetValue(CommandParameterProperty);
        set => SetValue(CommandParameterProperty, value);
    }

    public IValueConverter? EventArgsConverter
    {
        get => (IValueConverter?)GetValue(EventArgsConverterProperty);
        set => SetValue(EventArgsConverterProperty, value);
    }

    protected override void OnAttachedTo(VisualElement bindable)
    {
        base.OnAttachedTo(bindable);
        Subscribe();
    }

    protected override void OnDetachingFrom(VisualElement bindable)
    {
        Unsubscribe();
        base.OnDetachingFrom(bindable);
    }

    protected virtual object? ConvertEventArgs(object? eventArgs) =>
        EventArgsConverter?.Convert(eventArgs, typeof(object), null, CultureInfo.CurrentUICulture);

    void Subscribe()
    {
        Unsubscribe();
        if (View is null || string.IsNullOrEmpty(EventName))
            return;

        subscribedEvent = View.GetType().GetRuntimeEvent(EventName)
            ?? throw new ArgumentException($"EventToCommandBehavior: no event '{EventName}' on {View.GetType().Name}");
        handler = Delegate.CreateDelegate(subscribedEvent.EventHandlerType!, this, OnEventMethod);
        subscribedEvent.AddEventHandler(View, handler);
    }

    void Unsubscribe()
    {
        if (subscribedEvent is not null && handler is not null && View is not null)
            subscribedEvent.RemoveEventHandler(View, handler);
        subscribedEvent = null;
        handler = null;
    }

    void OnEvent(object? sender, object? eventArgs)
    {
        var command = Command;
        var parameter = CommandParameter ?? ConvertEventArgs(eventArgs);
        if (command?.CanExecute(parameter) == true)
            command.Execute(parameter);
    }
}

public class EventToCommandBehavior<TType> : EventToCommandBehavior
{
    protected override object? ConvertEventArgs(object? eventArgs) =>
        EventArgsConverter is not null ? base.ConvertEventArgs(eventArgs) : eventArgs is TType value ? value : default(TType);
}
