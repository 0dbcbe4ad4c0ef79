/*
 * Declares a name-keyed options store. The generic Get reads a value, optionally with a typed
 * fallback, and Set writes any object.
 */
using System.Collections.Generic;

using Privotor.Entities;

namespace Privotor.Services
{
    public interface IOptionsService
    {
        T Get<T>(string name);
        T Get<T>(string name, T def);
        void Set(string name, object value);
        List<Options> List();
    }
}
