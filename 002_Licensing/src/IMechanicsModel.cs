/*
 * Line-array mechanics: a ready flag, the elements, the angles listed for each element and angle
 * updates, with separate events for angle and selection changes. IMechanicsFactory creates these
 * models, and IMechanicsProvider and ISplayAnglesProvider take them.
 */
using System;
using System.Collections.Generic;

namespace Licensing
{
    internal interface IMechanicsModel
    {
        bool IsReady { get; }
        System.Collections.Generic.IEnumerable<BRASATRA.Plugin.LineArrayMechanics.IElement> Elements { get; }
        event System.Action AnglesChanged;
        event System.Action SelectionChanged;
        void UpdateAngleIndex(BRASATRA.Plugin.LineArrayMechanics.IElement element, BRASATRA.Plugin.LineArrayMechanics.Angle angle);
        System.Collections.Generic.IEnumerable<BRASATRA.Plugin.LineArrayMechanics.Angle> GetAnglesFor(BRASATRA.Plugin.LineArrayMechanics.IElement element);
    }
}
