using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.Serialization.Formatters.Soap;
using System.Text;

using TELVETIX.SB.Base;

using s4lo;

using S4.Core.Data.Objects;

namespace Persistence2
{
	/// <summary>
	/// PropertyStore implements a class for saving a hashtable which contains strings and bytes as objects.
	/// </summary>
	public class PropertyStore : IValueStore
	{
		#region Constructors & members

		public PropertyStore()
		{
			m_hashTable = new Hashtable();
			m_EnclosureMD5List = new Hashtable();
			m_S4FileSupport = new BinaryStore();
			SecondaryStore = new LoadState();
			Archive = new SaveState();
			Metadata = new Options();
		}

		#endregion Constructors & members

		public enum SaveFormat
		{
			Text = 1,
			Binary = 2
		}

		#region Properties

		private const string EnclosureCountKey = "__AttachmentCount";
		private const string EnclosureKeyFormat = "__Attachment[{0}].{1}";
		private const string cpIDSerializedByteData = "AdditionalS4Data59333950";

		static readonly NumberFormatInfo m_numberFormatInfo = new NumberFormatInfo()
		{
			NumberDecimalSeparator = ".",
			NumberGroupSeparator = ""
		};

		private readonly BinaryStore m_S4FileSupport = new BinaryStore();

		public IBinaryStore PrimaryStore => m_S4FileSupport;

		Hashtable m_hashTable;
		readonly Hashtable m_EnclosureMD5List;

        //Zustandsobjekte
        public LoadState SecondaryStore
        {
            get;
            private set;
        }

        public SaveState Archive
        {
            get;
            private set;
        }

        public IOptions Metadata
        {
            get;
            private set;
        }

        public LoadDiagnostics Diagnostics { get; } = new LoadDiagnostics();


        #endregion Properties

        #region Methods

        #region Get
        public void Reset()
		{
			m_hashTable.Clear();
			m_EnclosureMD5List.Clear();
		}

		public double GetValue(string key, double defaultValue)
		{
			try
			{
				if (m_hashTable.ContainsKey(key))
				{
					return double.Parse(m_hashTable[key].ToString(), m_numberFormatInfo);
				}
				return defaultValue;
			}
			catch
			{
				return defaultValue;
			}
		}

		public float GetValue(string key, float defaultValue)
		{
			try
			{
				if (m_hashTable.ContainsKey(key))
				{
					return float.Parse(m_hashTable[key].ToString(), m_numberFormatInfo);
				}
				return defaultValue;
			}
			catch
			{
				return defaultValue;
			}
		}

		public string GetValue(string key, string defaultValue)
		{
			try
			{
				if (m_hashTable.ContainsKey(key))
				{
					return m_hashTable[key].ToString();
				}
				return defaultValue;
			}
			catch
			{
				return defaultValue;
			}
		}

		public int GetValue(string key, int defaultValue)
		{
			try
			{
				if (m_hashTable.ContainsKey(key))
				{
					return int.Parse(m_hashTable[key].ToString(), m_numberFormatInfo);
				}
				return defaultValue;
			}
			catch
			{
				return defaultValue;
			}
		}

		public long GetValue(string key, long defaultValue)
		{
			try
			{
				if (m_hashTable.ContainsKey(key))
				{
					return long.Parse(m_hashTable[key].ToString(), m_numberFormatInfo);
				}
				return defaultValue;
			}
			catch
			{
				return defaultValue;
			}
		}

		public bool GetValue(string key, bool defaultValue)
		{
			try
			{
				if (m_hashTable.ContainsKey(key))
				{
					return int.Parse(m_hashTable[key].ToString(), m_numberFormatInfo) == 1;
				}
				return defaultValue;
			}
			catch
			{
				return defaultValue;
			}
		}

		public byte[] GetValue(string key, byte[] defaultValue)
		{
			try
			{
				if (m_hashTable.ContainsKey(key))
				{
					return (byte[])m_hashTable[key];
				}

				return defaultValue;
			}
			catch
			{
				return defaultValue;
			}
		}

		public Bitmap GetValue(string key, Bitmap defaultValue)
		{
			try
			{
				byte[] buffer = GetValue(key, new byte[] { });

				if (buffer.Length != 0)
				{
					MemoryStream ms = new MemoryStream(buffer);
					Bitmap WholeBmp = new Bitmap(ms);
					Bitmap partialBmp = new Bitmap(WholeBmp);
					WholeBmp.Dispose();
					ms.Close();

					return partialBmp;
				}

				return defaultValue;
			}
			catch
			{
				return defaultValue;
			}

		}

		public bool Exists(string key)
		{
			return m_hashTable.ContainsKey(key);
		}
		#endregion Get

		#region SetAndSerializeS4
		public void Decompress(CompressedBytes srlzInfo)
		{
			var cmsPress = new MemoryStream(srlzInfo.Compressed.ToArray());
			var zLibIn = new GZipStream(cmsPress, CompressionMode.Decompress);

			var cmsOut = new byte[srlzInfo.OrgBytes];
			zLibIn.Read(cmsOut, 0, cmsOut.Length);
			zLibIn.Close();

			cmsPress = new MemoryStream(cmsOut);

			m_hashTable.Clear();
			var SoapFormatter = new SoapFormatter();
			m_hashTable = (Hashtable)SoapFormatter.Deserialize(cmsPress);

			cmsPress.Close();

			SoapSerializedToS4_load();
		}



		public void Deserialize(string srlz)
		{
			var cmsPress = new MemoryStream(Convert.FromBase64String(srlz));
			m_hashTable.Clear();

			var SoapFormatter = new SoapFormatter();
			m_hashTable = (Hashtable)SoapFormatter.Deserialize(cmsPress);

			cmsPress.Close();

			SoapSerializedToS4_load();
		}

		public void Purge(string key)
		{
			m_hashTable.Remove(key);
		}

		public CompressedBytes Compress(bool Reolve_EMD5)
		{
			var byteData = PrepareSoapSerialize(Reolve_EMD5);

			var zStream = new MemoryStream();
			var zLibOut = new GZipStream(zStream, CompressionMode.Compress, true);
			zLibOut.Write(byteData, 0, byteData.Length);
			zLibOut.Close();

			return new CompressedBytes(byteData.Length, zStream.ToArray());
		}

		public void Save(string fullFileName)
		{
			var lpszSerialized = Serialize(false);

			BinaryWriter binaryWriter = new BinaryWriter(new FileStream(fullFileName, FileMode.Create));
			binaryWriter.Write(lpszSerialized);
			binaryWriter.Close();
		}

		public void Save(string fullFileName, SaveFormat format, bool append)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(fullFileName));
			FileMode fileMode = append ? FileMode.Append : FileMode.Create;

			BinaryWriter binaryWriter = new BinaryWriter(new FileStream(fullFileName, fileMode, FileAccess.Write));
			if (format == SaveFormat.Text)
			{
				WriteText(binaryWriter);
			}
			else if (format == SaveFormat.Binary)
			{
				WriteBinary(binaryWriter);
			}
			binaryWriter.Close();
		}

		private void WriteBinary(BinaryWriter writer)
		{
			var enclosures = new List<byte[]>();

			foreach (DictionaryEntry entry in m_EnclosureMD5List)
			{
				string key = entry.Key.ToString();
				if (!m_hashTable.ContainsKey(key))
				{
					continue;
				}

				object value = m_hashTable[key];
				SetValue(string.Format(EnclosureKeyFormat, enclosures.Count, "Name"), entry.Key.ToString());

				if (value is string)
				{
					value = Encoding.ASCII.GetBytes(value as string);
					SetValue(string.Format(EnclosureKeyFormat, enclosures.Count, "IsString"), true);
				}

				CompressedBytes compressed = CompressedBytes.Compress(value as byte[]);
				SetValue(string.Format(EnclosureKeyFormat, enclosures.Count, "Size"), compressed.Compressed.Count());
				SetValue(string.Format(EnclosureKeyFormat, enclosures.Count, "OrgBytes"), compressed.OrgBytes);
				enclosures.Add(compressed.Compressed.ToArray());
			}

			SetValue(EnclosureCountKey, enclosures.Count);

			CompressedBytes data = Compress(true);
			writer.Write((byte)2);
			writer.Write(data.Compressed.Count());
			writer.Write(data.OrgBytes);
			writer.Write(data.Compressed.ToArray());

			foreach (byte[] enclosure in enclosures)
			{
				writer.Write(enclosure);
			}
		}

		private void WriteText(BinaryWriter writer)
		{
			SaveFormat format = SaveFormat.Text;
			string serialized = Serialize(false);

			writer.Write((byte)format);
			writer.Write(serialized);
		}
		#endregion

		#region SetAndGet

		private IEnumerable<string> GetEMD5Keys()
		{
			return m_hashTable.Cast<DictionaryEntry>().Select(x => x.Key.ToString()).ToList();
		}

		private void SoapSerializedToS4_load()
		{
			SecondaryStore = new LoadState();
			Archive = new SaveState();

            if (!Exists(cpIDSerializedByteData))
			{
				return;
			}

			var objS4Data = GetValue(cpIDSerializedByteData, new byte[] { });
			if (objS4Data.Length != 0)
			{
				m_S4FileSupport.S4FileLoadFromByteArray(objS4Data, true);
			}
		}

		private void S4ToSoapSerialize()
		{
			var objS4Data = m_S4FileSupport.S4FileSaveToByteArray(true);

			SecondaryStore = new LoadState();
			Archive = new SaveState();

            if (objS4Data.Length != 0)
            {
                SetValue(cpIDSerializedByteData, objS4Data);
            }
		}

		private byte[] PrepareSoapSerialize(bool Reolve_EMD5)
		{
			S4ToSoapSerialize();

			var resolvedBytes = new Hashtable(m_hashTable);

			if (Reolve_EMD5)
			{
				var emd5Keys = GetEMD5Keys().Where(HaveEMD5Of);

				foreach (string key in emd5Keys)
				{
					resolvedBytes.Add(key + ".EnclosureMD5", m_EnclosureMD5List[key]);
					resolvedBytes.Remove(key);
				}
			}

			var mStream = new MemoryStream();

			var SoapFormatter = new SoapFormatter();
			SoapFormatter.Serialize(mStream, resolvedBytes);
			var buffer = mStream.ToArray();
			mStream.Close();

			return buffer;
		}

		public string Serialize(bool Reolve_EMD5 = false)
		{
			var byteData = PrepareSoapSerialize(Reolve_EMD5);
			return Convert.ToBase64String(byteData);
		}

		public void SetValue(string key, double value)
		{
			if (m_hashTable.ContainsKey(key))
			{
				m_hashTable[key] = value.ToString(m_numberFormatInfo);
				return;
			}
			m_hashTable.Add(key, value.ToString(m_numberFormatInfo));
		}

		public void SetValue(string key, string value)
		{
			if (m_hashTable.ContainsKey(key))
			{
				m_hashTable[key] = value;
				return;
			}
			m_hashTable.Add(key, value);
		}

		public void SetValue(string key, float value)
		{
			if (m_hashTable.ContainsKey(key))
			{
				m_hashTable[key] = value.ToString(m_numberFormatInfo);
				return;
			}
			m_hashTable.Add(key, value.ToString(m_numberFormatInfo));
		}

		public void SetValue(string key, int value)
		{
			if (m_hashTable.ContainsKey(key))
			{
				m_hashTable[key] = value.ToString(m_numberFormatInfo);
				return;
			}
			m_hashTable.Add(key, value.ToString(m_numberFormatInfo));
		}

		public void SetValue(string key, long value)
		{
			if (m_hashTable.ContainsKey(key))
			{
				m_hashTable[key] = value.ToString(m_numberFormatInfo);
				return;
			}
			m_hashTable.Add(key, value.ToString(m_numberFormatInfo));
		}

		public void SetValue(string key, bool value)
		{
			if (m_hashTable.ContainsKey(key))
			{
				m_hashTable[key] = value ? 1 : 0;
				return;
			}

			SetValue(key, value ? 1 : 0);
		}

		public void SetValue(string key, byte[] value)
		{
			if (m_hashTable.ContainsKey(key))
			{
				m_hashTable[key] = value;
				return;
			}
			m_hashTable.Add(key, value);
		}

		public void PutValue(string key, byte[] value)
		{
			if (m_hashTable.ContainsKey(key))
			{
				m_hashTable[key] = value;
			}
			else
			{
				m_hashTable.Add(key, value);
			}

			if (m_EnclosureMD5List.ContainsKey(key))
			{
				m_EnclosureMD5List[key] = ComputeEnclosureMD5(value);
				return;
			}
			m_EnclosureMD5List.Add(key, ComputeEnclosureMD5(value));
		}

		public void PutValue(string key, string value)
		{
			if (m_hashTable.ContainsKey(key))
			{
				m_hashTable[key] = value;
			}
			else
			{
				m_hashTable.Add(key, value);
			}

			var encoder = new ASCIIEncoding();
			var byteValue = encoder.GetBytes(value);

			if (m_EnclosureMD5List.ContainsKey(key))
			{
				m_EnclosureMD5List[key] = ComputeEnclosureMD5(byteValue);
				return;
			}
			m_EnclosureMD5List.Add(key, ComputeEnclosureMD5(byteValue));
		}

		public byte[] ReadValue(string key, byte[] defaultValue)
		{
			try
			{
				if (m_hashTable.ContainsKey(key))
				{
					return (byte[])m_hashTable[key];
				}
				{
					if (m_hashTable.Contains(key + ".EnclosureMD5"))
					{
						var byteValue = ResolveEnclosureMD5(m_hashTable[key + ".EnclosureMD5"].ToString());
						if (byteValue != null)
						{
							return byteValue;
						}
					}
				}
			}
			catch
			{ }
			return defaultValue;
		}

		public string ReadValue(string key, string defaultValue)
		{
			try
			{
				if (m_hashTable.ContainsKey(key))
				{
					return m_hashTable[key].ToString();
				}
				{
					if (m_hashTable.Contains(key + ".EnclosureMD5"))
					{
						var byteValue = ResolveEnclosureMD5(m_hashTable[key + ".EnclosureMD5"].ToString());
						if (byteValue != null)
						{
							var encoder = new ASCIIEncoding();

							return encoder.GetString(byteValue);
						}
					}
				}
			}
			catch
			{ }
			return defaultValue;
		}
		#endregion
		#endregion

		#region Static methods

		#region Serialize
		public static string ImageToString(Bitmap bitmap)
		{
			string strBitmap = "";
			if (bitmap == null)
			{
				return strBitmap;
			}

			Bitmap newBtmp = new Bitmap(bitmap);

			MemoryStream ms = new MemoryStream();
			newBtmp.Save(ms, ImageFormat.Png);
			byte[] buffer = ms.ToArray();
			ms.Close();
			newBtmp.Dispose();

			strBitmap = Convert.ToBase64String(buffer);

			return strBitmap;
		}
		#endregion Serialize

		#region DeSerialize
		public static PropertyStore ReadFrom(BinaryReader reader)
		{
			var settings = new PropertyStore();
			var serializeType = reader.ReadByte();
			switch (serializeType)
			{
				case 0x01:
				{
					var b64String = reader.ReadString();
					settings.Deserialize(b64String);
				} break;
				case 0x02:
				{
					var SerializedBytesSize = reader.ReadInt32();
					var SerializedBytesOrgSize = reader.ReadInt32();
					var SerializedBytes = reader.ReadBytes(SerializedBytesSize);
					settings.Decompress(new CompressedBytes(SerializedBytesOrgSize, SerializedBytes));

					var enclosuresCount = settings.GetValue(EnclosureCountKey, 0);
					settings.Purge(EnclosureCountKey);

					for (var i = 0; i < enclosuresCount; i++)
					{
						var Name = settings.GetValue(string.Format(EnclosureKeyFormat, i, "Name"), "");
						var IsString = settings.GetValue(string.Format(EnclosureKeyFormat, i, "IsString"), false);
						var Size = settings.GetValue(string.Format(EnclosureKeyFormat, i, "Size"), 0);
						var OrgSize = settings.GetValue(string.Format(EnclosureKeyFormat, i, "OrgBytes"), 0);

						var CmpValue = reader.ReadBytes(Size);
						var value = CompressedBytes.Decompress(new CompressedBytes(OrgSize, CmpValue));

						if (IsString)
						{
							var encoder = new ASCIIEncoding();
							settings.PutValue(Name, encoder.GetString(value));
						}
						else
						{
							settings.PutValue(Name, value);
						}

						settings.Purge(string.Format(EnclosureKeyFormat, i, "Name"));
						settings.Purge(string.Format(EnclosureKeyFormat, i, "IsString"));
						settings.Purge(string.Format(EnclosureKeyFormat, i, "Size"));
						settings.Purge(string.Format(EnclosureKeyFormat, i, "OrgBytes"));
					}
				} break;
				default:
					return null;
			}

			return settings;
		}

		public static double ParseDouble(string value)
		{
			value = value.Replace(",", ".");

			return double.Parse(value, new NumberFormatInfo()
			{
				NumberDecimalSeparator = ".",
				NumberGroupSeparator = ""
			});
		}

		public static Bitmap StringToImage(string strBitmap)
		{
			if (strBitmap == "")
			{
				return null;
			}

			MemoryStream ms = new MemoryStream(Convert.FromBase64String(strBitmap));
			Bitmap source = new Bitmap(ms);
			Bitmap newBtmp = new Bitmap(source);
			source.Dispose();
			ms.Close();

			return newBtmp;
		}
		#endregion Deserialize

		private static readonly Dictionary<string, byte[]> mMD5Memory = new Dictionary<string, byte[]>();

		private static string ComputeEnclosureMD5(byte[] buffer)
		{
			var MD5 = Convert.ToBase64String(new System.Security.Cryptography.MD5CryptoServiceProvider().ComputeHash(buffer));
			if (!mMD5Memory.ContainsKey(MD5))
			{
				mMD5Memory.Add(MD5, buffer);
			}
			return MD5;
		}

		private static byte[] ResolveEnclosureMD5(string _hash)
		{
			if (!mMD5Memory.ContainsKey(_hash))
			{
				return null;
			}
			return mMD5Memory[_hash];
		}

		#endregion Static methods

		#region Propertys
		public string ToSortedString() => string.Join("\r\n", m_hashTable.Keys.Cast<object>().Select(key => new { key, value = m_hashTable[key] })
							.OrderBy(m => (string)m.key).Select(m => m.key).Select(m => string.Format("{0}:{1}", m, m_hashTable[m])));

		private bool HaveEMD5Of(string id)
		{
			return m_EnclosureMD5List.ContainsKey(id);
		}

		#endregion Iternal methods
	}
}
