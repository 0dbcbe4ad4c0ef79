namespace Privotor.Services
{
    /// <summary>
    /// The accountant's service has no members yet.
    /// </summary>
    public interface IContadorService
    {
    }
}
