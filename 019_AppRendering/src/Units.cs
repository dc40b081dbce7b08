/*
 * Number of inches in one meter; multiply a length in meters by it to get inches.
 */
namespace App.Rendering
{
    #region Using Directives

    using System;

    #endregion

    public static class Units
    {
        public const Double InchesPerMeter = 39.37007874015748;    // 1 / 0.0254
    }
}
