/*
 * Like the move callback, plus the project-changed stage in which the update happened.
 */
namespace Licensing
{
    internal delegate void ObjectUpdatedHandler(object sender, double x, double y, bool isActive, PointConstraint constraint, BRASATRA.Focus.Model.ProjectChangedStage stage);
}
