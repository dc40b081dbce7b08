using System;

namespace Geometry
{
    /// <summary>
    /// Marks a class of which the application keeps one instance for its whole run (026's caching
    /// loader factory).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class S4SingletonApplicationScopeAttribute : Attribute
    {
    }
}
