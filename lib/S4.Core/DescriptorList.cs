using System.Collections.Generic;

namespace S4.Core
{
    /// <summary>
    /// The entries registered under one key (028's descriptor registry), in registration order.
    /// </summary>
    public class DescriptorList<T> : List<T>
    {
    }
}
