/*
 * Builds three kinds of item tools from one shared set of collaborators: CreateDragTool yields an
 * AudienceDragTool, CreateResizeTool a ReceiverDragTool and CreateSelectTool a SnapDragTool, each
 * a new instance per call. All three receive boost, state, set3PositionPortUpdater and worldSpace,
 * and two of them also take one extra value holder.
 */
using s4dtd;
using s4dtg;

namespace Licensing {
    internal class ToolFactory : IStyleProvider
    {
        private readonly IValueHolder3 boost;
        private readonly IRefreshable2 state;
        private readonly IValueTransform set3PositionPortUpdater;
        private readonly IProfileHolder worldSpace;
        /// <summary>
        /// Passed only to AudienceDragTool.
        /// </summary>
        private readonly IValueHolder3 iIRResponseCSignal;
        /// <summary>
        /// Passed only to ReceiverDragTool.
        /// </summary>
        private readonly IValueHolder3 saturationResonanceCSignal;

        public ToolFactory(IValueHolder3 boost, IRefreshable2 state, IValueTransform set3PositionPortUpdater, IProfileHolder worldSpace, IValueHolder3 iIRResponseCSignal, IValueHolder3 saturationResonanceCSignal) {
            this.boost = boost;
            this.state = state;
            this.set3PositionPortUpdater = set3PositionPortUpdater;
            this.worldSpace = worldSpace;
            this.iIRResponseCSignal = iIRResponseCSignal;
            this.saturationResonanceCSignal = saturationResonanceCSignal;
        }

        public ICellBehavior CreateDragTool(IEditableItem wiring) {
            return new AudienceDragTool(wiring, boost, state, set3PositionPortUpdater, worldSpace, iIRResponseCSignal);
        }

        public ICellBehavior CreateResizeTool(IEditableItem position) {
            return new ReceiverDragTool(position, boost, state, set3PositionPortUpdater, worldSpace, saturationResonanceCSignal);
        }

        /// <summary>
        /// The only tool built without an extra value holder.
        /// </summary>
        public ICellBehavior CreateSelectTool(IEditableItem position) {
            return new SnapDragTool(position, boost, state, set3PositionPortUpdater, worldSpace);
        }

    }
}
