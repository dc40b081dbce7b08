namespace Licensing
{
    using System.Collections.Generic;
    using s4fgi;

    /// <summary>
    /// Dialog presenter that edits copy flags and applies them to targets.
    /// </summary>
    internal class OptimizationPresenter
    {
        private readonly bool settingsReplaceAvailable;
        private readonly grde view;
        private readonly IExtendedFlagSet flags;
        private readonly IBatchWriter batchWriter;
        private readonly ISnapshot snapshot;
        private readonly IEnumerable<ISnapshotWriter> targets;
        private readonly IExtendedFlagSet defaults;

        internal OptimizationPresenter(gret viewFactory, ISnapshot snapshot, IEnumerable<ISnapshotWriter> targets, IExtendedFlagSet flags, ISnapshotFactory snapshotFactory, IBatchWriter batchWriter, bool settingsReplaceAvailable)
        {
            this.defaults = snapshotFactory.CreateDefault();
            this.flags = flags;
            this.batchWriter = batchWriter;
            this.snapshot = snapshot;
            this.targets = targets;
            this.settingsReplaceAvailable = settingsReplaceAvailable;

            this.view = viewFactory.apqt();
            this.view.wrki += OnApply;
            this.view.wrkj += OnSelectionChanged;
            this.view.wrkk += ResetToDefaults;
            this.view.wrkl += Close;

            // The replace option is shown only when available; the flag is otherwise neither shown
            // nor stored.
            if (this.settingsReplaceAvailable) this.view.ikng();
            else this.view.iknh();

            if (OptimizationStateEvaluator.RequiresAttention(this.flags, this.settingsReplaceAvailable)) this.view.ikni();
            else this.view.iknj();

            this.view.jyud = this.flags.IsVisible;
            this.view.jyue = this.flags.CopyAttributeB;
            this.view.jyuf = this.flags.CopyAttributeC;
            this.view.jyug = this.flags.CopyPositionX;
            this.view.jyuh = this.flags.CopyPositionY;
            this.view.jyui = this.flags.IsSelected;
            this.view.jyuj = this.flags.TloEnabled;
            this.view.jyuk = this.flags.TltpEnabled;
            this.view.jyul = this.flags.TltqEnabled;
            this.view.jyum = this.flags.TltrEnabled;
            this.view.jyuo = this.flags.TltsEnabled;
            if (this.settingsReplaceAvailable) this.view.jyun = this.flags.TlttEnabled;
            this.view.jyup = this.flags.TltuEnabled;
        }

        public void Refresh()
        {
            this.view.iknk();
        }

        private void ResetToDefaults()
        {
            this.view.jyud = this.defaults.IsVisible;
            this.view.jyue = this.defaults.CopyAttributeB;
            this.view.jyuf = this.defaults.CopyAttributeC;
            this.view.jyug = this.defaults.CopyPositionX;
            this.view.jyuh = this.defaults.CopyPositionY;
            this.view.jyui = this.defaults.IsSelected;
            this.view.jyuj = this.defaults.TloEnabled;
            this.view.jyuk = this.defaults.TltpEnabled;
            this.view.jyul = this.defaults.TltqEnabled;
            this.view.jyum = this.defaults.TltrEnabled;
            // Unlike the constructor and StoreFlags, this writes the replace flag even when
            // replace is unavailable; it is not stored later.
            this.view.jyun = this.defaults.TlttEnabled;
            this.view.jyuo = this.defaults.TltsEnabled;
            this.view.jyup = this.defaults.TltuEnabled;
        }

        private void Close()
        {
            this.view.iknl();
        }

        private void OnApply()
        {
            // Flags are stored before writing so the batch uses the dialog's choices and they
            // persist for the next opening.
            this.StoreFlags();
            this.batchWriter.WriteBatch(this.snapshot, this.targets, this.flags, this.settingsReplaceAvailable);
            this.Close();
        }

        private void OnSelectionChanged()
        {
            // Evaluates the flags currently shown in the view, so the indicator updates before
            // anything is stored.
            if (OptimizationStateEvaluator.RequiresAttention(new FlagSet2(this.view.jyud, this.view.jyue, this.view.jyuf, this.view.jyug, this.view.jyuh, this.view.jyui, this.view.jyuj, this.view.jyuk, this.view.jyul, this.view.jyum, this.view.jyun, this.view.jyuo, this.view.jyup), this.settingsReplaceAvailable))
            {
                this.view.ikni();
            }
            else
            {
                this.view.iknj();
            }
        }

        private void StoreFlags()
        {
            this.flags.IsVisible = this.view.jyud;
            this.flags.CopyAttributeB = this.view.jyue;
            this.flags.CopyAttributeC = this.view.jyuf;
            this.flags.CopyPositionX = this.view.jyug;
            this.flags.CopyPositionY = this.view.jyuh;
            this.flags.IsSelected = this.view.jyui;
            this.flags.TloEnabled = this.view.jyuj;
            this.flags.TltpEnabled = this.view.jyuk;
            this.flags.TltqEnabled = this.view.jyul;
            this.flags.TltrEnabled = this.view.jyum;
            if (this.settingsReplaceAvailable) this.flags.TlttEnabled = this.view.jyun;
            this.flags.TltsEnabled = this.view.jyuo;
            this.flags.TltuEnabled = this.view.jyup;
        }
    }
}
