using System.IO;
using Avalonia;

namespace Sync
{
    /// <summary>
    /// The process parameters: read from the shared files at the start and set by the settings
    /// window.
    /// </summary>
    public static class Utils
    {
        public static string ParametrosPivote { get; set; } = "20240101";
        public static int LapsusProceso { get; set; }
        public static int LapsusCatalogos { get; set; }
        public static bool ManejaLapsus { get; set; }

        /// <summary>
        /// Database of each named connection in ConexionesBase.txt.
        /// </summary>
        public static Dictionary<string, string> ConexionesBase { get; } = new(StringComparer.OrdinalIgnoreCase);
        public static string DatabasePrefixSuffix { get; set; } = "Pruebas";
        public static string CatPruebaDatabase { get; set; }
        public static string DatabaseBase { get; private set; }

        public static void IniciarDatabaseBase(string database) => DatabaseBase = database;

        /// <summary>
        /// New parameters start a new history: the log the monitor shows is cleared.
        /// </summary>
        public static void LimpiarHistorial() => (Application.Current as App)?.Bitacora?.Clear();

        /// <summary>
        /// Reads a file from the folder shared by all users; "" when it is absent.
        /// </summary>
        public static async Task<string> LeerArchivoPublico(string nombre)
        {
            var ruta = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), nombre);
            return File.Exists(ruta) ? await File.ReadAllTextAsync(ruta) : "";
        }

        /// <summary>
        /// The stored connection values are encrypted with a key this program does not hold here, so
        /// no value is decoded: it always refuses and the caller keeps the stored value.
        /// </summary>
        public static string Decrypt(string valor) =>
            throw new NotSupportedException("Sin clave para descifrar.");
    }
}
