/*
 * Backs the sign-in window: it holds the server, user, password and remember fields, restores them
 * from Preferencias when a remember entry exists, and runs the login sequence through
 * AccederCommand. AccederAsync hides the window, checks the API version, signs in through
 * SeguridadServicio, saves or clears the remembered fields, tests the database, creates the Sync
 * table and trigger on first run, then closes the window and runs App's monitor command. Each
 * failure path shows the window again and reports the error in a dialog owned by it. SalirCommand
 * exits the app only while no session exists.
 */
using Avalonia;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MsBox.Avalonia;
using MsBox.Avalonia.Enums;
using ReactiveUI;
using Sync.Clases;
using Sync.Views;
using Avalonia.Input;
using Avalonia.Controls;
using System.Windows.Input;

namespace Sync.ViewModels
{
    public partial class AccederViewModel : ObservableObject
    {
        /// <summary>
        /// Resolved once in the constructor; the rest of the class uses it without a null check, so
        /// it relies on Application.Current being an App.
        /// </summary>
        App _App;

        /// <summary>
        /// Optional in the constructor, but AccederAsync hides, shows and parents its dialogs on
        /// it, so signing in needs a window passed in.
        /// </summary>
        Window ?_window;

        [ObservableProperty] 
        string _servidor = string.Empty;

        [ObservableProperty]
        string _usuario = string.Empty;

        [ObservableProperty]
        string _clave = string.Empty;

        [ObservableProperty]
        bool _recordar;

        public AccederViewModel(Window ?window = null)
        {
            _App = Application.Current as App;
            _window = window;
            
            AccederCommand = new AsyncRelayCommand(AccederAsync);
            SalirCommand = new RelayCommand(Salir);

            // Whether a Recordar entry exists, not its value, decides if the saved server, user
            // and password are loaded; each is cast to string.
            if (Preferencias.Leer("Recordar") != null) {
                Recordar = true;
                Servidor = (string)Preferencias.Leer("Servidor");
                Usuario = (string)Preferencias.Leer("Usuario");
                Clave = (string)Preferencias.Leer("Clave");
            }
        }

        public ICommand AccederCommand { get; }
        public ICommand SalirCommand { get; }

        private async Task AccederAsync()
        {
            // Only exceptions thrown before Version returns reach this catch; the callbacks below
            // are separate async delegates and report their own errors.
            try
            {
                // Validar campos
                if (string.IsNullOrWhiteSpace(Servidor) || 
                    string.IsNullOrWhiteSpace(Usuario) || 
                    string.IsNullOrWhiteSpace(Clave))
                {
                    await MessageBoxManager
                        .GetMessageBoxStandard("Error", 
                        "Por favor, complete todos los campos",
                        ButtonEnum.Ok,
                        icon : Icon.Error,
                        windowStartupLocation : WindowStartupLocation.CenterScreen)
                        .ShowWindowDialogAsync(_window!);
                    return;
                }

                // A new Api is built from the typed server on each attempt, replacing whatever App
                // held before.
                _App.api = new Api(Servidor, 2);

                // The window stays hidden while the calls run; each error path below shows it
                // again before its dialog, because the dialog is owned by this window.
                _window.Hide();

                _App.api.Version(async respuesta =>
                {
                    // Only a 200 reply leads on to the sign-in call.
                    if (respuesta.Codigo == 200) // Versión
                    {
                        // Acceder
                        SeguridadServicio.Acceder(new Par<string, string>(Usuario, Clave), async e =>
                        {
                            // 201 means the sign-in succeeded and Datos carries the session; any
                            // other code shows Datos as the error text.
                            if (e.Codigo == 201)
                            {
                                _App._Sesion = e.Datos;

                                Clases.Base _Dbs = new(_App.Cnstr());

                                if(Recordar)
                                {
                                    Preferencias.Guardar("Servidor", Servidor);
                                    Preferencias.Guardar("Usuario", Usuario);
                                    Preferencias.Guardar("Clave", Clave);
                                    Preferencias.Guardar("Recordar", true);
                                }
                                else
                                {
                                    // Servidor is not removed here; it stays stored, but the
                                    // constructor reads it only when Recordar exists.
                                    Preferencias.Eliminar("Recordar");
                                    Preferencias.Eliminar("Usuario");
                                    Preferencias.Eliminar("Clave");
                                }

                                // Probar returns an empty string on success; any other text is
                                // shown as the error, and the session is dropped so Salir can exit
                                // again.
                                var txt = await _Dbs.Probar();
                                if (txt != string.Empty) {
                                    _window.Show();
                                    await MessageBoxManager
                                            .GetMessageBoxStandard("Error", 
                                            txt, ButtonEnum.Ok, Icon.Error,
                                            windowStartupLocation : WindowStartupLocation.CenterScreen)
                                            .ShowWindowDialogAsync(_window);
                                    _App._Sesion = null;
                                    return;
                                }

                                // First-run setup: creates the Sync table keyed by AutoNumSuc and
                                // a trigger on Facturas, then stores Instalado so later logins
                                // skip both commands.
                                if(!Preferencias.Instalado())
                                {
                                    await _Dbs.EjecutarComandoAsync(@"
                                        CREATE TABLE [dbo].[Sync](
                                            [AutoNumSuc] [varchar](14) NOT NULL,
                                            [Fecha] [datetime] NULL,
                                            [FUM] [datetime] NULL,
                                            [Mensaje] [nvarchar](max) NULL,
                                            PRIMARY KEY CLUSTERED 
                                            (
                                                [AutoNumSuc] ASC
                                            ) WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                                        ) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]
                                        "
                                    );

                                    // After any update to Facturas, the trigger deletes the Sync
                                    // rows whose AutoNumSuc matches the updated rows.
                                    await _Dbs.EjecutarComandoAsync(@"
                                        CREATE TRIGGER [dbo].[TR_ResyncANS]
                                        ON [dbo].[Facturas]
                                        AFTER UPDATE
                                        AS
                                        BEGIN
                                            -- Cambio la transaccion
                                            DELETE S
                                            FROM Sync S
                                            INNER JOIN inserted Alta ON S.AutoNumSuc = Alta.AutoNumSuc;
                                        END
                                    ");

                                    Preferencias.Guardar("Instalado", true);                                    
                                }

                                // Hands the session's access value to the Api before the window
                                // closes and App's monitor command runs.
                                _App.api.Acceso(_App._Sesion.Acceso);

                                _window.Close();

                                _App.MonitorCmd.Execute(null);
                            }
                            else
                            {
                                _window.Show();
                                await MessageBoxManager
                                        .GetMessageBoxStandard("Error", 
                                        e.Datos.ToString(), ButtonEnum.Ok, Icon.Error,
                                        windowStartupLocation : WindowStartupLocation.CenterScreen)
                                        .ShowWindowDialogAsync(_window);
                            }
                        }, async ex =>
                        {
                            // Error callback of the sign-in call; its Datos is shown as the
                            // message.
                            _window.Show();
                            await MessageBoxManager
                                .GetMessageBoxStandard("Error", 
                                ex.Datos,
                                ButtonEnum.Ok, Icon.Error,
                                windowStartupLocation : WindowStartupLocation.CenterScreen)
                                .ShowWindowDialogAsync(_window);
                        });
                    }
                }, async ex =>
                {
                    // Error callback of the version check; the message points the user at the
                    // server address.
                    _window.Show();
                    await MessageBoxManager
                        .GetMessageBoxStandard("Error", 
                        "Verifique la ruta API: (" + ex.Datos + ")", 
                        ButtonEnum.Ok, 
                        Icon.Error,
                        windowStartupLocation : WindowStartupLocation.CenterScreen)
                        .ShowWindowDialogAsync(_window);
                });
            }
            catch (Exception ex)
            {
                _window.Show();
                await MessageBoxManager
                    .GetMessageBoxStandard("Error", 
                    "Error al acceder: " + ex.Message,
                    ButtonEnum.Ok, Icon.Error,
                    windowStartupLocation : WindowStartupLocation.CenterScreen)
                    .ShowWindowDialogAsync(_window);
            }
        }

        private void Salir()
        {
            // Exits only while no session is set, so it does nothing once sign-in has succeeded.
            if (Application.Current is App app && app._Sesion == null)
                app.SalirCmd.Execute(null);
        }
    }
}
