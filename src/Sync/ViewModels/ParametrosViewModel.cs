/*
 * Backs a parameters dialog whose view binds three text fields. The save command is enabled only
 * when all three parse. Saving copies the values into shared static settings on Utils, clears
 * history and asks the host to close, while cancel just closes unconfirmed. A separate static
 * loader reads two public text files as JSON into the same Utils state, then starts the base
 * database and sets the pivot.
 */
using System;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Runtime.InteropServices;
using Avalonia.Media;
using CommunityToolkit.Mvvm.Input;

namespace Sync.ViewModels;

public partial class ParametrosViewModel
{
    /// <summary>
    /// Tells the caller after closing whether save (true) or cancel (false) ran.
    /// </summary>
    public bool ParametrosConfirmado { get; set; }
    /// <summary>
    /// Set by the host; both commands invoke it last, and a null value just skips closing.
    /// </summary>
    public Action? RequestClose { get; set; }

    // Propiedades enlazadas a la vista (TwoWay)
    public string PivoteEdit { get; set; } = "20240101";
    public string LapsusEdit { get; set; } = "0";
    public string LapsusCatalogosEdit { get; set; } = "0";

    public ICommand GuardarCommand { get; }
    public ICommand CancelarCommand { get; }

    public ParametrosViewModel()
    {
        GuardarCommand = new RelayCommand(EjecutarGuardar, PuedeGuardar);
        CancelarCommand = new RelayCommand(EjecutarCancelar);
    }

    private bool PuedeGuardar()
    {
        // The pivot must parse and print with exactly eight digits, so "20240101" passes but
        // "0240101" (7 digits) fails. Surrounding spaces are allowed by TryParse and removed later
        // by Trim.
        if (!int.TryParse(PivoteEdit, out int d) || d.ToString().Length != 8) return false;
        // The lapsus values only need to parse; zero and negatives are accepted.
        if (!int.TryParse(LapsusEdit, out _)) return false;
        if (!int.TryParse(LapsusCatalogosEdit, out _)) return false;
        return true;
    }

    private void EjecutarCancelar()
    {
        ParametrosConfirmado = false;
        RequestClose?.Invoke();
    }

    private void EjecutarGuardar()
    {
        // Rechecks so that a direct Execute call cannot reach int.Parse with invalid text.
        if (!PuedeGuardar()) return;
        ParametrosConfirmado = true;

        Utils.ParametrosPivote = PivoteEdit.Trim();
        Utils.LapsusProceso = int.Parse(LapsusEdit.Trim());
        Utils.LapsusCatalogos = int.Parse(LapsusCatalogosEdit.Trim());
        // For example, lapsus values 0 and 5 give true, and 0 and 0 give false.
        Utils.ManejaLapsus = (Utils.LapsusProceso > 0 || Utils.LapsusCatalogos > 0);

        Utils.LimpiarHistorial();
        RequestClose?.Invoke();
    }

    /// <summary>
    /// All errors are swallowed. Bad JSON in either file is skipped, and the database and pivot are
    /// still set from what was read.
    /// </summary>
    public static async Task CargarParametrosDesdeArchivoAsync()
    {
        try
        {
            // Kept as the database name if neither file supplies one.
            string dbSugerida = "PRUEBAS";
            string jsonConex = await Utils.LeerArchivoPublico("ConexionesBase.txt");
            if (!string.IsNullOrEmpty(jsonConex))
            {
                try
                {
                    using var docC = JsonDocument.Parse(jsonConex);
                    if (docC.RootElement.TryGetProperty("conexionesBaseDatos", out var arrC))
                    {
                        foreach (var cItem in arrC.EnumerateArray())
                        {
                            if (cItem.TryGetProperty("nomConexion", out var nomConexEl) && cItem.TryGetProperty("baseDato", out var baseDatoEl))
                            {
                                var nom = nomConexEl.GetString() ?? "";
                                var baseDato = baseDatoEl.GetString();
                                // If decryption throws, the stored value is kept as read.
                                try { baseDato = Utils.Decrypt(baseDato ?? ""); } catch {}
                                
                                // A later entry with the same name overwrites an earlier one.
                                Utils.ConexionesBase[nom] = baseDato;
                                // Name matches are case-insensitive.
                                if (nom.Equals("Principal", StringComparison.OrdinalIgnoreCase)) dbSugerida = baseDato;
                                if (nom.Equals("Cat" + Utils.DatabasePrefixSuffix, StringComparison.OrdinalIgnoreCase)) Utils.CatPruebaDatabase = baseDato;
                            }
                        }
                    }
                }
                catch {}
            }

            string? fechaPivote = "20240101";
            string json = await Utils.LeerArchivoPublico("transacciones.txt");
            if (!string.IsNullOrEmpty(json))
            {
                try
                {
                    using var doc = JsonDocument.Parse(json);
                    var root = doc.RootElement;
                
                    // transacciones.txt is read second, so its value overrides the Principal
                    // connection's database.
                    if (root.TryGetProperty("maestraPruebas", out var eP)) dbSugerida = eP.GetString() ?? "PRUEBAS";
                    // Non-string values leave the default pivot.
                    if (root.TryGetProperty("fechaPivote", out var ePiv) && ePiv.ValueKind == JsonValueKind.String) fechaPivote = ePiv.GetString();
                
                    // Values that are absent or not int32 leave the current Utils setting
                    // unchanged.
                    if (root.TryGetProperty("lapsusTransaic", out var eLta) && eLta.TryGetInt32(out var tLaps)) Utils.LapsusProceso = tLaps;
                    if (root.TryGetProperty("lapsusCatalogo", out var eLcat) && eLcat.TryGetInt32(out var tLcat)) Utils.LapsusCatalogos = tLcat;
                    // Unlike saving, this takes the flag from the file instead of deriving it from
                    // the lapsus values.
                    if (root.TryGetProperty("manejaLapsus", out var eManLap) && (eManLap.ValueKind == JsonValueKind.True || eManLap.ValueKind == JsonValueKind.False)) Utils.ManejaLapsus = eManLap.GetBoolean();
                }
                catch {}
            }

            // Runs even when either file is missing or malformed, using whatever was gathered.
            Utils.IniciarDatabaseBase(dbSugerida);
            Utils.ParametrosPivote = fechaPivote ?? "20240101";
        }
        catch {}
    }
}
