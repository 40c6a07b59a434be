// Stand-in for the Sync REST API server, for trying the program and for its tests: it answers
// the two routes the client calls, reading its users from usuarios.json.
using System.Net;
using System.Text;
using System.Text.Json;

namespace SyncApi;

public record Cuenta(string Usuario, string Clave, string Titular, string[] Sucursales);

public static class Servidor
{
    /// <summary>
    /// Listens on the prefix (e.g. http://localhost:5080/) until the process ends.
    /// </summary>
    public static HttpListener Iniciar(string prefijo, string archivoUsuarios)
    {
        var usuarios = JsonSerializer.Deserialize<Cuenta[]>(File.ReadAllText(archivoUsuarios), JsonSerializerOptions.Web);
        var escucha = new HttpListener();
        escucha.Prefixes.Add(prefijo);
        escucha.Start();
        _ = Task.Run(async () =>
        {
            while (escucha.IsListening)
            {
                var contexto = await escucha.GetContextAsync();
                var (codigo, datos) = Responder(contexto.Request, usuarios);
                var cuerpo = Encoding.UTF8.GetBytes(datos as string ?? JsonSerializer.Serialize(datos));
                contexto.Response.StatusCode = codigo;
                await contexto.Response.OutputStream.WriteAsync(cuerpo);
                contexto.Response.Close();
                Console.WriteLine($"{contexto.Request.HttpMethod} {contexto.Request.Url!.AbsolutePath} {codigo}");
            }
        });
        return escucha;
    }

    static (int, object) Responder(HttpListenerRequest pedido, Cuenta[] usuarios)
    {
        switch (pedido.HttpMethod, pedido.Url!.AbsolutePath)
        {
            case ("GET", "/api/v2/version"):
                return (200, new { Mayor = 2, Menor = 0, Error = 0, Entor = "Pruebas" });
            case ("POST", "/api/v2/seguridad/acceder"):
                var datos = JsonSerializer.Deserialize<Cuenta>(pedido.InputStream, JsonSerializerOptions.Web);
                var u = usuarios.FirstOrDefault(x => x.Usuario == datos?.Usuario && x.Clave == datos?.Clave);
                return u == null
                    ? (401, "Usuario o contraseña incorrectos")
                    : (201, new { u.Titular, u.Sucursales, Acceso = Guid.NewGuid().ToString("N") });
            default:
                return (404, "Ruta desconocida");
        }
    }

    public static void Main(string[] args)
    {
        var prefijo = args.Length > 0 ? args[0] : "http://localhost:5080/";
        Iniciar(prefijo, Path.Combine(AppContext.BaseDirectory, "usuarios.json"));
        Console.WriteLine($"API de Sync en {prefijo}");
        Thread.Sleep(Timeout.Infinite);
    }
}
