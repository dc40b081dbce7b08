/*
 * Reads comma-separated text files line by line and checks that expected keywords appear.
 * LineReader and KeyScanner each own a StreamReader, a line counter and one LineTokens, which
 * every ReadLine overwrites with the new line's fields, so Tokens always reflects the last line
 * read. KeyReader and KeyScanner skip blank lines and lines whose first field starts with ';', and
 * stop at the first other line, which must carry the key with enough fields. LineTokens splits a
 * line on its separator while keeping quoted text whole, and hands out fields by 1-based index.
 */
using System;

namespace s3
{
	public class KeyReader:LineReader
	{
		public KeyReader(string path)
		{
			Open(path);
		}

		/// <summary>
		/// Starts from wherever the given reader stands; LineNumber counts only the lines this
		/// object reads.
		/// </summary>
		public KeyReader(System.IO.StreamReader reader)
		{
			Reader=reader;
			SetLineNumber(0);
		}
	
		/// <summary>
		/// Returns the index in keys of the key found on the first non-blank, non-';' line, or -1
		/// with error set. itemCounts[i] is the minimum field count for keys[i], the key field
		/// included; a line with fewer fields fails instead of being skipped. Reaching the end of
		/// input also fails. The first field is compared after trimming and removing quotes.
		/// </summary>
		public int ExpectKeys(string[] keys,int[] itemCounts,out string error)
		{
			error="";
			int found=-1;
			while(true)
			{
				if(!ReadLine())
				{
					if(keys.Length==1)
					{
						error="Expecting key <"+keys[0]+">";
					}
					else
					{
						error="Expecting one of the following keys: ";
						for(int i=0;i<keys.Length;i++)
						{
							error+="\n <"+keys[i]+">";
						}
					}
					break;
				}
				if(Tokens.Count()>0)
				{
					int match=-1;
					for(int i=0;i<keys.Length;i++)
					{
						if(Tokens.GetText(1)==keys[i])
						{
							match=i;
							break;
						}
					}
					if(match>=0)
					{
						if(Tokens.Count()>=itemCounts[match])
						{
							found=match;
							break;
						}
						error="Bad number of items for key <"+keys[match]+">, expected: "+itemCounts[match].ToString()+" items";
						break;
					}
					// A non-matching line is passed over only when its first field starts with
					// ';'; any other line ends the search with an error.
					if(!Tokens.GetText(1).Trim().StartsWith(";"))
					{
						if(keys.Length==1)
						{
							error="Expecting key <"+keys[0]+">";
						}
						else
						{
							error="Expecting one of the following keys: ";
							for(int i=0;i<keys.Length;i++)
							{
								error+="\n <"+keys[i]+">";
							}
						}
						break;
					}
				}
			}
			return found;
		}
	
		/// <summary>
		/// True only when the single key was found; otherwise error explains why.
		/// </summary>
		public bool ExpectKey(string key,int itemCount,out string error)
		{
			string[] keys=new string[]{key};
			int[] itemCounts=new int[]{itemCount};
			int found=ExpectKeys(keys,itemCounts,out error);
			return found==0;
		}
	}

	public class LineReader
	{
		private readonly LineTokens tokens=new LineTokens();

		private int lineNumber=0;

		private System.IO.StreamReader reader=null;

		/// <summary>
		/// Opens the file and resets the count; Tokens still holds the last line of any earlier
		/// reader until the next ReadLine.
		/// </summary>
		public bool Open(string path)
		{
			reader=new System.IO.StreamReader(path);
			lineNumber=0;
			return true;
		}
	
		/// <summary>
		/// Skips blank lines and returns true once a line with at least one field is in Tokens.
		/// </summary>
		public bool SeekNextLine(out string error)
		{
			error="";
			bool found=false;
			while(true)
			{
				if(!ReadLine())
				{
					error="Could not move to next line!";
					break;
				}
				if(Tokens.Count()>0)
				{
					found=true;
					break;
				}
			}
			return found;
		}

		/// <summary>
		/// Returns false when there is no reader or no more input, leaving Tokens and LineNumber
		/// unchanged. Otherwise LineNumber becomes the 1-based number of the line just read.
		/// </summary>
		protected bool ReadLine()
		{
			string line="";
			if(reader==null)
			{
				return false;
			}
			if(reader.Peek()==-1)
			{
				return false;
			}
			line=reader.ReadLine();
			lineNumber++;
			tokens.Split(line);
			return true;
		}

		public LineTokens Tokens
		{
			get
			{
				return tokens;
			}
		}

		public int LineNumber
		{
			get
			{
				return lineNumber;
			}
		}

		protected void SetLineNumber(int number)
		{
			lineNumber=number;
		}

		protected System.IO.StreamReader Reader
		{
			get
			{
				return reader;
			}
			set
			{
				reader=value;
			}
		}

		public void Close()
		{
			reader.Close();
		}
	}

	/// <summary>
	/// A standalone single-key version of KeyReader.ExpectKey, with its own reader and tokens.
	/// </summary>
	public class KeyScanner
	{
		private int lineNumber=0;

		private System.IO.StreamReader reader=null;

		private LineTokens tokens=new LineTokens();

		private KeyScanner()
		{
		}

		public KeyScanner(string path)
		{
			reader=new System.IO.StreamReader(path);
			lineNumber=0;
		}

		public KeyScanner(System.IO.StreamReader source)
		{
			reader=source;
			lineNumber=0;
		}
	
		public bool ExpectKey(string key,int itemCount,out string error)
		{
			error="";
			bool found=false;
			while(true)
			{
				if(!ReadLine())
				{
					error="Expecting key <"+key+">";
					break;
				}
				if(Tokens.Count()>0)
				{
					if(Tokens.GetText(1)==key)
					{
						if(Tokens.Count()>=itemCount)
						{
							found=true;
							break;
						}
						error="Bad number of items for key <"+key+">, expected: "+itemCount.ToString()+" items";
						break;
					}
					if(!Tokens.GetText(1).Trim().StartsWith(";"))
					{
						error="Expecting key <"+key+">";
						break;
					}
				}
			}
			return found;
		}
	
		private bool ReadLine()
		{
			string line="";
			if(reader==null)
			{
				return false;
			}
			if(reader.Peek()==-1)
			{
				return false;
			}
			line=reader.ReadLine();
			lineNumber++;
			tokens.Split(line);
			return true;
		}

		public LineTokens Tokens
		{
			get
			{
				return tokens;
			}
		}

		public int LineNumber
		{
			get
			{
				return lineNumber;
			}
		}

		public void Close()
		{
			reader.Close();
		}
	}

	public class LineTokens
	{
		/// <summary>
		/// Set Separator before calling Split; changing it afterwards does not re-split the stored
		/// fields.
		/// </summary>
		private char separator=TextHelper.Symbols.Comma;

		private bool decimalComma=false;

		private string line="";

		private System.Collections.Generic.List<string> items;

		private readonly System.Globalization.NumberFormatInfo numberFormat;

		private readonly System.Globalization.NumberStyles numberStyles;

		public LineTokens()
		{
			items=new System.Collections.Generic.List<string>();
			numberFormat=System.Globalization.NumberFormatInfo.InvariantInfo;
			numberStyles=System.Globalization.NumberStyles.Float;
		}

		/// <summary>
		/// Fields keep their surrounding spaces and quotes; the getters trim and unquote them. A
		/// separator inside quotes does not split, so a,"b,c",d gives a, "b,c" and d. A quote that
		/// is opened but never closed makes the rest of the line one field. A trailing separator
		/// adds no empty field, while a leading one gives an empty first field.
		/// </summary>
		public int Split(string text)
		{
			items=new System.Collections.Generic.List<string>();
			line=text.Trim();
			// Cuts the line at an embedded carriage return; Trim has already removed any at the
			// ends.
			int start=line.IndexOf('\r');
			if(start>0)
			{
				line=line.Substring(0,start);
			}
			else if(start==0)
			{
				line="";
			}
			start=0;
			while(start<line.Length)
			{
				int next=line.IndexOf(separator,start);
				int quote=line.IndexOf(TextHelper.Symbols.Quote,start);
				if(quote>=0 && quote<next)
				{
					quote=line.IndexOf(TextHelper.Symbols.Quote,quote+1);
					if(quote>=0)
					{
						next=line.IndexOf(separator,quote+1);
					}
					else
					{
						next=-1;
					}
				}
				if(next<0)
				{
					items.Add(line.Substring(start));
					break;
				}
				items.Add(line.Substring(start,next-start));
				start=next+1;
			}
			return Count();
		}
	
		public int Count()
		{
			return items.Count;
		}
	
		/// <summary>
		/// Indexes are 1-based: GetItem(1) is the first field.
		/// </summary>
		public string GetItem(int index)
		{
			return items[index-1];
		}
	
		public string GetText(int index)
		{
			return TextHelper.Unwrap((items[index-1]).Trim(),TextHelper.Symbols.Quote.ToString());
		}

		/// <summary>
		/// Throws on text that is not an integer, whereas TryGetInt reports that case by returning
		/// false.
		/// </summary>
		public int GetInt(int index)
		{
			return int.Parse((items[index-1]).Trim());
		}
		
		public bool TryGetInt(int index,out int value)
		{
			return int.TryParse((items[index-1]).Trim(),out value);
		}
	
		public long GetLong(int index)
		{
			return long.Parse((items[index-1]).Trim());
		}
	
		public bool TryGetLong(int index,out long value)
		{
			return long.TryParse((items[index-1]).Trim(),out value);
		}
	
		/// <summary>
		/// Parses with invariant rules, so '.' is the decimal mark, and text that does not parse
		/// gives 0. DecimalComma turns commas into points first. This only matters when Separator
		/// is not a comma, because Split already cuts at every unquoted comma.
		/// </summary>
		public double GetDouble(int index)
		{
			double value;
			string text=items[index-1];
			if(decimalComma)
			{
				text=text.Replace(",",".");
			}
			double.TryParse(text.Trim(),numberStyles,numberFormat,out value);
			return value;
		}
	
		public char Separator
		{
			get
			{
				return separator;
			}
			set
			{
				separator=value;
			}
		}

		public bool DecimalComma
		{
			get
			{
				return decimalComma;
			}
			set
			{
				decimalComma=value;
			}
		}
	}
}
