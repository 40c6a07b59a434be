using Avalonia;
using Avalonia.Headless;
using Semi.Avalonia.Demo;

[assembly: AvaloniaTestApplication(typeof(Semi.Tests.TestApp))]

namespace Semi.Tests;

/// <summary>Runs the tests headless inside the demo's own App, which brings SemiTheme and DataGridSemiTheme.</summary>
public static class TestApp
{
    public static AppBuilder BuildAvaloniaApp() =>
        AppBuilder.Configure<App>().UseHeadless(new AvaloniaHeadlessPlatformOptions());
}
