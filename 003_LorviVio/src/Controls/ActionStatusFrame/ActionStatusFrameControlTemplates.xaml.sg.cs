/*
 * Builds a resource dictionary that holds two control templates, keyed as the compact and
 * comfortable layouts. Each template gets its own loader object, which stores the dictionary root,
 * one shared name scope and the parent chain. The template's LoadTemplate delegate points at that
 * loader, so the content is built only when the template is used.
 */
#nullable enable
#pragma warning disable
namespace LorviVio.Controls.ActionStatusFrame
{
    [global::Microsoft.Maui.Controls.Xaml.XamlFilePath("Controls/ActionStatusFrame/ActionStatusFrameControlTemplates.xaml")]
    public partial class ActionStatusFrameControlTemplates : global::Microsoft.Maui.Controls.ResourceDictionary
    {
        public ActionStatusFrameControlTemplates()
        {
            InitializeComponent();
        }

        [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
        private void InitializeComponent()
        {
            global::Microsoft.Maui.Controls.ControlTemplate other = new global::Microsoft.Maui.Controls.ControlTemplate();
            global::Microsoft.Maui.Controls.ControlTemplate other2 = new global::Microsoft.Maui.Controls.ControlTemplate();
            ActionStatusFrameControlTemplates root = this;
            global::Microsoft.Maui.Controls.Internals.NameScope s = new global::Microsoft.Maui.Controls.Internals.NameScope();
            global::Microsoft.Maui.Controls.ControlTemplate owner = other;
            bay compactLoader = new bay();
            compactLoader._scope0 = s;
            compactLoader._scope1 = s;
            compactLoader._scope2 = s;
            compactLoader._scope3 = s;
            compactLoader._scope4 = s;
            compactLoader.parentValues = new object[] { other, root };
            compactLoader.root = root;
            owner.LoadTemplate = new global::System.Func<object>(compactLoader.LoadDataTemplate);
            root.Add("ActionStatusFrameCompactLayout", other);
            global::Microsoft.Maui.Controls.ControlTemplate other3 = other2;
            baz comfortableLoader = new baz();
            comfortableLoader._scope0 = s;
            comfortableLoader._scope1 = s;
            comfortableLoader._scope2 = s;
            comfortableLoader._scope3 = s;
            comfortableLoader._scope4 = s;
            comfortableLoader.parentValues = new object[] { other2, root };
            comfortableLoader.root = root;
            other3.LoadTemplate = new global::System.Func<object>(comfortableLoader.LoadDataTemplate);
            root.Add("ActionStatusFrameComfortableLayout", other2);
        }

        private sealed partial class bay
        {
            /// <summary>
            /// Ordered innermost first: the owning template, then the dictionary root.
            /// </summary>
            internal object[] parentValues;
            internal ActionStatusFrameControlTemplates root;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope0;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope1;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope2;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope3;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope4;

            public bay()
            {
            }

            /// <summary>
            /// Hands construction to the owning dictionary, so the compact template's content comes
            /// from that method.
            /// </summary>
            internal object LoadDataTemplate() => root.CreateCompactActionStatusFrame();
        }

        private sealed partial class baz
        {
            internal object[] parentValues;
            internal ActionStatusFrameControlTemplates root;
            internal global::Microsoft.Maui.Controls.Internals.NameScope _scope0, _scope1, _scope2, _scope3, _scope4;
        }
    }
}
