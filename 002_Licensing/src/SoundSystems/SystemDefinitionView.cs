/*
 * Presents one stored sound-system definition as a view with an icon, accent color and caption.
 * The constructor converts the definition into a SystemStyle and, depending on SystemType, decodes
 * it into at most one of a loudspeaker, cluster or line array. ActiveStyle then reads the base
 * style back from whichever object was decoded, and Icon and AccentColor are computed from that
 * style on first access and cached. The layout getters return the method data of the decoded
 * object, or null for the other kinds.
 */
using eaba;
using S4.GUI.WinForms.ExtendedControls;
using System;
using System.Drawing;
using BRASATRA.Sync;
using BRASATRA.SoundSources.GLL;
using S4.FormatSpecs.Gll;

namespace SoundSystems
{
    internal class SystemDefinitionView : SystemViewBase, ISoundSystemView, IPresentable
    {
        #region members
        /// <summary>
        /// The constructor sets only the one of these three fields that matches SystemType; the
        /// other two stay null.
        /// </summary>
        BRASATRA.SoundSources.ILibrary library = null;
        BRASATRA.SoundSources.ILoudspeaker loudspeaker = null;
        BRASATRA.SoundSources.IClusterLoudspeaker cluster = null;
        BRASATRA.SoundSources.ILinearray linearray = null;
        Bitmap icon = null;
        Color accentColor;

        #endregion

        public SystemDefinitionView(BRASATRA.SoundSources.ILibrary library, SystemDefinitionData definitionData)
            : base(definitionData)
        {
            this.library = library;
            // Checked after the library is stored, but before any conversion or decoding is
            // attempted.
            if (definitionData.Definition == null)
                throw new InvalidOperationException();

            SystemStyle definition = SystemDefinitionConverter.Convert(definitionData.Definition);

            s4sogll.SpeakerLayoutBuilder decoder = new s4sogll.SpeakerLayoutBuilder();
            // A SystemType outside these three cases leaves all three fields null, so ActiveStyle
            // returns null and every layout getter returns null.
            switch (SystemType)
            {
                case BRASATRA.Focus.Model.SystemDefinitionType.Loudspeaker:
                loudspeaker = decoder.DecodeLoudspeaker(definition);
                break;
                case BRASATRA.Focus.Model.SystemDefinitionType.Cluster:
                cluster = decoder.DecodeLoudspeakerCluster(definition);
                break;
                case BRASATRA.Focus.Model.SystemDefinitionType.Linearray:
                linearray = decoder.DecodeLinearray(definition);
                break;
            }

            // The caption is the compact text of the converted definition, fixed once at
            // construction.
            Caption = definition.GetText(ViewMode.Compact);
        }


        #region LS_Helpers
        public override Bitmap Icon
        {
            get
            {
                // Built once from ActiveStyle and reused on later reads.
                if(icon == null)
                    icon = SystemViewBase.CreateIcon(ActiveStyle);
                return icon;
            }
        }

        public override Color AccentColor
        {
            get
            {
                // A default Color field is empty, so the first read computes the value; a color
                // from FromArgb is never empty, so later reads return the cached value.
                if (accentColor.IsEmpty)
                {
                    var themeColor = Color.FromArgb(ActiveStyle.ThemeColor);
                    // Alpha is forced to 255 so the accent is always opaque, e.g. ThemeColor
                    // 0x00FF8000 gives A=0, R=255, G=128, B=0, which becomes A=255 with the same
                    // RGB.
                    accentColor = Color.FromArgb(alpha: 255, red: themeColor.R, green: themeColor.G, blue: themeColor.B);
                }
              
                return accentColor;
            }
        }

        /// <summary>
        /// This and the following text properties give empty strings rather than null.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                return String.Empty;
            }
        }

        public override string Description
        {
            get
            {
                return String.Empty;
            }
        }

        public override string Summary
        {
            get
            {
                return String.Empty;
            }
        }

        public override string Remarks
        {
            get
            {
                return  String.Empty;
            }
        }


        public override string Category
        {
            get
            {
                return String.Empty;
            }
        }


        public override SystemStyle ActiveStyle
        {
            get
            {
                // Depends on the constructor having decoded the object for this same SystemType.
                switch (SystemType)
                {
                    case BRASATRA.Focus.Model.SystemDefinitionType.Loudspeaker:
                         return loudspeaker.SoundSourceDefinition;
                    case BRASATRA.Focus.Model.SystemDefinitionType.Cluster:
                        return cluster.Base;
                    case BRASATRA.Focus.Model.SystemDefinitionType.Linearray:
                        return linearray.Basegeometry;
                    default:
                        return null;
                }             
            }
        }

        public BRASATRA.SoundSources.ILibrary Library
        {
            get => library;
        }



        /// <summary>
        /// Returns the same library instance as Library, visible only within the assembly.
        /// </summary>
        internal BRASATRA.SoundSources.ILibrary OwningLibrary
        {
            get { return library; }
        }

        public s4sogll.LoudspeakerLayout GetLoudspeakerLayout()
        {
            // Null when this view was not decoded as a single loudspeaker.
            if(loudspeaker!=null)
            return loudspeaker.GetMethodData();
            return null;
        }

        public s4sogll.ClusterLayout GetClusterLayout()
        {
            if(cluster!=null)
            return cluster.GetMethodData();

            return null;
        }

        public s4sogll.LinearArrayLayout GetLinearArrayLayout()
        {
            if (linearray != null)
                return linearray.GetMethodData();
            return null;
        }

       

        #endregion
    }
}
