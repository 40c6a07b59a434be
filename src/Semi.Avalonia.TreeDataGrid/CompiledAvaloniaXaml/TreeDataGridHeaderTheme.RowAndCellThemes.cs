/*
 * Builds Avalonia control themes for tree data grid rows, checkbox cells and toggle buttons, each
 * from a static Build method that takes the caller's service provider. Every builder creates its
 * own XAML context, walks a parent stack with paired PushParent/PopParent calls, and hands nested
 * markup extensions the property they are providing for. Templates are not built up front: each
 * ControlTemplate holds a deferred factory that calls a nested template builder, such as
 * RowTemplateBuilder.Build, when the template is applied. Styles inside the themes reach into
 * those templates by element type and name.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;

namespace CompiledAvaloniaXaml
{
    public partial class TreeDataGridHeaderTheme
    {
        /// <summary>
        /// Produces the ControlTheme for TreeDataGridRow: default brushes and sizes, a hand cursor,
        /// a deferred template, and a selected-state style that recolours the template's border.
        /// </summary>
        private class RowThemeBuilder
        {
            /// <summary>
            /// Returns a new theme on each call, so theme objects are not shared between callers.
            /// </summary>
            public static object Build(IServiceProvider serviceProvider)
            {
                // The context carries the shared resources and the resource URI, so dynamic
                // resource lookups and relative references resolve against this dictionary.
                var context = new XamlIlContext.Context<ResourceDictionary>(serviceProvider, new object[] { SharedResources.Singleton }, "avares://Semi.Avalonia.TreeDataGrid/TreeDataGrid.axaml");
                // The root object provider is optional; without one, RootObject is left unset and
                // lookups rely on the rest of the context.
                if (serviceProvider?.GetService(typeof(IRootObjectProvider)) is IRootObjectProvider rootProvider)
                {
                    context.RootObject = (ResourceDictionary)rootProvider.RootObject;
                }

                var theme = new ControlTheme();
                // The theme stays on the parent stack for the whole build and is popped last, just
                // before it is returned, so markup extensions evaluated in between see it as their
                // ancestor.
                context.PushParent(theme);
                theme.TargetType = typeof(TreeDataGridRow);
                // The alpha byte of this ARGB value is zero, so the default row background is a
                // transparent brush rather than null.
                theme.Add(new Setter
                {
                    Property = TemplatedControl.BackgroundProperty,
                    Value = new ImmutableSolidColorBrush(0x00FFFFFFu),
                });

                var cornerRadiusSetter = new Setter();
                context.PushParent(cornerRadiusSetter);
                cornerRadiusSetter.Property = TemplatedControl.CornerRadiusProperty;
                // The extension needs to know it is filling Setter.Value; the target is cleared
                // right after so the next extension does not inherit a stale target.
                context.ProvideTargetProperty = XamlIlHelpers.GetValueProperty();
                // A dynamic resource is resolved later and updates on resource or theme changes,
                // rather than being captured once here.
                cornerRadiusSetter.Value = new DynamicResourceExtension("TreeDataGridRowCornerRadius").ProvideValue(context);
                context.ProvideTargetProperty = null;
                context.PopParent();
                theme.Add(cornerRadiusSetter);

                var minHeightSetter = new Setter();
                context.PushParent(minHeightSetter);
                minHeightSetter.Property = Layoutable.MinHeightProperty;
                context.ProvideTargetProperty = XamlIlHelpers.GetValueProperty();
                // Same pattern as the corner radius: push the setter, point the target at Value,
                // resolve the resource key, then clear and pop before adding.
                minHeightSetter.Value = new DynamicResourceExtension("TreeDataGridRowMinHeight").ProvideValue(context);
                context.ProvideTargetProperty = null;
                context.PopParent();
                theme.Add(minHeightSetter);

                theme.Add(new Setter
                {
                    Property = InputElement.CursorProperty,
                    Value = new Cursor(StandardCursorType.Hand),
                });

                var templateSetter = new Setter();
                context.PushParent(templateSetter);
                templateSetter.Property = TemplatedControl.TemplateProperty;
                var template = new ControlTemplate();
                context.PushParent(template);
                // The factory runs RowTemplateBuilder.Build each time the template is applied, so
                // every row gets its own Panel tree; the current context is passed so that build
                // can reach this one's services.
                template.Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<Control>(RowTemplateBuilder.Build, context);
                context.PopParent();
                templateSetter.Value = template;
                context.PopParent();
                theme.Add(templateSetter);

                var selectedStyle = new Style();
                context.PushParent(selectedStyle);
                // Read inside out: the row itself, when it has the :selected pseudo-class, then
                // into its template, a Border, named RowBorder, which matches the border created
                // in RowTemplateBuilder.
                selectedStyle.Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.Class(Selectors.Nesting(null), ":selected")), typeof(Border)), "RowBorder");
                var selectedBackgroundSetter = new Setter();
                context.PushParent(selectedBackgroundSetter);
                selectedBackgroundSetter.Property = Border.BackgroundProperty;
                context.ProvideTargetProperty = XamlIlHelpers.GetValueProperty();
                // The selected row reuses the cell selected-background resource key rather than a
                // row-specific one.
                selectedBackgroundSetter.Value = new DynamicResourceExtension("TreeDataGridCellSelectedBackground").ProvideValue(context);
                context.ProvideTargetProperty = null;
                context.PopParent();
                selectedStyle.Add(selectedBackgroundSetter);
                context.PopParent();
                theme.Add(selectedStyle);

                // Pops the theme itself, balancing the push made right after it was created.
                context.PopParent();
                return theme;
            }

            /// <summary>
            /// Builds the visual tree of one row: a Panel holding a background border and, on top
            /// of it, the cells presenter.
            /// </summary>
            private class RowTemplateBuilder
            {
                public static object Build(IServiceProvider serviceProvider)
                {
                    var context = new XamlIlContext.Context<ResourceDictionary>(serviceProvider, new object[] { SharedResources.Singleton }, "avares://Semi.Avalonia.TreeDataGrid/TreeDataGrid.axaml");
                    if (serviceProvider?.GetService(typeof(IRootObjectProvider)) is IRootObjectProvider rootProvider)
                    {
                        context.RootObject = (ResourceDictionary)rootProvider.RootObject;
                    }

                    var panel = new Panel();
                    // The panel is the root of the returned tree, so it is recorded as the
                    // context's intermediate root before any children are added.
                    context.IntermediateRoot = panel;
                    ((ISupportInitialize)panel).BeginInit();
                    context.PushParent(panel);

                    // Panel children draw in insertion order, so adding the border first keeps it
                    // behind the cells presenter.
                    var rowBorder = new Border();
                    ((ISupportInitialize)rowBorder).BeginInit();
                    panel.Children.Add(rowBorder);
                    context.PushParent(rowBorder);
                    rowBorder.Name = "RowBorder";
                    // Registering the name in the context's name scope, alongside setting Name,
                    // makes the border findable by the RowBorder name that the selected style
                    // selector uses.
                    context.AvaloniaNameScope.Register("RowBorder", rowBorder);
                    context.ProvideTargetProperty = Layoutable.MarginProperty;
                    // With the target set to Margin, the dynamic resource extension yields a
                    // binding, so the margin is bound rather than assigned and follows resource
                    // changes.
                    IBinding margin = new DynamicResourceExtension("TreeDataGridRowMargin").ProvideValue(context);
                    context.ProvideTargetProperty = null;
                    AvaloniaObjectExtensions.Bind(rowBorder, Layoutable.MarginProperty, margin);
                    // Template priority lets values from styles or the row's own settings take
                    // precedence over these stretch alignments.
                    rowBorder.SetValue(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Stretch, BindingPriority.Template);
                    rowBorder.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Stretch, BindingPriority.Template);
                    // These template bindings copy the row's Background, BorderBrush,
                    // BorderThickness and CornerRadius onto the border, so theme setters on the
                    // row, such as the transparent background and the resource corner radius, show
                    // up on this element.
                    AvaloniaObjectExtensions.Bind(rowBorder, Border.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty).ProvideValue());
                    AvaloniaObjectExtensions.Bind(rowBorder, Border.BorderBrushProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty).ProvideValue());
                    AvaloniaObjectExtensions.Bind(rowBorder, Border.BorderThicknessProperty, new TemplateBinding(TemplatedControl.BorderThicknessProperty).ProvideValue());
                    AvaloniaObjectExtensions.Bind(rowBorder, Border.CornerRadiusProperty, new TemplateBinding(TemplatedControl.CornerRadiusProperty).ProvideValue());
                    // Each element's EndInit follows its PopParent, after every property and
                    // binding is in place, so initialization completes child first and the panel
                    // last.
                    context.PopParent();
                    ((ISupportInitialize)rowBorder).EndInit();

                    // The presenter is registered under PART_CellsPresenter in the template's name
                    // scope so it can be found by that name.
                    var cellsPresenter = new TreeDataGridCellsPresenter();
                    ((ISupportInitialize)cellsPresenter).BeginInit();
                    panel.Children.Add(cellsPresenter);
                    cellsPresenter.Name = "PART_CellsPresenter";
                    context.AvaloniaNameScope.Register("PART_CellsPresenter", cellsPresenter);
                    // The presenter's element factory and items come from the row: its Columns
                    // list becomes the presenter's items.
                    AvaloniaObjectExtensions.Bind(cellsPresenter, TreeDataGridPresenterBase<Avalonia.Controls.Models.TreeDataGrid.IColumn>.ElementFactoryProperty, new TemplateBinding(TreeDataGridRow.ElementFactoryProperty).ProvideValue());
                    AvaloniaObjectExtensions.Bind(cellsPresenter, TreeDataGridPresenterBase<Avalonia.Controls.Models.TreeDataGrid.IColumn>.ItemsProperty, new TemplateBinding(TreeDataGridRow.ColumnsProperty).ProvideValue());
                    // Rows is passed through unchanged from the row to the presenter.
                    AvaloniaObjectExtensions.Bind(cellsPresenter, TreeDataGridCellsPresenter.RowsProperty, new TemplateBinding(TreeDataGridRow.RowsProperty).ProvideValue());
                    ((ISupportInitialize)cellsPresenter).EndInit();

                    context.PopParent();
                    ((ISupportInitialize)panel).EndInit();
                    // Returned after EndInit, so the caller receives a fully initialized tree.
                    return panel;
                }
            }
        }

        /// <summary>
        /// Produces the ControlTheme for TreeDataGridCheckBoxCell: fixed padding and a deferred
        /// template built by CheckBoxCellTemplateBuilder.
        /// </summary>
        private class CheckBoxCellThemeBuilder
        {
            public static object Build(IServiceProvider serviceProvider)
            {
                var context = new XamlIlContext.Context<ResourceDictionary>(serviceProvider, new object[] { SharedResources.Singleton }, "avares://Semi.Avalonia.TreeDataGrid/TreeDataGrid.axaml");
                if (serviceProvider?.GetService(typeof(IRootObjectProvider)) is IRootObjectProvider rootProvider)
                {
                    context.RootObject = (ResourceDictionary)rootProvider.RootObject;
                }

                var theme = new ControlTheme();
                context.PushParent(theme);
                theme.TargetType = typeof(TreeDataGridCheckBoxCell);
                // Thickness takes left, top, right, bottom, so this gives 4 units of horizontal
                // and 2 of vertical padding.
                theme.Add(new Setter
                {
                    Property = TemplatedControl.PaddingProperty,
                    Value = new Thickness(4, 2, 4, 2),
                });

                var templateSetter = new Setter();
                context.PushParent(templateSetter);
                templateSetter.Property = TemplatedControl.TemplateProperty;
                var template = new ControlTemplate();
                context.PushParent(template);
                // As with rows, each applied template gets a fresh Border and CheckBox from
                // CheckBoxCellTemplateBuilder.Build.
                template.Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<Control>(CheckBoxCellTemplateBuilder.Build, context);
                context.PopParent();
                templateSetter.Value = template;
                context.PopParent();
                theme.Add(templateSetter);

                context.PopParent();
                return theme;
            }

            /// <summary>
            /// Builds a cell's tree: a Border named CellBorder that mirrors the cell's padding and
            /// chrome, wrapping one CheckBox.
            /// </summary>
            private class CheckBoxCellTemplateBuilder
            {
                public static object Build(IServiceProvider serviceProvider)
                {
                    var context = new XamlIlContext.Context<ResourceDictionary>(serviceProvider, new object[] { SharedResources.Singleton }, "avares://Semi.Avalonia.TreeDataGrid/TreeDataGrid.axaml");
                    if (serviceProvider?.GetService(typeof(IRootObjectProvider)) is IRootObjectProvider rootProvider)
                    {
                        context.RootObject = (ResourceDictionary)rootProvider.RootObject;
                    }

                    var cellBorder = new Border();
                    context.IntermediateRoot = cellBorder;
                    ((ISupportInitialize)cellBorder).BeginInit();
                    context.PushParent(cellBorder);
                    cellBorder.Name = "CellBorder";
                    context.AvaloniaNameScope.Register("CellBorder", cellBorder);
                    // Border derives from Decorator, so the cell's Padding is applied through
                    // Decorator.PaddingProperty.
                    AvaloniaObjectExtensions.Bind(cellBorder, Decorator.PaddingProperty, new TemplateBinding(TemplatedControl.PaddingProperty).ProvideValue());
                    AvaloniaObjectExtensions.Bind(cellBorder, Border.BackgroundProperty, new TemplateBinding(TemplatedControl.BackgroundProperty).ProvideValue());
                    AvaloniaObjectExtensions.Bind(cellBorder, Border.BorderBrushProperty, new TemplateBinding(TemplatedControl.BorderBrushProperty).ProvideValue());
                    AvaloniaObjectExtensions.Bind(cellBorder, Border.BorderThicknessProperty, new TemplateBinding(TemplatedControl.BorderThicknessProperty).ProvideValue());
                    AvaloniaObjectExtensions.Bind(cellBorder, Border.CornerRadiusProperty, new TemplateBinding(TemplatedControl.CornerRadiusProperty).ProvideValue());

                    var checkBox = new CheckBox();
                    ((ISupportInitialize)checkBox).BeginInit();
                    // The checkbox becomes the border's single child before its own properties are
                    // set, so it is already attached while bindings are created.
                    cellBorder.Child = checkBox;
                    context.PushParent(checkBox);
                    // Horizontal alignment follows the cell, while vertical alignment is fixed to
                    // center below.
                    AvaloniaObjectExtensions.Bind(checkBox, Layoutable.HorizontalAlignmentProperty, new TemplateBinding(Layoutable.HorizontalAlignmentProperty).ProvideValue());
                    checkBox.SetValue(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
                    // TwoWay lets a user toggle write back to the cell's Value; without it the
                    // checkbox would only display the value.
                    AvaloniaObjectExtensions.Bind(checkBox, ToggleButton.IsCheckedProperty, new TemplateBinding(TreeDataGridCheckBoxCell.ValueProperty) { Mode = BindingMode.TwoWay }.ProvideValue());

                    // The leading "!" negates the bound value, so IsEnabled is the inverse of the
                    // cell's IsReadOnly: IsReadOnly true gives a disabled checkbox, false an
                    // enabled one.
                    var isEnabledBinding = new ReflectionBindingExtension("!IsReadOnly");
                    context.PushParent(isEnabledBinding);
                    // The nested RelativeSource extension is evaluated with the binding on the
                    // parent stack and its target set to RelativeSource, so the path is read from
                    // the templated cell, not from the checkbox's data context.
                    context.ProvideTargetProperty = XamlIlHelpers.GetRelativeSourceProperty();
                    isEnabledBinding.RelativeSource = new RelativeSourceExtension(RelativeSourceMode.TemplatedParent).ProvideValue(context);
                    context.ProvideTargetProperty = null;
                    context.PopParent();
                    // The binding object is only materialized here, with IsEnabled as its target,
                    // after its relative source has been assigned.
                    context.ProvideTargetProperty = InputElement.IsEnabledProperty;
                    IBinding isEnabled = isEnabledBinding.ProvideValue(context);
                    context.ProvideTargetProperty = null;
                    AvaloniaObjectExtensions.Bind(checkBox, InputElement.IsEnabledProperty, isEnabled);

                    // IsThreeState follows the cell, so the checkbox shows an indeterminate state
                    // only when the cell allows it.
                    AvaloniaObjectExtensions.Bind(checkBox, ToggleButton.IsThreeStateProperty, new TemplateBinding(TreeDataGridCheckBoxCell.IsThreeStateProperty).ProvideValue());

                    context.ProvideTargetProperty = StyledElement.ThemeProperty;
                    // The checkbox theme is a dynamic resource keyed SimpleCheckBox, bound to
                    // Theme so it replaces the default checkbox theme and updates if the resource
                    // changes.
                    IBinding checkBoxTheme = new DynamicResourceExtension("SimpleCheckBox").ProvideValue(context);
                    context.ProvideTargetProperty = null;
                    AvaloniaObjectExtensions.Bind(checkBox, StyledElement.ThemeProperty, checkBoxTheme);
                    context.PopParent();
                    ((ISupportInitialize)checkBox).EndInit();

                    context.PopParent();
                    ((ISupportInitialize)cellBorder).EndInit();
                    // The border is returned as the template root after its child and bindings are
                    // complete.
                    return cellBorder;
                }
            }
        }

        private partial class ToggleButtonThemeBuilder
        {
            /// <summary>
            /// Produces a ControlTheme for ToggleButton with a header foreground, a deferred
            /// template from ToggleTemplateBuilder.Build, and a checked-state rotation of the
            /// chevron icon.
            /// </summary>
            public static object Build(IServiceProvider serviceProvider)
            {
                var context = new XamlIlContext.Context<ResourceDictionary>(serviceProvider, new object[] { SharedResources.Singleton }, "avares://Semi.Avalonia.TreeDataGrid/TreeDataGrid.axaml");
                if (serviceProvider?.GetService(typeof(IRootObjectProvider)) is IRootObjectProvider rootProvider)
                {
                    context.RootObject = (ResourceDictionary)rootProvider.RootObject;
                }

                var theme = new ControlTheme();
                context.PushParent(theme);
                theme.TargetType = typeof(ToggleButton);

                var foregroundSetter = new Setter();
                context.PushParent(foregroundSetter);
                foregroundSetter.Property = TemplatedControl.ForegroundProperty;
                context.ProvideTargetProperty = XamlIlHelpers.GetValueProperty();
                // The foreground uses the column header resource key, tying the toggle's text
                // colour to header styling.
                foregroundSetter.Value = new DynamicResourceExtension("TreeDataGridColumnHeaderForeground").ProvideValue(context);
                context.ProvideTargetProperty = null;
                context.PopParent();
                theme.Add(foregroundSetter);

                var templateSetter = new Setter();
                context.PushParent(templateSetter);
                templateSetter.Property = TemplatedControl.TemplateProperty;
                var template = new ControlTemplate();
                context.PushParent(template);
                // ToggleTemplateBuilder.Build runs on each template application, producing a
                // separate tree per toggle button.
                template.Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<Control>(ToggleTemplateBuilder.Build, context);
                context.PopParent();
                templateSetter.Value = template;
                context.PopParent();
                theme.Add(templateSetter);

                var checkedStyle = new Style();
                context.PushParent(checkedStyle);
                // Matches a PathIcon named ChevronPath inside the template of a toggle button that
                // has the :checked pseudo-class.
                checkedStyle.Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.Class(Selectors.Nesting(null), ":checked")), typeof(PathIcon)), "ChevronPath");
                var rotateSetter = new Setter();
                context.PushParent(rotateSetter);
                rotateSetter.Property = Visual.RenderTransformProperty;
                // The transform string is parsed with the invariant culture, so the result does
                // not depend on the user's locale; a checked toggle turns the chevron by 90
                // degrees, and unchecking removes the style and restores the icon's own transform.
                rotateSetter.Value = (ITransform)new TransformConverter().ConvertFrom((ITypeDescriptorContext)context, CultureInfo.InvariantCulture, "rotate(90deg)");
                context.PopParent();
                checkedStyle.Add(rotateSetter);
                context.PopParent();
                theme.Add(checkedStyle);

                // Final pop balances the theme's push; the theme is then returned to the caller.
                context.PopParent();
                return theme;
            }
        }
    }
}
