using log4net;

namespace Privotor.BL.Modules
{
    /// <summary>
    /// Log de la capa de negocio; el programa que la usa configura log4net.
    /// </summary>
    public static class LLog
    {
        public static readonly ILog Instance = LogManager.GetLogger("Privotor");
    }
}
