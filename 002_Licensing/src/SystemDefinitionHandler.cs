/*
 * Turns a selection record into a sound source item of the project. It converts the selected query
 * result into system-definition info, then asks the project for a matching item.
 */
namespace Licensing
{
    using System;
    using System.ComponentModel.Composition;
    using s4syno;
    using s4sy;
    using s4gco;
    using global::Geometry;

    [Export]
    internal class SystemDefinitionHandler : IRouteBuilder
    {
        #region Dependencies

        private readonly IScopeHandle systemDefinitionInfoFactory;
        private readonly IResettable databaseErrorMessageBoxController;
        #endregion


        #region Ctor(s) & Dtor
        public SystemDefinitionHandler(IScopeHandle systemDefinitionInfoFactory, IResettable databaseErrorMessageBoxController)
        {
            ArgumentGuard.ThrowIfNullNamed(systemDefinitionInfoFactory, nameof(systemDefinitionInfoFactory));
            ArgumentGuard.ThrowIfNullNamed(databaseErrorMessageBoxController, nameof(databaseErrorMessageBoxController));

            this.systemDefinitionInfoFactory = systemDefinitionInfoFactory;
            this.databaseErrorMessageBoxController = databaseErrorMessageBoxController;
        }
        #endregion


        #region Methods
        /// <summary>
        /// Returns null when the system definition cannot be read because of a database error (LocalServerException).
        /// Callers must handle that null.
        /// </summary>
        public ISoundSourceItem CreateView(IRecord selection, IProjectController project, IMetrics metrics)
        {
            IMediaInfo systemDefinition;
            try
            {
                systemDefinition = this.systemDefinitionInfoFactory.Convert(selection.Item);
            }
            catch (LocalServerException)
            {
                this.databaseErrorMessageBoxController.Show();
                return (null);
            }

            bool created;
            // IsLinearSubArray false routes to FindItem and true to FindItemOrCreate. The created
            // out value is not passed back to the caller.
            return (!selection.IsLinearSubArray) ? project.FindItem(systemDefinition, metrics, out created) : project.FindItemOrCreate(systemDefinition, metrics, out created);
        }
        #endregion
    }
}
