/*
 * Forwards splay-angle requests for one element to the mechanics model. Setting an angle calls
 * UpdateAngleIndex, and listing the choices calls GetAnglesFor. No state is kept besides the
 * model.
 */
using System.Collections.Generic;
using BRASATRA.Plugin.LineArrayMechanics;
using BRASATRA.Plugin.LineArraySplayAngles;

namespace Licensing
{
    internal class LineArraySplayAngleAdapter : ILineArraySplayAngles
    {
        private readonly IMechanicsModel mechanicsModel;

        public LineArraySplayAngleAdapter(
            IMechanicsModel appState
        )
        {
            mechanicsModel = appState;
        }

        public void SetAngleToNextElement(
            IElement element,
            Angle angle
        )
        {
            // The angle is passed on unchanged. This class does not check it against the list from
            // GetAvailableAnglesToNextElement.
            mechanicsModel.UpdateAngleIndex(
                element,
                angle
            );
        }

        public IEnumerable<Angle> GetAvailableAnglesToNextElement(
            IElement element
        )
        {
            return mechanicsModel.
                GetAnglesFor(
                    element
                );
        }
    }
}
