/*
 * Holds two strings and two untyped object arrays, with no behaviour.
 */
namespace Sync
{
    public class ICatalogo
    {
        public string Id { get; set; }
        public string Nombre { get; set; }
        public object[] Procesos { get; set; }
        public object[] Registros { get; set; }
    }
}
