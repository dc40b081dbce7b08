/*
 * Contract for objects that need a separate Initialize call after construction.
 */
using S4.GUI.WinForms.ExtendedControls;
using System.ComponentModel.Design.Serialization;

namespace Licensing
{
    internal interface IInitializable
    {
        void Initialize();
    }
}
