/*
 * Lists the selectable angles for each line-array element and records which one is chosen. The
 * angles come from the sound source track segment at the element's position in the collection. A
 * chosen angle that matches one of those routes has its index written to the element's source
 * owner; any other value opens an error dialog. Changes to the element collection are passed on as
 * AnglesChanged, and a Hidden status is passed on as SelectionChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BRASATRA.Plugin.LineArrayMechanics;

namespace Licensing
{
    /// <inheritdoc />
    internal class ElementAngleTracker : IMechanicsModel
    {
        private readonly DialogService dialogService;
        private readonly IElementCollection elements;
        private readonly IEditableSoundSource soundSource;

        /// <inheritdoc />
        internal ElementAngleTracker(IElementCollection elements, IPanelModel panel, IStatusSource3 statusSource, DialogService dialogService)
        {
            this.elements = elements;
            this.dialogService = dialogService;
            statusSource.StatusChanged += OnStatusChanged;
            // The cast yields null when panel.Tag holds another type, so IsReady and GetAnglesFor
            // need the tag to be an IEditableSoundSource.
            soundSource = panel.Tag as IEditableSoundSource;
            this.elements.Changed += OnElementsChanged;
        }

        private IEditableSoundSource SoundSource => soundSource;
        /// <inheritdoc />
        public bool IsReady => SoundSource.IsReadOnly;
        /// <inheritdoc />
        public IEnumerable<IElement> Elements => elements;
        /// <inheritdoc />
        public event Action AnglesChanged;

        /// <inheritdoc />
        public event Action SelectionChanged;

        /// <inheritdoc />
        public void UpdateAngleIndex(IElement element, Angle angle)
        {
            var source = elements.GetSource(element);
            var angles = this.GetAnglesFor(element).ToList();
            // A candidate matches when its label is equal and AlmostEquals accepts the two values
            // with the argument 5. SingleOrDefault throws if two candidates match, and yields null
            // if none does, which leads to the error dialog instead of a change.
            var match = angles.SingleOrDefault(candidate => candidate.Label == angle.Label && s4ut.DoubleExtensions.AlmostEquals(candidate.Value, angle.Value, 5));
            if (match != null)
            {
                // The stored index is the angle's position in the route order of the element's
                // segment, the same order GetAnglesFor produces; for example, matching the third
                // route stores 2.
                var index = angles.IndexOf(match);
                source.Owner.Index = index;
                return;
            }
            ShowValidationError();
        }

        /// <inheritdoc />
        public IEnumerable<Angle> GetAnglesFor(IElement element)
        {
            var markers = SoundSource.Track.Segments.ToList();
            var index = elements.IndexOf2(element);
            // An element positioned past the last segment gets no angles, so any UpdateAngleIndex
            // call for it ends in the error dialog.
            if (index >= markers.Count)
            {
                return new Angle[0];
            }
            // The routes are copied into a list first, but the final Select is lazy, so each
            // enumeration of the result builds new Angle objects.
            return markers[index].Resolver.Routes.Select(route => new Tuple<string, double>(route.Label, route.Value)).ToList().Select(pair => new Angle(pair.Item1, pair.Item2));
        }

        private void OnElementsChanged()
        {
            s4co.EventRaiser.Raise(AnglesChanged);
        }

        private void OnStatusChanged(ViewFlags flags)
        {
            // The flags are compared with equality, so only the exact Hidden value raises
            // SelectionChanged.
            if (flags == ViewFlags.Hidden)
            {
                s4co.EventRaiser.Raise(SelectionChanged);
            }
        }

        private void ShowValidationError()
        {
            // Intro, splay-angle hint and rejection outro are joined with blank lines between
            // them.
            var message = BRASATRA.Focus.Strings.PluginApiConfigurationChangeValidationErrorIntro + "\r\n\r\n" + BRASATRA.Focus.Strings.PluginApiConfigurationChangeValidationErrorSetSplayAngle + "\r\n\r\n" + BRASATRA.Focus.Strings.PluginApiConfigurationChangeValidationErrorOutroRejection;
            var dialog = dialogService.CreateMessageBox();
            dialog.Buttons = MessageButtons.Ok;
            dialog.Caption = BRASATRA.Focus.Strings.PluginApiConfigurationChangeValidationErrorTitle;
            dialog.Text = message;
            dialog.Icon = MessageIcon.Critical;
            dialog.Show();
        }
    }
}
