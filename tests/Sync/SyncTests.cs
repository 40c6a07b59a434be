/*
 * Drives the real App headless through start-up, sign-in, remember-me start, the monitor's start
 * and stop, and the settings files and window, checking windows, view-model state and saved
 * preferences. All tests share one App instance, so its session and window fields, the
 * Preferencias store and the static values in Utils carry over between tests, and several tests
 * reset them before acting. Until polls a condition while pumping the dispatcher. Mensaje reads
 * and closes the dialog a window opens, and Acceder fills the sign-in form, runs its command and
 * hands back that dialog's text.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Sync.ViewModels;
using Sync.Views;
using Xunit;

namespace Sync.Tests;

public class SyncTests
{
    static App Sync => (App)Application.Current!;

    static async Task Until(Func<bool> condicion)
    {
        // Running the dispatcher's queued jobs on each pass lets UI-thread work advance while the
        // test waits; 600 passes of 25 ms give about 15 seconds.
        for (var i = 0; i < 600 && !condicion(); i++)
        {
            Dispatcher.UIThread.RunJobs();
            await Task.Delay(25);
        }
        // Checked once more, so a condition still false after the last pass fails the test instead
        // of returning quietly.
        Assert.True(condicion());
    }

    /// <summary>Waits for the message box the window opens, closes it and gives its text.</summary>
    static async Task<string> Mensaje(Window window)
    {
        await Until(() => window.OwnedWindows.Count > 0);
        // Only the first owned window is read, so a caller expects one dialog open at a time.
        var dialogo = window.OwnedWindows[0];
        // Texts from TextBlocks, then TextBoxes, are joined with single spaces, so a caller's
        // Contains can match a phrase held in either kind of control.
        var texto = string.Join(" ", dialogo.GetVisualDescendants().OfType<TextBlock>().Select(t => t.Text)
            .Concat(dialogo.GetVisualDescendants().OfType<TextBox>().Select(t => t.Text)));
        dialogo.Close();
        // Running jobs after Close lets the close work posted to the dispatcher finish before the
        // caller goes on.
        Dispatcher.UIThread.RunJobs();
        return texto;
    }

    static async Task<string> Acceder(AccederWindow window, string usuario, string clave, bool recordar = false)
    {
        var vm = (AccederViewModel)window.DataContext!;
        // Every call points the form at TestApp.Servidor, the address the API is started on in the
        // test setup.
        vm.Servidor = TestApp.Servidor;
        vm.Usuario = usuario;
        vm.Clave = clave;
        vm.Recordar = recordar;
        // The command's outcome comes back only as a dialog, which Mensaje waits for.
        vm.AccederCommand.Execute(null);
        return await Mensaje(window);
    }

    /// <summary>Starts the program again with the user that remember me saved.</summary>
    static async Task IniciarRecordado()
    {
        Preferencias.Guardar("Servidor", TestApp.Servidor);
        Preferencias.Guardar("Usuario", "demo");
        Preferencias.Guardar("Clave", "demo123");
        // Clearing the session first makes the wait below succeed only on the session this restart
        // creates.
        Sync._Sesion = null!;
        // The log is keyed by the second, so an earlier sign-in's line is cleared first.
        Utils.LimpiarHistorial();
        // Calls the App's start-up method again, so program start is replayed with the saved
        // values.
        Sync.OnFrameworkInitializationCompleted();
        await Until(() => Sync._Sesion != null);
    }

    [AvaloniaFact]
    public async Task Start_WithNothingSaved_OpensTheSignInWindow()
    {
        await Until(() => Sync._AccederWindow?.IsVisible == true);
        // Only the window and the api object are checked; no sign-in is attempted.
        Assert.NotNull(Sync.api);
    }

    [AvaloniaFact]
    public async Task SignIn_WithAnEmptyField_AsksForAllFields()
    {
        var window = new AccederWindow();
        window.Show();
        // One empty field, the password, is enough to bring the all-fields message.
        Assert.Contains("Por favor, complete todos los campos", await Acceder(window, "demo", ""));
    }

    [AvaloniaFact]
    public async Task SignIn_WithAWrongPassword_ShowsTheServersMessage()
    {
        var window = new AccederWindow();
        window.Show();
        Assert.Contains("Usuario o contraseña incorrectos", await Acceder(window, "demo", "mala"));
        // A refused sign-in leaves the sign-in window open.
        Assert.True(window.IsVisible);
    }

    [AvaloniaFact]
    public async Task SignIn_WithTheRightPassword_RemembersIt_AndStopsAtTheDatabasesMessage()
    {
        Sync._MonitorWindow?.Close();
        // Clearing the monitor reference lets the later null check show this sign-in opened none.
        Sync._MonitorWindow = null!;
        var window = new AccederWindow();
        window.Show();
        // SQL Server is absent, so the connection test's message shows and the window stays.
        Assert.Contains("conex", await Acceder(window, "demo", "demo123", recordar: true));
        Assert.True(window.IsVisible);
        Assert.Null(Sync._Sesion);
        Assert.Null(Sync._MonitorWindow);
        // Remember me saved the password and the Recordar flag even though the sign-in stopped at
        // the database step.
        Assert.Equal("demo123", Preferencias.Leer("Clave"));
        Assert.NotNull(Preferencias.Leer("Recordar"));

        // Signing in without Recordarme forgets the saved user and password.
        await Acceder(window, "demo", "demo123");
        Assert.Null(Preferencias.Leer("Recordar"));
        Assert.Null(Preferencias.Leer("Usuario"));
        Assert.Null(Preferencias.Leer("Clave"));
    }

    [AvaloniaFact]
    public async Task Start_WithARememberedUser_SignsInWithoutTheSignInWindow()
    {
        // Kept so the test can tell whether a new sign-in window opens.
        var acceder = Sync._AccederWindow;
        await IniciarRecordado();
        Assert.Equal("Sucursal Centro", Sync._Sesion.Titular);
        // The same instance means the remembered start opened no sign-in window of its own.
        Assert.Same(acceder, Sync._AccederWindow);

        // With the server down, the sign-in window opens with the reason.
        Preferencias.Guardar("Servidor", "http://localhost:1");
        Sync._Sesion = null!;
        Sync.OnFrameworkInitializationCompleted();
        await Until(() => Sync._AccederWindow != acceder && Sync._AccederWindow?.IsVisible == true);
        // Only the presence of some message is checked, not its wording.
        Assert.NotEmpty(await Mensaje(Sync._AccederWindow!));
        Assert.Null(Sync._Sesion);
    }

    [AvaloniaFact]
    public async Task Estado_FlipsStartAndStop_AndStoppingShowsTheClosedMonitorAgain()
    {
        await IniciarRecordado();
        Sync._MonitorWindow?.Close();
        Sync._MonitorWindow = null!;
        // A fresh monitor from MonitorCmd makes the window and its view model belong to this test.
        Sync.MonitorCmd.Execute(null);
        var window = Sync._MonitorWindow!;
        var monitor = (MonitorViewModel)window.DataContext!;

        // The monitor lists the App's log, and shows it empty once new parameters clear it.
        var lista = window.GetVisualDescendants().OfType<ListBox>().Single();
        await Until(() => lista.Items.OfType<KeyValuePair<string, string>>()
            .Any(l => l.Value == "Sesión iniciada por: Sucursal Centro"));
        Utils.LimpiarHistorial();
        await Until(() => lista.ItemCount == 0);

        // Starting flips the labels to Detener and Cerrar and stores the Reiniciar preference.
        monitor.EstadoCmd.Execute(null);
        await Until(() => monitor.Estado == "Detener" && monitor.Cerrar == "Cerrar");
        Assert.NotNull(Preferencias.Leer("Reiniciar"));
        // While running, Cerrar only puts the monitor away.
        monitor.CerrarCmd.Execute(null);
        Assert.False(window.IsVisible);

        // Stopping through the App's command rather than the monitor's shows both drive the same
        // state: labels return to Iniciar and Salir, the hidden monitor shows again and Reiniciar
        // is removed.
        Sync.EstadoCmd.Execute(null);
        await Until(() => monitor.Estado == "Iniciar" && monitor.Cerrar == "Salir");
        Assert.True(window.IsVisible);
        Assert.Null(Preferencias.Leer("Reiniciar"));
    }

    [AvaloniaFact]
    public async Task Parameters_FromTheSharedFiles_LandInUtils()
    {
        // Both files are written into the shared CommonApplicationData folder, and the finally
        // block deletes them even when an assertion fails.
        var carpeta = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        var conexiones = Path.Combine(carpeta, "ConexionesBase.txt");
        var transacciones = Path.Combine(carpeta, "transacciones.txt");
        try
        {
            File.WriteAllText(conexiones, """{"conexionesBaseDatos":[{"nomConexion":"CatPruebas","baseDato":"x9Qz=="}]}""");
            File.WriteAllText(transacciones, """
                {"maestraPruebas":"MAESTRA_T","fechaPivote":"20250401","lapsusTransaic":15,"lapsusCatalogo":30,"manejaLapsus":true}
                """);
            // The loader writes into static fields of Utils, so each assertion reads what the
            // latest load left there.
            await ParametrosViewModel.CargarParametrosDesdeArchivoAsync();
            Assert.Equal("20250401", Utils.ParametrosPivote);
            Assert.Equal((15, 30, true), (Utils.LapsusProceso, Utils.LapsusCatalogos, Utils.ManejaLapsus));
            Assert.Equal("MAESTRA_T", Utils.DatabaseBase);
            // Decrypt refuses, so the stored value is kept.
            Assert.Equal("x9Qz==", Utils.ConexionesBase["CatPruebas"]);
            Assert.Equal("x9Qz==", Utils.CatPruebaDatabase);

            // A pivot that is no string keeps the default, and the rest of the file still counts.
            File.WriteAllText(transacciones, """{"maestraPruebas":"MAESTRA_N","fechaPivote":20250501,"lapsusTransaic":7}""");
            await ParametrosViewModel.CargarParametrosDesdeArchivoAsync();
            Assert.Equal(("MAESTRA_N", "20240101", 7), (Utils.DatabaseBase, Utils.ParametrosPivote, Utils.LapsusProceso));
            // Broken JSON still sets the database and the pivot.
            File.WriteAllText(transacciones, """{"maestraPruebas":"MAESTRA_X","fechaPivote":"20250601",""");
            await ParametrosViewModel.CargarParametrosDesdeArchivoAsync();
            // Both come back as the defaults PRUEBAS and 20240101, not the MAESTRA_X and 20250601
            // written in the truncated file.
            Assert.Equal(("PRUEBAS", "20240101"), (Utils.DatabaseBase, Utils.ParametrosPivote));
        }
        finally
        {
            File.Delete(conexiones);
            File.Delete(transacciones);
        }
    }

    [AvaloniaFact]
    public void Settings_RefuseASevenDigitPivot_AndSaveAGoodOne()
    {
        var window = new ParametrosWindow();
        window.Show();
        var vm = (ParametrosViewModel)window.DataContext!;
        var pivote = window.GetVisualDescendants().OfType<TextBox>().First(t => t.Name == "pivoteEdit");
        // The pivot box is found by name and the save button by the command it is bound to.
        var guardar = window.GetVisualDescendants().OfType<Button>().First(b => b.Command == vm.GuardarCommand);

        pivote.Text = "2024010";
        // Running jobs lets the binding and validation update before the button's enabled state is
        // read.
        Dispatcher.UIThread.RunJobs();
        Assert.False(guardar.IsEffectivelyEnabled);

        pivote.Text = "20250315";
        Dispatcher.UIThread.RunJobs();
        Assert.True(guardar.IsEffectivelyEnabled);
        vm.GuardarCommand.Execute(null);
        Assert.Equal("20250315", Utils.ParametrosPivote);
        Assert.False(window.IsVisible);
    }
}
