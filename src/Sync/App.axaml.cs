/*
 * App is the application object for a tray program that keeps a local sync process running. The
 * constructor registers a Windows scheduled task that relaunches the executable every minute, with
 * a policy that ignores new launches while one is already running. Once Avalonia is ready, startup
 * loads the parameters, builds the Api client from the saved server, and tries a silent login with
 * the stored user and key. The tray commands bind to this instance and depend on the _Sesion set
 * by that login. They toggle the started state, show windows or shut down. Tray icon visibility
 * changes go through the UI synchronization context captured at startup.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Markup.Xaml;
using Microsoft.Win32.TaskScheduler;
using MsBox.Avalonia;
using MsBox.Avalonia.Enums;
using ReactiveUI;
using Sync.Clases;
using Sync.Views;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Security.Principal;
using System.Threading;
using System.Windows.Input;

namespace Sync
{
    /// <summary>
    /// The class raises its own PropertyChanged and is its own DataContext, so tray menu bindings
    /// read Version, Estado, Cerrar and the commands from this instance.
    /// </summary>
    public class App : Application, INotifyPropertyChanged
    {
        // --- Variables ---
        private static TrayIcon _Icono;
        /// <summary>
        /// This is captured once the framework is ready. OcultarIcono and MostrarIcono post through
        /// it so the icon change runs on that context and not on the caller's thread.
        /// </summary>
        private SynchronizationContext _Contexto;
        /// <summary>
        /// It is built with the Servidor preference. After a successful login it receives the
        /// session's Acceso.
        /// </summary>
        public Api api;
        /// <summary>
        /// This stays null until the stored-credential login returns code 201. While it is null,
        /// MonitorComando and EstadoComando return without doing anything.
        /// </summary>
        public ISesion _Sesion;
        public AccederWindow _AccederWindow;
        public MonitorWindow _MonitorWindow;
        public ParametrosWindow _ParametrosWindow;

        // Variables.
        private string _Estado;
        private string _Cerrar;
        /// <summary>
        /// Entries are keyed by DateTime.Now.ToString(). Dictionary.Add throws if two entries get
        /// the same key text.
        /// </summary>
        private Dictionary<string, string> _Bitacora;
        /// <summary>
        /// EstadoComando flips this flag. True means the process is started and the icon is shown.
        /// </summary>
        public bool _Iniciado = false;

        // Registro de Windows.
        private const string _REGISTRO_NOMBRE = "WELSATROSync";
        private const string _REGISTRO_DESCRIPCION = "Executa Sync cada minuto, el cual solo permite una instancia, asegurando de esta forma rendimiento óptimo y continuo del aplicativo.";
        /// <summary>
        /// Cnstr compares this with the branch code. On a match, the default branch gets no
        /// instance suffix.
        /// </summary>
        public static string DES = "x1001";

        // Propiedades con notificación.
        public string _Version = "0.0.0";
        public string Version
        {
            get => _Version;
            set { _Version = value; OnPropertyChanged(nameof(Version)); }
        }
        public string Estado
        {
            get => _Estado;
            set { _Estado = value; OnPropertyChanged(nameof(Estado)); }
        }
        public string Cerrar
        {
            get => _Cerrar;
            set { _Cerrar = value; OnPropertyChanged(nameof(Cerrar)); }
        }
        public Dictionary<string, string> Bitacora
        {
            get => _Bitacora;
            set { _Bitacora = value; OnPropertyChanged(nameof(Bitacora)); }
        }

        // Comandos.
        public ICommand ParametrosCmd { get; }
        public ICommand MonitorCmd { get; }
        public ICommand EstadoCmd { get; }
        public ICommand SalirCmd { get; }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propiedad) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propiedad));

        // --- Constructor de la clase ---
        public App()
        {
            DataContext = this;
            ParametrosCmd = ReactiveCommand.Create(ParametrosComando);
            MonitorCmd = ReactiveCommand.Create(MonitorComando);
            EstadoCmd = ReactiveCommand.Create(EstadoComando);
            SalirCmd = ReactiveCommand.Create(SalirComando);
            // This runs on every launch, before the XAML loads. If the task already exists it
            // returns at once.
            AutoInicio(); // Registra la tarea de inicio automático
        }


        // --- Métodos ---
        public override void Initialize()
        {
            base.Initialize();
            var versionEntrada = System.Reflection.Assembly.GetEntryAssembly().GetName().Version;
            var ver = versionEntrada.ToString().Split(".");
            Version = $"Ver {ver[0]}.{ver[1]}.{ver[2]}";
            Estado = "Iniciar";
            Cerrar = "Salir";
            Bitacora = new Dictionary<string, string>();
            // The tray icon declared in XAML exists only after this load.
            // OnFrameworkInitializationCompleted then takes the first one.
            AvaloniaXamlLoader.Load(this);
        }

        /// <summary>
        /// Order matters here. Parameters load before Servidor is read, and api must exist before
        /// IniciarSesion, because the login callback calls api.Acceso.
        /// </summary>
        public override async void OnFrameworkInitializationCompleted()
        {
            _Contexto = SynchronizationContext.Current ?? new Avalonia.Threading.AvaloniaSynchronizationContext();
            // The code takes the first TrayIcon declared for the application.
            _Icono = TrayIcon.GetIcons(this)[0];
            await ViewModels.ParametrosViewModel.CargarParametrosDesdeArchivoAsync();
            api = new Api((string)Preferencias.Leer("Servidor"), 2);
            IniciarSesion();
            base.OnFrameworkInitializationCompleted();
        }


        // --- Métodos privados ---
        private void IniciarSesion()
        {
            // Login en ultimo usuario logueado.
            SeguridadServicio.Acceder(new Par<string, string>(
                (string)Preferencias.Leer("Usuario"),
                (string)Preferencias.Leer("Clave")),
                async (respuesta) =>
                {
                    // Only code 201 counts as a successful login. Any other code opens the login
                    // window and shows respuesta.Datos as the error.
                    if (respuesta.Codigo == 201)
                    {
                        _Sesion = respuesta?.Datos;
                        Bitacora.Add(DateTime.Now.ToString(), "Sesión iniciada por: " + _Sesion?.Titular);
                        api.Acceso(_Sesion.Acceso);
                        // A stored Reiniciar value means the process was started when the app last
                        // ran, so it starts again without user action.
                        if (Preferencias.Leer("Reiniciar") != null)
                            // Se inicia la aplicación.
                            EstadoCmd.Execute(null);
                    }
                    else
                    {
                        // Inicio de sesión con una ventana.
                        _AccederWindow = new AccederWindow();
                        // The window is shown first because the error dialog that follows is modal
                        // to it.
                        _AccederWindow.Show();

                        // Muestra la ventana de dialogo.
                        await MessageBoxManager.GetMessageBoxStandard("Error", respuesta.Datos.ToString(), ButtonEnum.Ok, MsBox.Avalonia.Enums.Icon.Error, windowStartupLocation: WindowStartupLocation.CenterScreen).ShowWindowDialogAsync(_AccederWindow);
                    }
                },
                async (respuesta) =>
                {
                    // The server could not be reached: sign in with the window.
                    _AccederWindow = new AccederWindow();
                    _AccederWindow.Show();
                    // This second callback handles an unreachable server. Here respuesta.Datos is
                    // used directly as the message text.
                    await MessageBoxManager.GetMessageBoxStandard("Error", respuesta.Datos, ButtonEnum.Ok, MsBox.Avalonia.Enums.Icon.Error, windowStartupLocation: WindowStartupLocation.CenterScreen).ShowWindowDialogAsync(_AccederWindow);
                });
        }

        /// <summary>
        /// Builds a local SQL Server connection string from the text before the first space of the
        /// session's first branch. This needs a non-null _Sesion with at least one branch. For
        /// example, "1008 ..." gives localhost\MSSQLSERVERVOT and Viscoi_PDV_1008. "1011" gives
        /// localhost and Viscoi_pdv. "1020 ..." gives localhost\MSSQLSERVERVO and Viscoi_PDV_1020.
        /// </summary>
        public string Cnstr()
        {
            string servidor;
            string sucursal = _Sesion.Sucursales[0].Split(" ")[0];
            string sql = @"\MSSQLSERVERVO";
            switch (sucursal)
            {
                    case "1008":
                        sql = @"\MSSQLSERVERVOT";
                        servidor= "PDV_" + sucursal;
                        break;
                    case "1011":
                        sql = @"";
                        servidor = "pdv";
                        break;
                    default:
                        // When the branch equals DES, the default instance is used on localhost,
                        // and the catalog keeps the PDV_ prefix.
                        if (DES == sucursal)
                            sql = @"";
                        servidor= "PDV_" + sucursal;
                        break;
            }
            // The string uses Windows integrated authentication with encryption off, and it
            // accepts the server certificate without validation.
            return $@"Server=localhost{sql};Initial Catalog=Viscoi_{servidor};Integrated Security=True;Encrypt=False;TrustServerCertificate=True;";
        }


        // Configura para iniciarse con Windows.
        public static bool AutoInicio()
        {
            // A lack of permission leads to an elevated relaunch. Any other failure saves its
            // message under the Error preference and returns false.
            try
            {
                var rutaexe = Process.GetCurrentProcess().MainModule.FileName;

                using (TaskService ts = new TaskService())
                {
                    // The lookup is by task name. An existing task is never updated, so changes to
                    // the settings below only take effect on machines where the task is not
                    // registered yet.
                    var taskName = ts.FindTask(_REGISTRO_NOMBRE);

                    // Si ya esta registrado termina el mapeo.
                    if (taskName != null)
                        return true;

                    // Si no lo está, lo registra.
                    TaskDefinition td = ts.NewTask();
                    td.RegistrationInfo.Description = _REGISTRO_DESCRIPCION;
                    // The task runs in the logged-on user's interactive session at the highest run
                    // level.
                    td.Principal.LogonType = TaskLogonType.InteractiveToken;
                    td.Principal.RunLevel = TaskRunLevel.Highest;

                    // Se repetirá cada minuto.
                    var hora = new TimeTrigger
                    {
                        Repetition = new RepetitionPattern(TimeSpan.FromMinutes(1),
                            TimeSpan.Zero, false)
                    };
                    td.Triggers.Add(hora);
                    td.Actions.Add(new ExecAction(rutaexe, "",
                    System.IO.Path.GetDirectoryName(rutaexe)));
                    td.Settings.DisallowStartIfOnBatteries = false;
                    td.Settings.RunOnlyIfIdle = false;
                    td.Settings.StopIfGoingOnBatteries = false;
                    td.Settings.AllowHardTerminate = true;
                    td.Settings.StartWhenAvailable = true;
                    td.Settings.RunOnlyIfNetworkAvailable = false;
                    // IgnoreNew, together with a zero ExecutionTimeLimit, keeps one long-running
                    // instance. Each per-minute launch made while it is alive is skipped, and the
                    // running instance is never stopped for time.
                    td.Settings.MultipleInstances = TaskInstancesPolicy.IgnoreNew;
                    // If a run fails, the scheduler retries up to 3 times, one minute apart.
                    td.Settings.RestartInterval = TimeSpan.FromMinutes(1);
                    td.Settings.RestartCount = 3;
                    td.Settings.ExecutionTimeLimit = TimeSpan.Zero;
                    ts.RootFolder.RegisterTaskDefinition(_REGISTRO_NOMBRE, td);
                }
                return true;
            }
            catch (UnauthorizedAccessException)
            {
                RestartAsAdmin();
                return false;
            }
            catch (Exception ex)
            {
                Preferencias.Guardar("Error", ex.Message);
                return false;
            }
        }

        public static bool IsAdministrator()
        {
            return new WindowsPrincipal(WindowsIdentity.GetCurrent())
                .IsInRole(WindowsBuiltInRole.Administrator);
        }

        /// <summary>
        /// Nothing happens if the process is already elevated. Otherwise it relaunches the same
        /// executable with the runas verb and exits this process with code 0. If the launch throws,
        /// for example because the prompt is declined, the error goes to the console and this
        /// process keeps running.
        /// </summary>
        public static void RestartAsAdmin()
        {
            if (!IsAdministrator())
            {
                ProcessStartInfo infoPantalla = new ProcessStartInfo();
                infoPantalla.UseShellExecute = true;
                infoPantalla.WorkingDirectory = Environment.CurrentDirectory;
                infoPantalla.FileName = Process.GetCurrentProcess().MainModule.FileName;
                infoPantalla.Verb = "runas";
                try
                {
                    if (Avalonia.Application.Current is App app)
                    {
                        app.OcultarIcono();
                    }

                    Process.Start(infoPantalla);
                    Environment.Exit(0);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Error al intentar elevar privilegios: " + ex.Message);
                }
            }
        }

        public void OcultarIcono()
        {
            // The icon is static and shared. The change is queued, not applied immediately.
            _Contexto.Post(_ => _Icono.IsVisible = false, null);
        }
        public void MostrarIcono()
        {
            _Contexto.Post(_ => _Icono.IsVisible = true, null);
        }

        /// <summary>
        /// Any open parameters window is closed and a new one is always created.
        /// </summary>
        private void ParametrosComando()
        {
            if (_ParametrosWindow != null)
                _ParametrosWindow.Close();
            _ParametrosWindow = new ParametrosWindow();
            if (_ParametrosWindow != null && !_ParametrosWindow.IsVisible)
                _ParametrosWindow.IsVisible = true;
        }
        /// <summary>
        /// The monitor window is created on first use and then reused. Each call toggles whether it
        /// is visible.
        /// </summary>
        private void MonitorComando()
        {
            if (_Sesion == null)
                return;
            // Si existe y esta visible, lo oculta.
            if (_MonitorWindow != null)
            {
                if (_MonitorWindow.IsVisible)
                    _MonitorWindow.Hide();
                else
                {
                    _MonitorWindow.IsVisible = true;
                    _MonitorWindow.Show();
                }
                return;
            }
            // Si no existe, lo crea y lo muestra.
            _MonitorWindow = new MonitorWindow();
            _MonitorWindow.Show();
        }

        /// <summary>
        /// Starting shows the tray icon and saves Reiniciar so the next launch resumes. Stopping
        /// hides the icon, brings up the monitor window, and removes Reiniciar.
        /// </summary>
        private void EstadoComando()
        {
            if (_Sesion == null)
                return;
            // Cambia el estado de iniciado.
            _Iniciado = !_Iniciado;
            if (_Iniciado)
            {
                // Muestral el icono de estado en el barra de sistema.
                MostrarIcono();
                // Para que inicie despuédes del reinicio.
                Preferencias.Guardar("Reiniciar", true);
            }
            else
            {
                // Se detiene el proceso.
                OcultarIcono();
                // Ventana monitoreo.
                if (_MonitorWindow != null && !_MonitorWindow.IsVisible)
                {
                    _MonitorWindow.IsVisible = true;
                    _MonitorWindow.Show();
                }
                else if (_MonitorWindow == null)
                {
                    _MonitorWindow = new MonitorWindow();
                    _MonitorWindow.Show();
                }
                // Se elimina.
                Preferencias.Eliminar("Reiniciar");
            }
            // While started, the menu offers "Detener" and the exit item reads "Cerrar". When
            // stopped, they read "Iniciar" and "Salir".
            Estado = _Iniciado ? "Detener" : "Iniciar";
            Cerrar = _Iniciado ? "Cerrar" : "Salir";
        }

        /// <summary>
        /// Removing Reiniciar first means the next launch, including the scheduled per-minute one,
        /// does not start the process automatically.
        /// </summary>
        private void SalirComando()
        {
            // Se elimina.
            Preferencias.Eliminar("Reiniciar");

            // Shutdown happens only under the classic desktop lifetime. Otherwise only the
            // preference is removed.
            if (Avalonia.Application.Current?.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
                desktop.Shutdown();
        }
    }
}
