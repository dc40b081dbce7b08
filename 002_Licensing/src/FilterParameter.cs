/*
 * Exposes one slot of a patch editor's Path, chosen by index, as an editable filter parameter.
 * Setting Value writes the slot, calls the owner's onChanged callback and raises ValueChanged.
 * Changes made elsewhere in the editor also raise ValueChanged through the editor's Changed event.
 * Each raise resets ImportedKey to its default. Dispose has to be called to detach from the
 * editor.
 */
namespace Licensing
{
    using System;
    using System.Linq;
    using BRASATRA.Focus.GUI.Interfaces.BoxInputConfigPanel;
    using s4fgi;
    using s4sogll;

    internal class FilterParameter : IFilterParameter, IDisposable
    {
        private readonly IPatchEditor editor;
        private readonly Action onChanged;
        private readonly InputDefinition parameter;
        private readonly int index;
        private EventRunner.Optional<string> options;

        internal FilterParameter(IPatchEditor editor, int index, InputDefinition parameter, Action onChanged)
        {
            this.editor = editor;
            this.index = index;
            this.parameter = parameter;
            this.onChanged = onChanged;
            this.editor.Changed += RaiseValueChanged;
        }

        private event System.Action valueChangedHandlers;

        public string Name
        {
            get
            {
                return this.parameter.Name;
            }
        }

        public System.Collections.Generic.IList<IFilterDef> Filters
        {
            get
            {
                // Every read builds a new list of new FilterDefinition wrappers, so two reads
                // never return the same instances.
                return this.parameter.Filters.Select(entry => new FilterDefinition(entry.Value)).Cast<IFilterDef>().ToList();
            }
        }

        public string Value
        {
            get
            {
                // The index must lie within the editor's Path; this getter makes no range check of
                // its own.
                return this.editor.Path[this.index];
            }

            set
            {
                // Writing an equal value does nothing: no callback runs, no event is raised, and
                // ImportedKey is kept.
                if (this.editor.Path[this.index] != value)
                {
                    this.editor.Path[this.index] = value;
                    this.onChanged();
                    this.RaiseValueChanged();
                }
            }
        }

        public EventRunner.Optional<string> ImportedKey
        {
            get
            {
                return this.options;
            }

            set
            {
                this.options = value;
            }
        }

        public event System.Action ValueChanged
        {
            add
            {
                this.valueChangedHandlers += value;
            }

            remove
            {
                this.valueChangedHandlers -= value;
            }
        }

        public void Dispose()
        {
            this.editor.Changed -= RaiseValueChanged;
        }

        private void RaiseValueChanged()
        {
            // The imported key is cleared on each change because it may no longer fit the new
            // value.
            ImportedKey = default(EventRunner.Optional<string>);
            // The handlers are copied to a local before the null check, so removing one between
            // the check and the call cannot lead to a null invocation.
            var action = this.valueChangedHandlers;
            if (action != null)
            {
                action();
            }
        }
    }
}
