/*
 * Checks that the source generator's output compiles and behaves as the app expects. One shared
 * compilation is built from the Source text and the app's TapLock.cs, the generator is run over
 * it, and the result is emitted and loaded. Tests then reach the generated properties, commands
 * and bindable properties only through reflection. Compiled keeps the loaded assembly together
 * with the diagnostics of both generator and emit, so members and warnings come from the same run.
 * The static constructor must install a dispatcher and an Application before anything in the
 * loaded assembly is created.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using Xunit;

namespace BoilerplateGenerator.Tests;

/// <summary>
/// Runs the generator over app-shaped classes (with stubs/Prism.Core and the app's TapLock),
/// emits the result, loads it and uses the generated members.
/// </summary>
public class GeneratorTests
{
    /// <summary>
    /// The view models and controls the generator must expand. DemoPageViewModel records every
    /// handler call in Calls, and its Gate holds SaveCommandHandler open. HandWrittenPageViewModel
    /// already declares members the generator would otherwise add. NotPartialViewModel cannot be
    /// extended. TipCard calls CreateBindableProperty without declaring it, so the build only
    /// succeeds if the generator supplies it. DerivedFrame inherits that method from BaseFrame.
    /// </summary>
    const string Source = """
        using System.Collections.Generic;
        using System.Threading.Tasks;
        using BoilerplateGenerator;
        using LorviVio.Models;
        using Microsoft.Maui.Controls;
        using Prism.Commands;
        using Prism.Mvvm;

        namespace LorviVio.ViewModels
        {
            internal partial class DemoPageViewModel : BindableBase
            {
                public List<string> Calls = new List<string>();
                public TaskCompletionSource<bool> Gate = new TaskCompletionSource<bool>();

                [PrismProperty] private string _userName = "initial";
                [PrismProperty] private bool? _isUserNameValid;

                [PrismCommand] private void SelectCommandHandler(string item) => Calls.Add(item);
                [PrismCommand] private async Task RefreshCommandHandler() { Calls.Add("refresh"); await Task.CompletedTask; }

                [PrismTapLockCommand] private async Task SaveCommandHandler(int n) { Calls.Add("save " + n); await Gate.Task; }
                [PrismTapLockCommand] private void CancelCommandHandler() => Calls.Add("cancel");
            }

            // A half expanded by hand, as UserInformationPageViewModel and BackupManagementPageViewModel are.
            internal partial class HandWrittenPageViewModel : BindableBase
            {
                private bool _isPageTapLocked;
                private TapLock _editUserCommandTapLock = new TapLock();
                private DelegateCommand _editUserCommand;
                [PrismProperty] private bool _isEditing;
                [PrismTapLockCommand] private void EditUserCommandHandler() => IsEditing = true;
                [PrismTapLockCommand] private void CancelEditCommandHandler() => IsEditing = false;
                private void CancelEditCommandHandlerTapLock() => CancelEditCommandHandler();
            }

            internal class NotPartialViewModel : BindableBase
            {
                [PrismProperty] private int _count;
            }
        }

        namespace LorviVio.Controls
        {
            public partial class TipCard : ContentView
            {
                public int Changes;
                [BindableObjectProperty(typeof(string))]
                public static readonly BindableProperty TitleProperty = CreateBindableProperty<string>(nameof(Title), "none");
                [BindableObjectProperty(typeof(int))]
                public static readonly BindableProperty CountProperty = CreateBindableProperty(nameof(Count), 0, propertyChanged: (b, o, n) => ((TipCard)b).Changes++);
            }

            public class BaseFrame : ContentView
            {
                public static BindableProperty CreateBindableProperty<T>(string propertyName, T defaultValue) =>
                    BindableProperty.Create(propertyName, typeof(T), typeof(BaseFrame), defaultValue, BindingMode.OneWay);
            }

            public partial class DerivedFrame : BaseFrame
            {
                [BindableObjectProperty(typeof(bool))]
                public static readonly BindableProperty ShownProperty = CreateBindableProperty(nameof(Shown), true);
                public bool Shown { get => (bool)GetValue(ShownProperty); set => SetValue(ShownProperty, value); }
            }
        }
        """;

    static GeneratorTests()
    {
        // Bindable objects need a dispatcher, and tap-lock commands dispatch through Application.Current.
        DispatcherProvider.SetCurrent(new InlineDispatcher());
        Application.Current = new Application();
    }

    /// <summary>
    /// Lazy runs Compile once for all tests. Because a factory is given, an exception thrown by
    /// Compile is cached, so one failed build fails every test with the same error.
    /// </summary>
    static readonly Lazy<(Assembly Assembly, IReadOnlyList<Diagnostic> Diagnostics)> Compiled = new(Compile);

    static (Assembly, IReadOnlyList<Diagnostic>) Compile()
    {
        // TapLock.cs is expected to be copied next to the test assembly.
        var tapLock = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "TapLock.cs"));
        // Referencing every trusted platform assembly gives the compilation the same framework,
        // Maui and Prism assemblies the test process itself runs with.
        var references = ((string)AppContext.GetData("TRUSTED_PLATFORM_ASSEMBLIES")).Split(Path.PathSeparator)
            .Select(path => MetadataReference.CreateFromFile(path));
        var compilation = CSharpCompilation.Create("AppShaped",
            new[] { CSharpSyntaxTree.ParseText(Source), CSharpSyntaxTree.ParseText(tapLock) },
            references, new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary));

        // The generator's own diagnostics come back separately from the updated compilation. They
        // are kept so the BPG001 test can find warnings that emitting would not report.
        CSharpGeneratorDriver.Create(new BoilerplateSourceGenerator())
            .RunGeneratorsAndUpdateCompilation(compilation, out var output, out var generatorDiagnostics);
        using var stream = new MemoryStream();
        var result = output.Emit(stream);
        var errors = result.Diagnostics.Where(d => d.Severity == DiagnosticSeverity.Error);
        // On failure, the assert message lists every compile error, which includes errors in
        // generated code.
        Assert.True(result.Success, string.Join("\n", errors));
        // The tests cast instances to BindableObject and INotifyPropertyChanged. These casts work
        // only because the loaded code's references resolve to the assemblies the test already
        // uses.
        return (Assembly.Load(stream.ToArray()), generatorDiagnostics.Concat(result.Diagnostics).ToList());
    }

    /// <summary>
    /// A wrong type name makes GetType return null, and Activator then throws. A type without a
    /// public parameterless constructor also fails here.
    /// </summary>
    static object Create(string typeName) => Activator.CreateInstance(Compiled.Value.Assembly.GetType(typeName));

    /// <summary>
    /// A property the generator did not emit makes GetProperty return null, so the test fails with
    /// a NullReferenceException rather than an assert.
    /// </summary>
    static object Get(object target, string property) => target.GetType().GetProperty(property).GetValue(target);

    static void Set(object target, string property, object value) => target.GetType().GetProperty(property).SetValue(target, value);

    /// <summary>
    /// The parameter is passed boxed in a one-element array, so a null parameter still counts as
    /// one argument.
    /// </summary>
    static void Execute(object command, object parameter = null) => command.GetType().GetMethod("Execute").Invoke(command, [parameter]);

    [Fact]
    public void PrismPropertyRaisesPropertyChanged()
    {
        var viewModel = Create("LorviVio.ViewModels.DemoPageViewModel");
        var changed = new List<string>();
        ((INotifyPropertyChanged)viewModel).PropertyChanged += (_, e) => changed.Add(e.PropertyName);

        Assert.Equal("initial", Get(viewModel, "UserName"));
        Set(viewModel, "UserName", "Ann");
        Set(viewModel, "IsUserNameValid", true);

        Assert.Equal("Ann", Get(viewModel, "UserName"));
        Assert.Equal(typeof(bool?), viewModel.GetType().GetProperty("IsUserNameValid").PropertyType);
        // Each property raises exactly one event, in the order set. The property's type keeps the
        // field's nullability, so a bool? field gives a bool? property.
        Assert.Equal(new[] { "UserName", "IsUserNameValid" }, changed);
    }

    [Fact]
    public void PrismCommandRunsItsHandler()
    {
        var viewModel = Create("LorviVio.ViewModels.DemoPageViewModel");

        Execute(Get(viewModel, "SelectCommand"), "gate");
        Execute(Get(viewModel, "RefreshCommand"));

        // The property must cache its command, because a view binding to it twice should get the
        // same instance.
        Assert.Same(Get(viewModel, "SelectCommand"), Get(viewModel, "SelectCommand"));
        Assert.Equal(new[] { "gate", "refresh" }, (List<string>)viewModel.GetType().GetField("Calls").GetValue(viewModel));
    }

    [Fact]
    public void PrismTapLockCommandIgnoresASecondTapWhileTheFirstRuns()
    {
        // With no synchronization context, the continuation after await Gate.Task can run inline
        // inside SetResult. The handler has then finished and released the lock before the next
        // assert reads IsTapLocked.
        SynchronizationContext.SetSynchronizationContext(null);
        var viewModel = Create("LorviVio.ViewModels.DemoPageViewModel");
        var calls = (List<string>)viewModel.GetType().GetField("Calls").GetValue(viewModel);
        var tapLock = Get(viewModel, "SaveCommandTapLock");
        var command = Get(viewModel, "SaveCommand");

        // Trace: save 1 runs and waits on Gate, so the lock is held. Save 2 and cancel are
        // dropped. SetResult lets save 1 finish. Save 3 runs and returns at once because Gate is
        // already complete, then cancel runs. That gives save 1, save 3, cancel.
        Execute(command, 1);
        Assert.True((bool)Get(tapLock, "IsTapLocked"));
        Execute(command, 2);
        Execute(Get(viewModel, "CancelCommand")); // the whole page is locked, not only this command
        ((TaskCompletionSource<bool>)viewModel.GetType().GetField("Gate").GetValue(viewModel)).SetResult(true);
        Assert.False((bool)Get(tapLock, "IsTapLocked"));
        Execute(command, 3);
        Execute(Get(viewModel, "CancelCommand"));
        Assert.Equal(new[] { "save 1", "save 3", "cancel" }, calls);

        // The hand-written half's fields and handler are used, not doubled.
        var handWritten = Create("LorviVio.ViewModels.HandWrittenPageViewModel");
        // Compile already succeeded, so the generator declared no duplicates of the hand-written
        // members. This step checks that the generated command reaches the handler.
        Execute(Get(handWritten, "EditUserCommand"));
        Assert.True((bool)Get(handWritten, "IsEditing"));
    }

    [Fact]
    public void BindableObjectPropertyRoundTripsThroughGetValueAndSetValue()
    {
        var card = (BindableObject)Create("LorviVio.Controls.TipCard");
        var titleProperty = (BindableProperty)card.GetType().GetField("TitleProperty").GetValue(null);
        var countProperty = (BindableProperty)card.GetType().GetField("CountProperty").GetValue(null);

        // The default comes from the CreateBindableProperty call, not from the CLR property.
        // Setting through either the property or SetValue must show through the other.
        Assert.Equal("none", Get(card, "Title"));
        Set(card, "Title", "Tip");
        Assert.Equal("Tip", card.GetValue(titleProperty));
        card.SetValue(titleProperty, "Other");
        Assert.Equal("Other", Get(card, "Title"));
        Set(card, "Count", 2);
        // Setting Count from 0 to 2 fires the propertyChanged callback once, giving 1.
        Assert.Equal(1, card.GetType().GetField("Changes").GetValue(card));
        // The generated CreateBindableProperty defaults to TwoWay. Shown's OneWay below therefore
        // proves that BaseFrame's method was used.
        Assert.Equal(BindingMode.TwoWay, countProperty.DefaultBindingMode);

        // A base class's CreateBindableProperty is used, not declared again.
        var frame = Compiled.Value.Assembly.GetType("LorviVio.Controls.DerivedFrame");
        // DeclaredOnly limits the search to DerivedFrame itself, so null means no public static
        // copy of the method was generated there.
        Assert.Null(frame.GetMethod("CreateBindableProperty", BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly));
        Assert.Equal(BindingMode.OneWay, ((BindableProperty)frame.GetField("ShownProperty").GetValue(null)).DefaultBindingMode);
    }

    [Fact]
    public void NonPartialClassGetsAWarningAndNothingElse()
    {
        // Assert.Single also fails if the warning is reported more than once.
        var warning = Assert.Single(Compiled.Value.Diagnostics, d => d.Id == "BPG001");

        Assert.Equal(DiagnosticSeverity.Warning, warning.Severity);
        Assert.Contains("NotPartialViewModel", warning.GetMessage());
        // The class still compiles, but no Count property is added to it.
        Assert.Null(Compiled.Value.Assembly.GetType("LorviVio.ViewModels.NotPartialViewModel").GetProperty("Count"));
    }

    /// <summary>Runs every dispatched action at once on the calling thread.</summary>
    class InlineDispatcher : IDispatcherProvider, IDispatcher
    {
        public IDispatcher GetForCurrentThread() => this;
        public bool IsDispatchRequired => false;
        public bool Dispatch(Action action) { action(); return true; }
        public bool DispatchDelayed(TimeSpan delay, Action action) => Dispatch(action);
        public IDispatcherTimer CreateTimer() => throw new NotSupportedException();
    }
}
