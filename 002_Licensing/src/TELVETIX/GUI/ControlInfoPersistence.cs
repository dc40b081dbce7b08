/*
 * Keeps window position and size rectangles in memory, keyed by a letters-and-digits id, and
 * persists them as one XML string in a configuration setting. The constructor parses that setting,
 * if it is non-empty, into the dictionary. Callers set and read entries; only Save rebuilds the
 * XML from every entry and writes it back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using ptoj = TELVETIX.Config.TELVETIXConfiguration;
using s4gco = S4.GUI.Controls.Logic.ControlInfoPersistence;
using pvcr = S4.GUI.Interfaces.IControlInfoPersistence;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Linq;
using Castle.Core.Internal;

namespace TELVETIX.GUI
{
	[Export]
	class ControlInfoPersistence : s4gco.ControlInfoPersistenceBase, pvcr
	{
		readonly Dictionary<string,s4gco.ControlInfo> controlInfos;

		public ControlInfoPersistence(  )
		{
			controlInfos = new Dictionary<string,s4gco.ControlInfo>();
			if ( ptoj.Default.ModalWindowPositions.IsNullOrEmpty() )
			{
				return;
			}
			try
			{
				Load(  );
			}
			catch ( Exception )
			{
				// Any malformed stored text (bad XML, a value with fewer than four parts, a
				// non-integer, a duplicate name) clears the setting, but entries parsed before the
				// failure stay in memory.
				ptoj.Default.ModalWindowPositions = "";
			}
		}
		public void SetControlInfo( string id , s4gco.ControlInfo info )
		{
			ValidateId( id );
			// An existing entry with the same id is overwritten.
			controlInfos[ id ] = info;
		}
		public s4co.Optional<s4gco.ControlInfo> GetControlInfo( string id )
		{
			ValidateId( id );
			if ( controlInfos.ContainsKey( id ) )
			{
				return (s4co.Optional<s4gco.ControlInfo>)controlInfos[ id ];
			}
			return default(s4co.Optional<s4gco.ControlInfo>);
		}
		public void Save(  )
		{
			WriteToConfiguration(  );
		}
		static void ValidateId( string id )
		{
			// A null id throws here, from Any.
			if ( id.Any( x => !char.IsLetterOrDigit( x ) ) )
			{
				throw new ArgumentException( "The control info id can only contain letters and numbers. No whitespace!" );
			}
		}
		void WriteToConfiguration(  )
		{
			var doc = CreateDocument(  );
			var text = Serialize( doc );
			ptoj.Default.ModalWindowPositions = text;
		}
		static string Serialize( XDocument document )
		{
			var sb = new StringBuilder(  );
			// Reporting UTF-8 makes the written declaration say utf-8 instead of StringWriter's
			// default UTF-16.
			var textWriter = new EncodingStringWriter( sb, Encoding.UTF8 );
			document.Save( textWriter, SaveOptions.DisableFormatting  );
			var rvalue = textWriter.ToString();
			return rvalue;
		}
		XDocument CreateDocument(  )
		{
			// Each entry becomes an element whose text is Left|Top|Width|Height, e.g.
			// "10|20|300|200". Encoding the name makes ids that start with a digit valid XML
			// names.
			var rvalue = new XDocument( new XElement( "root", controlInfos.Select( x => new XElement( XmlConvert.EncodeLocalName( x.Key ), string.Format( "{0}|{1}|{2}|{3}", x.Value.Left, x.Value.Top, x.Value.Width, x.Value.Height ) ) ) ) );
			rvalue.Declaration = new XDeclaration( "1.0" , "utf-8" , null );
			return rvalue;
		}
		void Load(  )
		{
			var doc = XDocument.Parse( ptoj.Default.ModalWindowPositions );
			foreach ( var element in doc.Root.Elements() )
			{
				LoadElement( element );
			}
		}
		void LoadElement( XElement element )
		{
			var values = element.Value.Split( '|' );
			// Add throws on a repeated decoded name, which aborts the whole load.
			controlInfos.Add( XmlConvert.DecodeName( element.Name.ToString() ) , new s4gco.ControlInfo{ Left = int.Parse( values[ 0 ] ), Top = int.Parse( values[ 1 ] ), Width = int.Parse( values[ 2 ] ), Height = int.Parse( values[ 3 ] ) } );
		}
		class EncodingStringWriter : StringWriter
		{
			readonly Encoding encoding;

			public EncodingStringWriter ( StringBuilder builder , Encoding encoding )
				: base (builder)
			{
				this.encoding = encoding;
			}
			public override Encoding Encoding
			{
				get{ return encoding; }
			}
		}
	}
}
