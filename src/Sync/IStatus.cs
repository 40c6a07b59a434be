/*
 * Settable flags, three integer intervals and two strings, with no logic; ISyncParametros declares
 * the same property names and types.
 */
namespace Sync
{
    public class IStatus 
    {
        public bool Inicio { get; set; }
        public int LapsoTransacciones { get; set; }
        public int LapsoCatalogos { get; set; }
        public int LapsoReporte { get; set; }
        public string Reporte { get; set; }
        public string Pivote { get; set; }
        public bool Actualizar { get; set; }
        public bool Acelerar { get; set; }
        public bool Sincronizar { get; set; }
    }
}
