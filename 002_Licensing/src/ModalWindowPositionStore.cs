/*
 * Keeps modal window positions in memory by id and round-trips them through a single XML string in
 * the app settings. The constructor loads that string, and if parsing fails it clears the setting
 * and keeps whatever entries were already added. SetPosition and GetPosition validate ids and work
 * on the dictionary. Changes reach the settings only when SavePositions rebuilds and serializes
 * the whole document.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Castle.Core.Internal;
using BRASATRA.Focus.GUI.Interfaces;
using S4.GUI;
using System.ComponentModel.Composition;
using System.Xml.Linq;


[Export]
class ModalWindowPositionStore : IModalWindowPosPersistenceClass, IPositionStore
{
    public ModalWindowPositionStore()
    {
        this.positions = new Dictionary<string, WindowPosition>();

        // If nothing has been saved yet, the store starts with an empty dictionary.
        if (AppConfig.Default.ModalWindowPositions.IsNullOrEmpty()) return;
        try
        {
            ParseWindowPositionString();
        }
        catch (Exception)
        {
            // A malformed string is dropped so the next start does not fail on it again; entries
            // parsed before the error stay in the dictionary.
            AppConfig.Default.ModalWindowPositions = "";
        }
    }

    public void SetPosition(string windowId, WindowPosition position)
    {
        ValidateWindowId(windowId);
        // Indexer assignment replaces an existing entry instead of throwing on a duplicate id.
        this.positions[windowId] = position;
    }

    public IPositionHolder<WindowPosition> GetPosition(string windowId)
    {
        ValidateWindowId(windowId);
        // Unknown ids yield null, so callers must handle the case where no position is stored.
        if (this.positions.ContainsKey(windowId))
            return (IPositionHolder<WindowPosition>)(this.positions[windowId]);
        return (IPositionHolder<WindowPosition>)null;
    }
    
    public void SavePositions() { ToSettings(); }

    /// <summary>
    /// Check if the given id contains only letters and numbers.
    /// As such it will be persistent in the settings xml file
    /// </summary>
    private static void ValidateWindowId(string windowId)
    {
        // Ids become XML element names, so anything other than letters and digits could break
        // saving or parsing, and an empty id or one starting with a digit is rejected too. A
        // null id throws before validation.
        if (windowId.Any(c => !Char.IsLetterOrDigit(c)) || windowId.Length == 0 || Char.IsDigit(windowId[0]))
        {
            throw new ArgumentException("The control info id can only contain letters and numbers. No whitespace!");
        }
    }

    private void ToSettings()
    {
        var xDocument = GetPositionsXDocument();
        string posString = Serialize(xDocument);
        AppConfig.Default.ModalWindowPositions = posString;
    }


    private static string Serialize(XDocument xmlDoc)
    {
        var stringOut = new StringBuilder();

        // A plain StringWriter reports UTF-16, which XDocument.Save would write into the
        // declaration; this writer reports UTF-8 so the header matches the declared encoding.
        var strWrt = new Utf8StringWriter(stringOut, Encoding.UTF8);

        // DisableFormatting keeps the string on one line with no added whitespace.
        xmlDoc.Save(strWrt, SaveOptions.DisableFormatting);

        //create final string
        string sRet = strWrt.ToString();

        return sRet;
    }

    private XDocument GetPositionsXDocument()
    {
        //create xDoc
        var xDocument = new XDocument(new XElement("root",positions.Select(kvp => CreatePosXElement(kvp))));
        xDocument.Declaration = new XDeclaration("1.0", "utf-8", null);

        return xDocument;
    }

    private void ParseWindowPositionString()
    {
        var xDocument = XDocument.Parse(AppConfig.Default.ModalWindowPositions);
        
        foreach (var posElement in xDocument.Root.Elements())
        {
            ParsePosElement(posElement);
        }
    }

    private void ParsePosElement(XElement posElement)
    {
        var posString = posElement.Value;
        // Fields are read in the order CreatePosXElement writes them: top, left, height, width.
        // Fewer than four parts, a non-number or a repeated element name throws, and the
        // constructor catches it.
        var dataArray = posString.Split('|');
        
        this.positions.Add(
            posElement.Name.ToString(), 
            new WindowPosition
            {
                Top = Int32.Parse(dataArray[0]),
                Left = Int32.Parse(dataArray[1]),
                Height = Int32.Parse(dataArray[2]),
                Width = Int32.Parse(dataArray[3])
            });
    }

    private static XElement CreatePosXElement(KeyValuePair<string, WindowPosition> entry)
    {
        return new XElement(
            entry.Key, 
            String.Format("{0}|{1}|{2}|{3}", 
                entry.Value.Top, 
                entry.Value.Left, 
                entry.Value.Height, 
                entry.Value.Width
            )
        );
    }

    /// <summary>
    /// String writer which reports a dedicated encoding
    /// </summary>
    private class Utf8StringWriter : StringWriter
    {
        /// <summary>Construct a StringWriter with the specified Encoding</summary>
        public Utf8StringWriter(StringBuilder builder, Encoding encoding) : base(builder)
        {
            this.encoding = encoding;
        }

        /// <summary>Dedicated Encoding</summary>
        public override Encoding Encoding
        {
            get { return encoding; }
        }

        private readonly Encoding encoding;
    }

    private readonly Dictionary<string, WindowPosition> positions;
}
