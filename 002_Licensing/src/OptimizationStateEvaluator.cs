/*
 * Decides whether a flag selection needs the user's attention. A selection is consistent only when
 * TloEnabled, TltqEnabled, TltuEnabled and TltrEnabled are all on or all off, and, when
 * replacement is available, TlttEnabled matches them. The private instance only carries the
 * arguments for the static RequiresAttention. For example, all four on with replacement available
 * and TlttEnabled off needs attention; with replacement unavailable, TlttEnabled is ignored.
 */
namespace Licensing
{
    using s4fgi;

    internal class OptimizationStateEvaluator
    {
        private readonly IExtendedFlagSet flags;
        private readonly bool settingsReplaceAvailable;

        private OptimizationStateEvaluator(IExtendedFlagSet flags, bool settingsReplaceAvailable)
        {
            this.flags = flags;
            this.settingsReplaceAvailable = settingsReplaceAvailable;
        }

        public static bool RequiresAttention(IExtendedFlagSet flags, bool settingsReplaceAvailable)
        {
            return !new OptimizationStateEvaluator(flags, settingsReplaceAvailable).IsConsistent();
        }

        private bool IsConsistent()
        {
            return this.IsCompleteSelection() || this.IsEmptySelection();
        }

        private bool IsCompleteSelection()
        {
            return this.AreAllEnabled() && !this.IsSettingsReplaceMissing();
        }

        private bool IsEmptySelection()
        {
            return this.AreAllDisabled() && !this.IsSettingsReplaceSelected();
        }

        /// <summary>
        /// TltpEnabled, TltsEnabled and the position and rigging flags play no part in either
        /// check.
        /// </summary>
        private bool AreAllDisabled()
        {
            return !this.flags.TloEnabled && !this.flags.TltqEnabled && !this.flags.TltuEnabled && !this.flags.TltrEnabled;
        }

        private bool AreAllEnabled()
        {
            return this.flags.TloEnabled && this.flags.TltqEnabled && this.flags.TltuEnabled && this.flags.TltrEnabled;
        }

        private bool IsSettingsReplaceMissing()
        {
            return this.settingsReplaceAvailable && !this.flags.TlttEnabled;
        }

        private bool IsSettingsReplaceSelected()
        {
            return this.flags.TlttEnabled && this.settingsReplaceAvailable;
        }
    }
}
