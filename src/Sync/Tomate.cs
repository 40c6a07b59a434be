/*
 * Runs a supplied action on each tick of a timer whose interval is given in seconds. Ticks call
 * the action only while Iniciar has set the started flag and Detener has not cleared it, even
 * though the constructor already enables the timer.
 */
using System;
using System.Timers;

namespace Sync {
    public class Tomate : System.Timers.Timer
    {
        private bool _iniciado = false;
        private readonly Action<Object, ElapsedEventArgs> _accion;
        /// <summary>
        /// Non-positive values fall back to 5 seconds, so 0 gives 5000 ms and 3 gives 3000 ms.
        /// </summary>
        public void Lapso(int Lapso) { Interval = (Lapso <= 0 ? 5 : Lapso)*1000; }

        public Tomate(int Lapso, Action<Object, ElapsedEventArgs> accion)
        {
            _accion = accion;
            AutoReset = true;
            Interval = (Lapso <= 0 ? 5 : Lapso) * 1000;
            Enabled = true;
            Elapsed += OnElapsed;
        }

        public void Iniciar()
        {
            AutoReset = true;
            Enabled = true;
            Start();
            _iniciado = true;
        }

        public void Detener() 
        {
            // Iniciar sets AutoReset back to true when restarting.
            AutoReset = false;
            Enabled = false;            
            Stop(); 
            _iniciado = false;
        }
        public bool Iniciado() { return _iniciado; }

        protected virtual async void OnElapsed(Object sender, ElapsedEventArgs e)
        {
            // Ticks arriving before Iniciar or after Detener are dropped here.
            if ( _accion != null && _iniciado)
            {
                _accion.Invoke(sender, e);
            }
        }
    }
}
