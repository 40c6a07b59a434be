/*
 * Holds two integers and a description string, with no behaviour.
 */
namespace Sync
{
    public class IProceso
    {
        public int Id { get; set; }
        public int Codigo { get; set; }
        public string Descripcion { get; set; }
    }
}
