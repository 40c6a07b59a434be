/*
 * Backs the monitor window: a Tomate callback copies App's state, session holder name and log into
 * bindable properties, and each command forwards to one of App's own commands. Estado also drives
 * the close button: while it reads Iniciar the button is labelled Salir and exits the app,
 * otherwise it reads Cerrar and only hides the window.
 */
using Avalonia;
using CommunityToolkit.Mvvm.ComponentModel;
using DynamicData;
using ReactiveUI;
using Sync.Views;
using Avalonia.Controls;
using System.ComponentModel;
using System.Windows.Input;

namespace Sync.ViewModels
{
    public partial class MonitorViewModel : ObservableObject, INotifyPropertyChanged
    {
        App _App;

        Window? _window;

        public ICommand SalirCmd { get; }

        public ICommand ParametrosCmd { get; }
        public ICommand EstadoCmd { get; }
        public ICommand CerrarCmd { get; }

        #region Propiedades

        [ObservableProperty] string _estado = "Iniciar";
        [ObservableProperty] string _cerrar = "Salir";
        [ObservableProperty] Dictionary<string, string> _bitacora = [];

        [ObservableProperty] string _titular = "Conectando...";

        #endregion Propiedades

        #region Monitor

        /// <summary>
        /// Started at the end of the constructor; its callback is the only place these properties
        /// are refreshed from App.
        /// </summary>
        Tomate _tomate;

        #endregion Monitor

        public MonitorViewModel(Window ?window = null)
        {
            _window = window;

            EstadoCmd   = ReactiveCommand.Create(EstadoComando);
            ParametrosCmd = ReactiveCommand.Create(ParametrosComando);
            CerrarCmd = ReactiveCommand.Create(CerrarComando);
            SalirCmd    = ReactiveCommand.Create(SalirComando);

            _tomate = new Tomate(1, async (sender, e) =>
            {
                if(Application.Current is App app)
                {
                    Estado = app.Estado;
                    // Keeps the close button's label in step with what CerrarComando will do for
                    // the current Estado.
                    if(Estado == "Iniciar")
                    {
                        Cerrar = "Salir";
                    }
                        
                    else
                    {
                        Cerrar = "Cerrar";
                    }

                    // Titular keeps its last value, Conectando... at first, until a session
                    // exists.
                    if(app._Sesion != null)
                        Titular = app._Sesion.Titular;

                    // A copy, so that the list sees the App's new and cleared entries.
                    if(!Bitacora.SequenceEqual(app.Bitacora))
                        Bitacora = new(app.Bitacora);
                }
            });

            _tomate.Iniciar();
        }

        void CerrarComando()
        {
            // Same test as the label above: with Estado at Iniciar the button reads Salir and
            // exits.
            if(Estado == "Iniciar")
            {
                SalirCmd.Execute(null);
                
                return;
            }

            // Hiding leaves App and its work running; this needs the window passed to the
            // constructor.
            _window!.Hide();
        }

        void ParametrosComando()
        {
            (Application.Current as App)!.ParametrosCmd.Execute(null);
        }

        void EstadoComando()
        {
            ((App)Application.Current!).EstadoCmd.Execute(null);
        }

        void SalirComando()
        {
            if(Application.Current is App app)
                app.SalirCmd.Execute(null);
        }
    }
}
