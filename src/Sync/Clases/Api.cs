using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;

namespace Sync.Clases
{
    /// <summary>
    /// Client of the Sync REST API at servidor/api/v{version}/. Every reply reaches the ok callback
    /// as an IRespuesta with the HTTP code: the expected code carries the payload, any other the
    /// server's message. A request that fails goes to the error callback with the reason.
    /// </summary>
    public class Api
    {
        private readonly HttpClient _Http = new();
        private readonly string _Ruta;

        public Api(string servidor, int version)
        {
            _Ruta = $"{servidor?.TrimEnd('/')}/api/v{version}/";
        }

        /// <summary>
        /// The session's access token goes with every later request.
        /// </summary>
        public void Acceso(string token) =>
            _Http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);

        public void Version(Action<IRespuesta<dynamic>> ok, Action<IRespuesta<string>> error) =>
            Pedir<IVersion>(HttpMethod.Get, "version", null, 200, ok, error);

        public async void Pedir<T>(HttpMethod metodo, string ruta, object cuerpo, int exito,
            Action<IRespuesta<dynamic>> ok, Action<IRespuesta<string>> error)
        {
            IRespuesta<dynamic> respuesta;
            try
            {
                using var pedido = new HttpRequestMessage(metodo, _Ruta + ruta);
                if (cuerpo != null)
                    pedido.Content = JsonContent.Create(cuerpo);
                using var r = await _Http.SendAsync(pedido);
                var texto = await r.Content.ReadAsStringAsync();
                var codigo = (int)r.StatusCode;
                respuesta = new IRespuesta<dynamic>
                {
                    Codigo = codigo,
                    Datos = codigo == exito ? JsonSerializer.Deserialize<T>(texto, JsonSerializerOptions.Web) : texto
                };
            }
            catch (Exception e)
            {
                error(new IRespuesta<string> { Codigo = -1, Datos = e.Message });
                return;
            }
            ok(respuesta);
        }
    }
}
