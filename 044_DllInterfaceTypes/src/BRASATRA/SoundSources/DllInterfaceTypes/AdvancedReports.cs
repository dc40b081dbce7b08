using System.Collections.Generic;
namespace BRASATRA.SoundSources.DllInterfaceTypes
{
	/// <summary>
	/// Position is an int shared by all report elements; nothing here says how ties are resolved.
	/// </summary>
	public interface IReportImage
	{
		int Position { get; }
		SerializableImage Image { get; }
		string Description { get; }
	}

	/// <summary>
	/// Rows and Columns are reported on their own and are not tied by any check to the cells in
	/// Cells.
	/// </summary>
	public interface IReportTable
	{
		int Position { get; }
		int Rows { get; }
		int Columns { get; }
		string Caption { get; }

		/// <summary>
		/// Each Cell carries its own row and column, so the order of this list does not decide
		/// where a cell appears.
		/// </summary>
		IList<Cell> Cells { get; }
	}

	/// <summary>
	/// Numeric values are given explicitly; keep them stable when adding members, because Cell is
	/// serializable and stores this type.
	/// </summary>
	public enum CellType
	{
		Default=0,
		Header=1,
		Highlight=2,
		Error=3,
		Warning=4,
		Body=5,
		Section=6,
		Link=7,
		HeaderColumnContainer=8
	}

	public interface IReportParagraph
	{
		int Position { get; }
		string Text { get; }
	}

	/// <summary>
	/// Element resembling a header, to order text, tables and images within columns.
	/// </summary>
	/// <remarks>
	/// When the report is generated, there will be a header created also in the report with the level given. This header will also be used in the contents, the table of figures and the table of abbreviations if one of these contain entries.
	/// </remarks>
	public interface IReportHeading
	{
		int Position { get; }
		string Text { get; }
		int Level{ get; }
	}

	/// <summary>
	/// Element to hold a number of columns of different size, text, tables and images. 
	/// </summary>
	/// <remarks>
	/// Which columns should be printed next to each other is decided relating to the sum of the column sizes. If a column doesn't fit next to other columns anymore, it will be printed below.
	/// </remarks>
	public interface IReportMulticolumn
	{
		int Position { get; }
		IList<IReportColumn> Columns { get; }
	}

	/// <summary>
	/// Element to hold a number of tables, images and paragraphs that should be printed in the same column.
	/// </summary>
	public interface IReportColumn
	{
		IList<IReportTable> Tables { get; }
		IList<IReportImage> Images { get; }
		IList<IReportParagraph> Paragraphs { get; }
	}

	/// <summary>
	/// Each list is separate; Position on each element is what orders elements across the lists.
	/// </summary>
	public interface IReportProviderV2
	{
		IList<IReportTable> Tables { get; }
		IList<IReportImage> Images { get; }
		IList<IReportParagraph> Paragraphs { get; }
		IList<IReportHeading> Headings { get; }
		IList<IReportMulticolumn> MultiColumn { get;}
	}
}
