using System;

namespace S4.Core
{
    /// <summary>
    /// Marks a class as a factory that the host creates (035's [Factory] classes).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class FactoryAttribute : Attribute
    {
    }
}
