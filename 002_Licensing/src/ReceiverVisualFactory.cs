namespace Licensing
{
    /// <summary>
    /// Visu factory to represent a <see cref="IExecutableNode" /> with known <see cref="IValueHolder3" /> from <see cref="IPositionable" />.
    /// </summary>
    /// <seealso cref="IResolver2{T}" />
    internal class ReceiverVisualFactory : IResolver2<IExecutableNode>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReceiverVisualFactory" /> class.
        /// </summary>
        /// <param name="flaggingDatabase">The distributed signal network database.</param>
        /// <param name="groupInfo">The group database.</param>
        /// <param name="projectionPlane">The projection plane.</param>
        /// <param name="settings">The visu settings.</param>
        /// <param name="layerInfo">The layer information.</param>
        /// <exception cref="System.ArgumentNullException">
        /// flaggingDatabase
        /// or
        /// groupInfo
        /// or
        /// projectionPlane
        /// or
        /// settings
        /// or
        /// layerInfo
        /// </exception>
        public ReceiverVisualFactory(IValueHolder3 flaggingDatabase, IValueHolder3 groupInfo, IPositionable projectionPlane, s4dti.ThemeManager settings, IIntMap layerInfo)
        {
            Validation.ArgumentGuard.ThrowIfNull(flaggingDatabase);
            Validation.ArgumentGuard.ThrowIfNull(groupInfo);
            Validation.ArgumentGuard.ThrowIfNull(projectionPlane);
            Validation.ArgumentGuard.ThrowIfNull(settings);
            Validation.ArgumentGuard.ThrowIfNull(layerInfo);

            this.flaggingDatabase = flaggingDatabase;
            this.groupInfo = groupInfo;
            this.projectionPlane = projectionPlane;
            this.settings = settings;
            this.layerInfo = layerInfo;
        }

        public IBackground CreateVisu(IExecutableNode receiver)
        {
            return new ReceiverGroup(flaggingDatabase, groupInfo, receiver, projectionPlane, settings, layerInfo);
        }

        private readonly IValueHolder3 flaggingDatabase;
        private readonly IValueHolder3 groupInfo;
        private readonly IPositionable projectionPlane;
        private readonly s4dti.ThemeManager settings;
        private readonly IIntMap layerInfo;
    }
}
