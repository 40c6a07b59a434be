using System.Reflection;
using Avalonia;
using Avalonia.Headless;
using ReactiveUI.Avalonia;

[assembly: AvaloniaTestApplication(typeof(Sync.Tests.TestApp))]
// One App for all tests, so its start runs once, with nothing saved.
[assembly: AvaloniaTestIsolation(AvaloniaTestIsolationLevel.PerAssembly)]

namespace Sync.Tests;

/// <summary>
/// Runs Sync's own App headless, as Program builds it, against the API stand-in on localhost.
/// Sync.ini goes to a temp file; it says the database is installed, since SQL Server is absent.
/// </summary>
public static class TestApp
{
    public const string Servidor = "http://localhost:5081";

    public static AppBuilder BuildAvaloniaApp()
    {
        var ini = Path.Combine(Path.GetTempPath(), $"Sync-{Guid.NewGuid():N}.ini");
        File.WriteAllText(ini, $"Instalado::True{Environment.NewLine}");
        typeof(Preferencias).GetField("_Archivo", BindingFlags.NonPublic | BindingFlags.Static)!.SetValue(null, ini);
        SyncApi.Servidor.Iniciar(Servidor + "/", Path.Combine(AppContext.BaseDirectory, "usuarios.json"));
        return AppBuilder.Configure<App>().UseReactiveUI(_ => { }).UseHeadless(new AvaloniaHeadlessPlatformOptions());
    }
}
