/*
 * Builds a ControlTheme for TreeDataGridColumnHeader from a service provider: base setters for
 * look and layout, then a control template whose visual tree is produced lazily by
 * ColumnHeaderTemplateBuilder.Build. Nested styles restyle the templated Border named
 * DataGridBorder on hover or press and show the PathIcon named SortIcon with a path chosen by
 * SortDirection. One shared context carries a parent stack, and each PushParent is matched by a
 * PopParent before the next object is pushed.
 */
using System;
using System.ComponentModel;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Media.Immutable;
using Avalonia.Styling;

namespace CompiledAvaloniaXaml
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public partial class TreeDataGridHeaderTheme
    {
        private partial class ColumnHeaderThemeBuilder
        {
            /// <summary>
            /// serviceProvider may be null; then the root-object lookup is skipped and
            /// context.RootObject stays unset.
            /// </summary>
            public static object Build(IServiceProvider serviceProvider)
            {
                // The same context is passed to every DynamicResource call and captured by the
                // deferred template factory.
                var context = new XamlIlContext.Context<ResourceDictionary>(serviceProvider, new object[] { SharedResources.Singleton }, "avares://Semi.Avalonia.TreeDataGrid/TreeDataGrid.axaml");
                if (serviceProvider != null)
                {
                    var rootProvider = (IRootObjectProvider)serviceProvider.GetService(typeof(IRootObjectProvider));
                    // This is a direct cast, so a RootObject that is not a ResourceDictionary
                    // throws here.
                    if (rootProvider != null) context.RootObject = (ResourceDictionary)rootProvider.RootObject;
                }

                var theme = new ControlTheme();
                // The theme is pushed before any setter is built so resource lookups see it as the
                // nearest parent; the PopParent just before return balances it.
                context.PushParent(theme);
                theme.TargetType = typeof(TreeDataGridColumnHeader);
                theme.Add(new Setter { Property = TemplatedControl.BackgroundProperty, Value = new ImmutableSolidColorBrush(16777215u) });
                // Resolved through DynamicResource, so the setter holds a resource reference that
                // follows later changes to this key rather than a fixed value.
                theme.Add(new Setter { Property = Layoutable.MinHeightProperty, Value = DynamicResource(context, "TreeDataGridColumnHeaderMinHeight") });
                // Left 8, top 2, right 0, bottom 2.
                theme.Add(new Setter { Property = TemplatedControl.PaddingProperty, Value = new Thickness(8d, 2d, 0d, 2d) });
                theme.Add(new Setter { Property = InputElement.CursorProperty, Value = new Cursor(StandardCursorType.Hand) });
                theme.Add(new Setter { Property = TemplatedControl.CornerRadiusProperty, Value = DynamicResource(context, "TreeDataGridColumnHeaderCornerRadius") });
                theme.Add(new Setter { Property = ContentControl.VerticalContentAlignmentProperty, Value = VerticalAlignment.Center });
                theme.Add(new Setter { Property = TemplatedControl.ForegroundProperty, Value = DynamicResource(context, "TreeDataGridColumnHeaderForeground") });

                var templateSetter = new Setter();
                templateSetter.Property = TemplatedControl.TemplateProperty;
                var template = new ControlTemplate();
                context.PushParent(template);
                template.TargetType = typeof(TreeDataGridColumnHeader);
                // The template's controls are not created here; the factory calls
                // ColumnHeaderTemplateBuilder.Build with this context when the template is
                // applied.
                template.Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<Control>(new Func<IServiceProvider, object>(ColumnHeaderTemplateBuilder.Build), context);
                // Popped before the styles below so each of them is pushed directly above the
                // theme.
                context.PopParent();
                templateSetter.Value = template;
                theme.Add(templateSetter);

                var pointerOverStyle = new Style();
                context.PushParent(pointerOverStyle);
                // Targets the Border named DataGridBorder inside the header's template, with the
                // nesting selector standing for the themed header, while the header has
                // :pointerover.
                pointerOverStyle.Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.Class(Selectors.Nesting(null), ":pointerover")), typeof(Border)), "DataGridBorder");
                pointerOverStyle.Add(new Setter { Property = Border.BackgroundProperty, Value = DynamicResource(context, "TreeDataGridHeaderPointerOverBackground") });
                pointerOverStyle.Add(new Setter { Property = Border.BorderBrushProperty, Value = DynamicResource(context, "TreeDataGridHeaderPointerOverBorderBrush") });
                // The inherited text foreground is set on the Border, so text inside it takes the
                // hover color.
                pointerOverStyle.Add(new Setter { Property = TextBlock.ForegroundProperty, Value = DynamicResource(context, "TreeDataGridHeaderPointerOverForeground") });
                context.PopParent();
                theme.Add(pointerOverStyle);

                var pressedStyle = new Style();
                context.PushParent(pressedStyle);
                // Same target as the hover style, but for :pressed; it is added after the hover
                // style.
                pressedStyle.Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.Class(Selectors.Nesting(null), ":pressed")), typeof(Border)), "DataGridBorder");
                pressedStyle.Add(new Setter { Property = Border.BackgroundProperty, Value = DynamicResource(context, "TreeDataGridHeaderPressedBackground") });
                pressedStyle.Add(new Setter { Property = Border.BorderBrushProperty, Value = DynamicResource(context, "TreeDataGridHeaderPressedBorderBrush") });
                pressedStyle.Add(new Setter { Property = TextBlock.ForegroundProperty, Value = DynamicResource(context, "TreeDataGridHeaderPressedForeground") });
                context.PopParent();
                theme.Add(pressedStyle);

                var ascendingStyle = new Style();
                context.PushParent(ascendingStyle);
                // Matches only while SortDirection equals Ascending, making SortIcon visible and
                // giving it the ascending path.
                ascendingStyle.Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.PropertyEquals(Selectors.Nesting(null), TreeDataGridColumnHeader.SortDirectionProperty, ListSortDirection.Ascending)), typeof(PathIcon)), "SortIcon");
                ascendingStyle.Add(new Setter { Property = Visual.IsVisibleProperty, Value = true });
                ascendingStyle.Add(new Setter { Property = PathIcon.DataProperty, Value = DynamicResource(context, "TreeDataGridSortIconAscendingPath") });
                context.PopParent();
                theme.Add(ascendingStyle);

                var descendingStyle = new Style();
                context.PushParent(descendingStyle);
                // Mirror of the ascending style; when SortDirection is neither value, no sort
                // style applies.
                descendingStyle.Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.PropertyEquals(Selectors.Nesting(null), TreeDataGridColumnHeader.SortDirectionProperty, ListSortDirection.Descending)), typeof(PathIcon)), "SortIcon");
                descendingStyle.Add(new Setter { Property = Visual.IsVisibleProperty, Value = true });
                descendingStyle.Add(new Setter { Property = PathIcon.DataProperty, Value = DynamicResource(context, "TreeDataGridSortIconDescendingPath") });
                context.PopParent();
                theme.Add(descendingStyle);

                context.PopParent();
                return theme;
            }

            private static object DynamicResource(XamlIlContext.Context<ResourceDictionary> context, string resourceKey)
            {
                // A new extension is created per key and resolved against the context's current
                // parent stack, so calls must happen between the matching push and pop.
                return new DynamicResourceExtension(resourceKey).ProvideValue(context);
            }
        }
    }
}
