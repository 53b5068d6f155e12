using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace Ixberex
{
	public delegate void DataParseHandler(byte[] data);

	/// <summary>
	/// A table file, Resources/Tables/&lt;fileName&gt;, and the parser that reads it.
	/// </summary>
	public class TDTableMetaData
	{
		private readonly DataParseHandler m_Parser;

		public string fileName { get; private set; }

		public TDTableMetaData(DataParseHandler parser, string fileName)
		{
			m_Parser = parser;
			this.fileName = fileName;
		}

		public void Load()
		{
			var asset = Resources.Load<TextAsset>("Tables/" + fileName);
			if (asset == null)
			{
				Log.e("Table not found: " + fileName);
				return;
			}
			m_Parser(asset.bytes);
		}
	}

	/// <summary>
	/// Reads a table file: UTF-8 text, fields split by tabs, the first line the column names, then
	/// one row per line; empty lines are skipped. Rows are read in order, field by field.
	/// </summary>
	public class DataStreamReader
	{
		private readonly string[] m_Heads;
		private readonly List<string[]> m_Rows = new List<string[]>();
		private int m_Row;
		private int m_Field = -1;

		public DataStreamReader(byte[] data)
		{
			string[] lines = Encoding.UTF8.GetString(data).TrimStart('\uFEFF').Split('\n');
			foreach (string line in lines)
			{
				string text = line.TrimEnd('\r');
				if (text.Length == 0)
				{
					continue;
				}
				if (m_Heads == null)
				{
					m_Heads = text.Split('\t');
				}
				else
				{
					m_Rows.Add(text.Split('\t'));
				}
			}
			if (m_Heads == null)
			{
				m_Heads = new string[0];
			}
		}

		public int GetRowCount()
		{
			return m_Rows.Count;
		}

		/// <summary>
		/// For each column of the file, its slot in fieldHeadIndex, or -1 for a column not listed.
		/// </summary>
		public int[] GetFieldIndex(Dictionary<string, int> fieldHeadIndex)
		{
			var index = new int[m_Heads.Length];
			for (int i = 0; i < m_Heads.Length; i++)
			{
				int slot;
				index[i] = fieldHeadIndex.TryGetValue(m_Heads[i], out slot) ? slot : -1;
			}
			return index;
		}

		/// <summary>
		/// Moves to the next column of the current row and returns its index; at the row's end
		/// returns -1 and moves to the next row.
		/// </summary>
		public int MoreFieldOnRow()
		{
			m_Field++;
			if (m_Row < m_Rows.Count && m_Field < m_Heads.Length)
			{
				return m_Field;
			}
			m_Row++;
			m_Field = -1;
			return -1;
		}

		public string ReadString()
		{
			string[] row = m_Rows[m_Row];
			return m_Field < row.Length ? row[m_Field] : "";
		}

		public int ReadInt()
		{
			string s = ReadString();
			return s.Length == 0 ? 0 : int.Parse(s, CultureInfo.InvariantCulture);
		}

		public float ReadFloat()
		{
			string s = ReadString();
			return s.Length == 0 ? 0 : float.Parse(s, CultureInfo.InvariantCulture);
		}
	}
}
