/*
 * Declares a parameterless delegate that returns an untyped object.
 */
using System;

namespace Privotor.BL.Modules
{
    public delegate Object Object_Void();
}
