/*
 * Abstract base for edit tools that passes its action buttons to EditToolBase and stores a profile
 * holder. Subclasses read the holder through the protected Presenter property, and only the
 * constructor assigns it, without a null check.
 */
namespace Licensing
{
    internal abstract class ProfileFlowBase : ChartEditor.EditToolBase
    {
        private IProfileHolder presenter;

        /// <summary>
        ///     Initializes a new instance of the <see cref="ProfileFlowBase" /> class.
        /// </summary>
        protected ProfileFlowBase(System.Collections.Generic.IEnumerable<s4dtd.ActionButton> buttons, IProfileHolder presenter) : base(buttons)
        {
            Presenter = presenter;
        }
        protected IProfileHolder Presenter
        {
            get
            {
                return presenter;
            }
            private set
            {
                presenter = value;
            }
        }
    }
}
