using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;

namespace BoilerplateGenerator
{
	/// <summary>
	/// Writes one partial half per class that uses the attributes: Prism properties and commands,
	/// tap-locked commands and MAUI bindable properties. Members the class already declares are
	/// left out, so hand-written halves do not collide.
	/// </summary>
	[Generator(LanguageNames.CSharp)]
	public class BoilerplateSourceGenerator : IIncrementalGenerator
	{
		const string Ns = "BoilerplateGenerator.";
		const string Maui = "global::Microsoft.Maui.Controls.";
		const string TapLock = "global::LorviVio.Models.TapLock";

		static readonly string[] Attributes =
			{ "PrismPropertyAttribute", "PrismCommandAttribute", "PrismTapLockCommandAttribute", "BindableObjectPropertyAttribute" };

		static readonly DiagnosticDescriptor NotPartial = new DiagnosticDescriptor("BPG001",
			"Class is not partial",
			"'{0}' uses BoilerplateGenerator attributes but is not partial, so nothing is generated for it",
			"BoilerplateGenerator", DiagnosticSeverity.Warning, isEnabledByDefault: true);

		static readonly SymbolDisplayFormat TypeFormat = SymbolDisplayFormat.FullyQualifiedFormat
			.AddMiscellaneousOptions(SymbolDisplayMiscellaneousOptions.IncludeNullableReferenceTypeModifier);

		public void Initialize(IncrementalGeneratorInitializationContext context)
		{
			var classes = Attributes
				.Select(attribute => context.SyntaxProvider.ForAttributeWithMetadataName(Ns + attribute,
					(node, _) => true, (ctx, _) => ctx.TargetSymbol.ContainingType).Collect())
				.Aggregate((left, right) => left.Combine(right).Select((pair, _) => pair.Left.AddRange(pair.Right)));
			context.RegisterSourceOutput(classes, (spc, types) =>
			{
				foreach (var type in types.Distinct<INamedTypeSymbol>(SymbolEqualityComparer.Default))
					Emit(spc, type);
			});
		}

		static AttributeData Find(ISymbol member, string attribute) =>
			member.GetAttributes().FirstOrDefault(a => a.AttributeClass?.ToDisplayString() == Ns + attribute);

		static void Emit(SourceProductionContext spc, INamedTypeSymbol type)
		{
			var declarations = type.DeclaringSyntaxReferences.Select(r => r.GetSyntax()).OfType<TypeDeclarationSyntax>().ToList();
			if (!declarations.All(d => d.Modifiers.Any(SyntaxKind.PartialKeyword)))
			{
				spc.ReportDiagnostic(Diagnostic.Create(NotPartial, declarations[0].Identifier.GetLocation(), type.Name));
				return;
			}

			var declared = new HashSet<string>(type.GetMembers().Select(m => m.Name));
			var body = new StringBuilder();
			void Add(string name, string code)
			{
				if (declared.Add(name))
					body.Append("\t\t").AppendLine(code);
			}

			foreach (var member in type.GetMembers())
			{
				if (member is IFieldSymbol field && Find(field, "PrismPropertyAttribute") != null)
				{
					var name = UpperFirst(field.Name.TrimStart('_'));
					Add(name, $"public {Type(field.Type)} {name} {{ get => {field.Name}; set => SetProperty(ref {field.Name}, value); }}");
				}
				else if (member is IFieldSymbol bindable && Find(bindable, "BindableObjectPropertyAttribute") is AttributeData data
					&& data.ConstructorArguments.FirstOrDefault().Value is ITypeSymbol valueType)
				{
					var name = bindable.Name.EndsWith("Property") ? bindable.Name.Substring(0, bindable.Name.Length - "Property".Length) : bindable.Name;
					var t = Type(valueType);
					Add(name, $"public {t} {name} {{ get => ({t})GetValue({bindable.Name}); set => SetValue({bindable.Name}, value); }}");
					if (!DeclaredInTypeOrBase(type, "CreateBindableProperty"))
						Add("CreateBindableProperty", $"public static {Maui}BindableProperty CreateBindableProperty<T>(string propertyName, T defaultValue, "
							+ $"{Maui}BindableProperty.BindingPropertyChangedDelegate? propertyChanged = null, {Maui}BindingMode defaultBindingMode = {Maui}BindingMode.TwoWay) => "
							+ $"{Maui}BindableProperty.Create(propertyName, typeof(T), typeof({Type(type)}), defaultValue, defaultBindingMode, propertyChanged: propertyChanged);");
				}
				else if (member is IMethodSymbol method && method.Parameters.Length <= 1)
				{
					var command = method.Name.EndsWith("Handler") ? method.Name.Substring(0, method.Name.Length - "Handler".Length) : method.Name;
					var parameter = method.Parameters.FirstOrDefault();
					var commandType = "global::Prism.Commands.DelegateCommand" + (parameter == null ? "" : $"<{Type(parameter.Type)}>");
					var p = parameter?.Name ?? "";
					var isTask = method.ReturnType.Name == "Task" && method.ReturnType.ContainingNamespace?.ToDisplayString() == "System.Threading.Tasks";
					if (Find(method, "PrismCommandAttribute") != null)
					{
						var handler = isTask ? $"async ({p}) => await {method.Name}({p})" : method.Name;
						Add("_" + command, $"private {commandType} _{command};");
						Add(command, $"public {commandType} {command} => _{command} ??= new {commandType}({handler});");
					}
					else if (Find(method, "PrismTapLockCommandAttribute") != null)
					{
						var backing = "_" + LowerFirst(command);
						var run = isTask ? $"async () => await {method.Name}({p})"
							: $"() => {{ {method.Name}({p}); return global::System.Threading.Tasks.Task.CompletedTask; }}";
						Add("_isPageTapLocked", "private bool _isPageTapLocked;");
						Add(backing + "TapLock", $"private {TapLock} {backing}TapLock = new {TapLock}();");
						Add(command + "TapLock", $"public {TapLock} {command}TapLock {{ get => {backing}TapLock; set => SetProperty(ref {backing}TapLock, value); }}");
						Add(backing, $"private {commandType} {backing};");
						Add(command, $"public {commandType} {command} => {backing} ??= new {commandType}({method.Name}TapLock);");
						Add(method.Name + "TapLock", $"private void {method.Name}TapLock({(parameter == null ? "" : Type(parameter.Type) + " " + p)}) "
							+ "{ if (_isPageTapLocked) { return; } _isPageTapLocked = true; "
							+ $"{Maui}Application.Current.Dispatcher.Dispatch(async () => {{ try {{ await {command}TapLock.RunAsync({run}); }} finally {{ _isPageTapLocked = false; }} }}); }}");
					}
				}
			}

			if (body.Length == 0)
				return;
			var ns = type.ContainingNamespace.IsGlobalNamespace ? null : type.ContainingNamespace.ToDisplayString();
			var source = new StringBuilder("// <auto-generated/>\n#nullable enable annotations\n");
			source.AppendLine(ns == null ? "" : $"namespace {ns}\n{{")
				.AppendLine($"\tpartial class {type.Name}\n\t{{")
				.Append(body)
				.AppendLine("\t}")
				.AppendLine(ns == null ? "" : "}");
			spc.AddSource(type.ToDisplayString().Replace('<', '{').Replace('>', '}') + ".g.cs", source.ToString());
		}

		static bool DeclaredInTypeOrBase(INamedTypeSymbol type, string name)
		{
			for (var t = type; t != null; t = t.BaseType)
				if (t.GetMembers(name).Length > 0)
					return true;
			return false;
		}

		static string Type(ITypeSymbol type) => type.ToDisplayString(TypeFormat);

		static string UpperFirst(string name) => name.Length == 0 ? name : char.ToUpperInvariant(name[0]) + name.Substring(1);

		static string LowerFirst(string name) => name.Length == 0 ? name : char.ToLowerInvariant(name[0]) + name.Substring(1);
	}
}
