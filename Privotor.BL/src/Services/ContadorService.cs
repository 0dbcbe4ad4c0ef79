/*
 * Empty implementation of IContadorService with only a parameterless constructor.
 */
using Privotor.Services;

namespace Privotor.BL.Services
{
    public class ContadorService : IContadorService
    {
        public ContadorService() { }
    }
}
