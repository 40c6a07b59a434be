using Avalonia;
using Avalonia.Headless;
using Semi.Avalonia;
using Semi.Avalonia.DataGrid;

[assembly: AvaloniaTestApplication(typeof(Semi.Tests.TestApp))]

namespace Semi.Tests;

public class TestApp : Application
{
    public override void Initialize()
    {
        Styles.Add(new SemiTheme());
        Styles.Add(new DataGridSemiTheme());
    }

    public static AppBuilder BuildAvaloniaApp() =>
        AppBuilder.Configure<TestApp>().UseHeadless(new AvaloniaHeadlessPlatformOptions());
}
