/*
 * Holds a string, a string array and another string, with no logic.
 */
namespace Sync
{
    public class ISesion
    {
        public string Titular { get; set; }
        public string[] Sucursales { get; set; }
        public string Acceso { get; set; }
    }
}
