namespace Sync.Clases
{
    /// <summary>
    /// Two values carried together, e.g. user and password.
    /// </summary>
    public record Par<T1, T2>(T1 Primero, T2 Segundo);
}
