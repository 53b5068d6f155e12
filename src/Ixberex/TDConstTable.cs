/*
 * Holds the framework's key/value settings. TDTableMetaData.Load reads the "const" table file and
 * passes its bytes to Parse, which refills the dictionary that QueryString reads; a query made
 * before the load gets its default.
 */
using System.Collections.Generic;

namespace Ixberex
{
	/// <summary>
	/// Keys of the framework's const table.
	/// </summary>
	public static class ConstType
	{
		public const string SOUND_DEFAULT_BUTTON = "SOUND_DEFAULT_BUTTON";
	}

	/// <summary>
	/// The framework's key/value settings, table file "const" (columns Id, Key, Value).
	/// </summary>
	public static class TDConstTable
	{
		private static readonly Dictionary<string, string> m_Consts = new Dictionary<string, string>();

		public static TDTableMetaData metaData => m_MetaData;
		private static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "const");

		public static void Parse(byte[] fileData)
		{
			// Clearing first makes a repeated Parse replace the old settings rather than merge
			// with them.
			m_Consts.Clear();
			var reader = new DataStreamReader(fileData);
			int rowCount = reader.GetRowCount();
			// Key maps to slot 0 and Value to slot 1; any other column maps to -1, matches no case
			// and is skipped unread.
			int[] fieldIndex = reader.GetFieldIndex(new Dictionary<string, int> { { "Key", 0 }, { "Value", 1 } });
			for (int row = 0; row < rowCount; row++)
			{
				string key = null;
				string value = null;
				int field;
				// Returns -1 at the row's end, which also moves the reader to the next row.
				while ((field = reader.MoreFieldOnRow()) != -1)
				{
					switch (fieldIndex[field])
					{
						case 0:
							key = reader.ReadString();
							break;
						case 1:
							value = reader.ReadString();
							break;
					}
				}
				// A row without a key is dropped; for a duplicated key the first row wins.
				if (!string.IsNullOrEmpty(key) && !m_Consts.ContainsKey(key))
				{
					m_Consts.Add(key, value);
				}
			}
		}

		public static string QueryString(string key, string defaultValue = null)
		{
			string value;
			return m_Consts.TryGetValue(key, out value) ? value : defaultValue;
		}
	}
}
