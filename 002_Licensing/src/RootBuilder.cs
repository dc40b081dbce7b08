/*
 * Innermost builder that turns a system item into a LoudspeakerSource. It hands the source the
 * injected dialog and transaction services and the current Parent builder.
 */
using FileDialogs;
using s4sogll;

namespace Licensing {
    internal class RootBuilder: IBuilder<IEditableDocument, SystemItemBase, EngineHandle> {
        private ITransactionFactory dataSheetCurveDrawer;
        private FileDialogFactory audioSignalPathVisibilitySetter;
        private DialogService audioSignalPathRemovingSetter;
        private IBuilder<IEditableDocument, SystemItemBase, EngineHandle> parent;

        public RootBuilder( ITransactionFactory dataSheetCurveDrawer, FileDialogFactory audioSignalPathVisibilitySetter, DialogService audioSignalPathRemovingSetter ) {
            this.audioSignalPathRemovingSetter = audioSignalPathRemovingSetter;
            this.audioSignalPathVisibilitySetter = audioSignalPathVisibilitySetter;
            this.dataSheetCurveDrawer = dataSheetCurveDrawer;
            // With Parent starting as itself, the builder works unwrapped. A wrapping
            // BuilderDecorator overwrites it, so built documents receive the outermost builder.
            this.Parent = this;
        }

        public IBuilder<IEditableDocument, SystemItemBase, EngineHandle> Parent {
            get {
                return parent;
            }

            set {
                this.parent = value;
            }
        }

        public IEditableDocument Build( SystemItemBase source, EngineHandle engine, IMetrics metrics, s4sin.SignalBuffer settings, s4sin.SignalBuffer otherSettings, GlobalNetwork network, IValueHolder3 selection ) {
            // Parent is read at each Build call, so a change made after construction applies to
            // later builds.
            return new LoudspeakerSource( source, engine, metrics, settings, otherSettings, network, selection, this.dataSheetCurveDrawer, this.Parent, this.audioSignalPathVisibilitySetter, this.audioSignalPathRemovingSetter );
        }
    }
}
