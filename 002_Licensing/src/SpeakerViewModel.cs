/*
 * Presents a patch editor's chosen speaker channel and its filter parameters, using the speaker
 * definition to look up box types and their input configurations. Parameters is rebuilt when the
 * object is created and whenever the editor is cleared, with one FilterParameter for each input of
 * the selected configuration, each bound to one index of the editor's Path. Setting SelectedName
 * writes the editor's Name, calls onChanged and raises Notified. That setter does not rebuild the
 * parameter list itself.
 */
namespace Licensing
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using s4fgi;
    using s4sogll;

    internal class SpeakerViewModel : ISpeakerViewModel
    {
        private readonly IPatchEditor editor;
        private readonly System.Action onChanged;
        private readonly LinearrayBlock speakerDefinition;
        private readonly List<IFilterParameter> parameters = new List<IFilterParameter>();

        internal SpeakerViewModel(IPatchEditor editor, System.Action onChanged, LinearrayBlock speakerDefinition)
        {
            if (speakerDefinition == null)
            {
                throw new System.Exception("Cannot initialized without valid speaker def.");
            }

            this.editor = editor;
            this.editor.Cleared += this.OnEditorCleared;
            this.onChanged = onChanged;
            this.speakerDefinition = speakerDefinition;
            this.RebuildParameters();
        }

        public System.Collections.Generic.IList<IChannelItem> Channels
        {
            get
            {
                // Each read builds a new list from the box type named by the editor's Output,
                // pairing each configuration key with that configuration's name.
                return this.speakerDefinition.BoxTypes[this.editor.Output.Name].InputConfigurations.Select(entry => new LabelledItem(entry.Key, entry.Value.Name)).Cast<IChannelItem>().ToList();
            }
        }

        public string SelectedName
        {
            get
            {
                return this.editor.Name;
            }

            set
            {
                if (this.editor.Name != value)
                {
                    this.editor.Name = value;
                    onChanged();
                    // The notification is raised after the callback, so listeners see the updated
                    // Name.
                    this.RaiseNotified(grfa.bcba);
                }
            }
        }

        public System.Collections.Generic.IList<IFilterParameter> Parameters
        {
            get
            {
                return this.parameters;
            }
        }

        public event Action<grfa> Notified
        {
            add
            {
                this.notifiedHandlers += value;
            }

            remove
            {
                this.notifiedHandlers -= value;
            }
        }

        private event Action<grfa> notifiedHandlers;

        private void OnEditorCleared()
        {
            this.RebuildParameters();
            // The notification follows the rebuild, so handlers see the new Parameters list.
            this.RaiseNotified(grfa.bcbc);
        }

        private void RebuildParameters()
        {
            // Nothing is rebuilt until the output, the output name and the channel name are all
            // set; until then the old parameters are kept unchanged.
            if (this.editor.Output == null || this.editor.Output.Name == null || this.editor.Name == null)
            {
                return;
            }
            // The old parameters are disposed first, so they stop listening to the editor's
            // Changed event.
            foreach (var parameter in this.parameters)
            {
                ((IDisposable)parameter).Dispose();
            }
            this.parameters.Clear();
            InputConfiguration channel;
            channel = this.speakerDefinition.BoxTypes[this.editor.Output.Name].InputConfigurations[this.editor.Name];

            // The running index ties each parameter to the Path slot at the same position as its
            // input; for example, the third input reads Path[2].
            var i = 0;
            foreach (var parameterDefinition in channel.Inputs)
            {
                this.parameters.Add(new FilterParameter(this.editor, i++, parameterDefinition, this.onChanged));
            }
        }

        private void RaiseNotified(grfa kind)
        {
            var action = this.notifiedHandlers;
            if (action != null)
            {
                action(kind);
            }
        }
    }
}
