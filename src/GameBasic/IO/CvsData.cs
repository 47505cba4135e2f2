/*
 * Parses comma-separated text into a header row and data rows, then builds JSON from them for
 * JsonUtility to fill objects of type T. Numeric cells become JSON numbers and all other cells
 * become quoted strings.
 */
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace GameBasic.IO
{
	/// <summary>
	/// CVS格式化类【注：AB解析】
	/// </summary>
	public class CvsData
	{
		public string[] columnName;
		public string[][] rows;

		public CvsData (string data)
		{
			// Lines split only on CRLF. The first line supplies the column names and every later
			// line is a row.
			var lines = data.Split (new string[]{ "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
			columnName = lines [0].Split (new char[]{ ',' });
			var nRow = lines [lines.Length - 1] == string.Empty ? lines.Length - 2 : lines.Length - 1;
			rows = new string[nRow][];
			for (int i = 0; i < nRow; i++) {
				rows [i] = lines [i + 1].Split (new char[]{ ',' });
			}
		}

		public T Parse<T> (int row)
		{
			return JsonUtility.FromJson<T> (ToJason (row));
		}

		public JsonArray<T> Parse<T> ()
		{
			return JsonUtility.FromJson<JsonArray<T>> (ToJason ());
		}

		public string ToJason (int row)
		{
			var sb = new StringBuilder ();
			ParseRow (sb, row);
			return sb.ToString ();
		}

		public string ToJason ()
		{
			var sb = new StringBuilder ();
			// Rows go in an array under the key datas, the shape that Parse<T>() deserializes as
			// JsonArray<T>.
			sb.Append ("{\"").Append ("datas").Append ("\":[");
			for (int i = 0; i < rows.Length; i++) {
				if (i > 0)
					sb.Append (",");
				ParseRow (sb, i);
			}
			sb.Append ("]}");
			return sb.ToString ();
		}

		private void ParseRow (StringBuilder sb, int row)
		{
			sb.Append ("{");
			for (int j = 0; j < rows [row].Length; j++) {
				string cell = rows [row] [j];
				if (j > 0)
					sb.Append (",");
				// Keys are matched to the header by position: a row with more cells than headers
				// throws, and a row with fewer yields fewer keys. For example, header id,name and
				// row 3,Bob give {"id":3,"name":"Bob"}.
				sb.Append ("\"").Append (columnName [j]).Append ("\":");
				float value = 0;
				if (Single.TryParse (cell, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value)) {
					sb.Append (value.ToString (CultureInfo.InvariantCulture));
				} else {
					sb.Append ("\"").Append (cell).Append ("\"");
				}
			}
			sb.Append ("}");
		}

		public int Count ()
		{
			return 0;
		}
	}
}
