/*
 * Holds three integer parts and one string, with no behaviour.
 */
namespace Sync
{
    public class IVersion
    {
        public int Mayor { get; set; }
        public int Menor { get; set; }
        public int Error { get; set; }
        public string Entor { get; set; }
    }
}
