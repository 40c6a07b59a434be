/*
 * Generic holder pairing a payload of type T with an integer code.
 */
namespace Sync
{
    public class IRespuesta<T>
    {
        public T Datos { get; set; }
        public int Codigo { get; set; }
    }
}
