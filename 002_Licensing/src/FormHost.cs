/*
 * Holds a window, a list of sound source entries and a spectrum sample for an IHost consumer. The
 * window is kept in a static field, so every FormHost instance reads and writes the same Form
 * through both HostForm and the explicit IHost.Window.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Licensing
{
    internal class FormHost : IHost
    {
        public static Form HostForm
        {
            get
            {
                return hostForm;
            }

            set
            {
                hostForm = value;
            }
        }

        public List<ISoundSourceItem> Entries
        {
            get
            {
                return entries;
            }
            private set
            {
                entries = value;
            }
        }

        public SpectrumSample Config
        {
            get
            {
                return config;
            }
            set
            {
                if (config != value)
                {
                    config = value;
                }
            }
        }

        Form IHost.Window { get { return HostForm; } set { HostForm = value; } }


        public FormHost()
        {
            Entries = new List<ISoundSourceItem>();
        }


        public void Load(IEnumerable<ISoundSourceItem> items)
        {
            // Copies the items into a new list, so later changes to the source sequence do not
            // reach Entries; a null items argument makes the List constructor throw
            // ArgumentNullException.
            Entries = new List<ISoundSourceItem>(items);
        }

        private SpectrumSample config;
        private static Form hostForm;
        private List<ISoundSourceItem> entries;
    }
}
