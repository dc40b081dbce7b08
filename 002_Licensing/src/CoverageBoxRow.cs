/*
 * Builds the four controls of one box row for a given box index and owns their disposal.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace Licensing
{
    internal class CoverageBoxRow : IDisposable
    {
        private readonly GainSelector _gainSelector;

        public CoverageBoxRow(int cuontedBoxes, IEditableSoundSource legacySoundSource,
            IValueHolder3 coverageAreaSelection, IValueHolder3 beamsteeringSelection,
            IObservableSeries<IPanelModel> soundSources, IObservableSeries<IVoiceHandle> coverageAreas, IToggleSource settings, int boxButtonHeight)
        {
            // The shared coverage-area selection goes to the number view, while the angle editor
            // receives beamsteeringSelection as its selection holder.
            CoverageSelector = new BoxNumberView(cuontedBoxes, legacySoundSource, coverageAreaSelection);
            SoundSourceSelector = new BoxTypeView(cuontedBoxes, legacySoundSource);
            IPlaybackState[] theme = legacySoundSource.Track.Style.States.ToArray();
            // Style states are indexed by box, so box n uses state n.
            _gainSelector = new GainSelector(theme[cuontedBoxes]);

            var level = _gainSelector.GainComboBox;
            level.Height = boxButtonHeight;
            level.Margin = new Padding(0, 0, 0, 3);
            // AngleCombo exposes the gain selector's combo box, sized to the box button height
            // with a 3-pixel bottom margin.
            AngleCombo = level;

            BoxAngleView = new BoxAngleEditor(cuontedBoxes, legacySoundSource, beamsteeringSelection, soundSources, coverageAreas, settings);
        }

        public Control CoverageSelector { get; private set; }

        public Control SoundSourceSelector { get; private set; }

        public Control AngleCombo { get; private set; }

        public Control BoxAngleView { get; private set; }

        /// <summary>
        /// Disposes the three views and the gain selector; the gain combo box is not disposed
        /// directly here.
        /// </summary>
        public void Dispose()
        {
            BoxAngleView.Dispose();
            CoverageSelector.Dispose();
            SoundSourceSelector.Dispose();
            _gainSelector.Dispose();
        }
    }
}
