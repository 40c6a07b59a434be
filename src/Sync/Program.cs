using Avalonia;
using Avalonia.Controls;
using ReactiveUI.Avalonia;

namespace Sync;

internal static class Program
{
    // The program lives in the tray: closing its windows does not end it, only Salir does.
    [STAThread]
    public static void Main(string[] args) =>
        BuildAvaloniaApp().StartWithClassicDesktopLifetime(args, ShutdownMode.OnExplicitShutdown);

    public static AppBuilder BuildAvaloniaApp() =>
        AppBuilder.Configure<App>().UsePlatformDetect().UseReactiveUI(_ => { }).LogToTextWriter(Console.Out);
}
