using Avalonia;

namespace Sync.Clases
{
    /// <summary>
    /// Sign-in through the App's Api: 201 carries the ISesion, any other code a message.
    /// </summary>
    public static class SeguridadServicio
    {
        public static void Acceder(Par<string, string> par, Action<IRespuesta<dynamic>> ok, Action<IRespuesta<string>> error)
        {
            // With no user saved there is nobody to sign in, so no request is made.
            if (string.IsNullOrEmpty(par.Primero) || string.IsNullOrEmpty(par.Segundo))
            {
                ok(new IRespuesta<dynamic> { Codigo = 401, Datos = "Inicie sesión" });
                return;
            }
            (Application.Current as App).api.Pedir<ISesion>(HttpMethod.Post, "seguridad/acceder",
                new { Usuario = par.Primero, Clave = par.Segundo }, 201, ok, error);
        }
    }
}
