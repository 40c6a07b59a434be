/*
 * Wraps an array of ICatalogo objects and nothing else.
 */
namespace Sync
{
    public class ISyncStatus
    {
        public ICatalogo[] Catalogos { get; set; }
    }
}
