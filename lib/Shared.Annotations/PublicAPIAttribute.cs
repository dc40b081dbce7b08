using System;

namespace Shared.Annotations
{
    /// <summary>
    /// Marks a type or member as part of the public API, used from outside its own code.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, Inherited = false)]
    public sealed class PublicAPIAttribute : Attribute
    {
    }
}
