/*
 * Keeps a small fixed table of five listings, each holding a name list and a description list
 * split from '|'-separated cells. IAPData builds the rows once, on first use of Instance. It finds
 * a row by mapping a rowIds value, or that value's name, to a position in Rows, so the Add order
 * and the rowIds numbers must stay aligned.
 */
namespace Google2u
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	[System.SerializableAttribute]
	public class IAPDataRow : IGoogle2uRow
	{
		public List<string> _name;
		public List<string> _des;
		/// <summary>
		/// Each '|' piece is trimmed after empty pieces are removed, so a cell of " | " yields two
		/// empty strings rather than an empty list; this is what grasstier01's description
		/// produces.
		/// </summary>
		public IAPDataRow (string __ID, string __name, string __des)
		{
			_name = new List<string> ();
			_des = new List<string> ();
			
			string[] name_prop = __name.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
			for (int i=0; i<name_prop.Length; i++)
			{
				_name.Add(name_prop[i].Trim());
			}
			
			string[] des_prop = __des.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
			for (int i=0; i<des_prop.Length; i++)
			{
				_des.Add(des_prop[i].Trim());
			}
		}
		/// <summary> Returns Generic Object Length</summary>
		public int Length
		{
			// Matches the two columns GetStringDataByIndex answers for, 0 for name and 1 for des;
			// any other index returns an empty string.
			get { return 2; }
		}
		public string this[int i]
		{
			get{ return GetStringDataByIndex(i); }
		}
		public string GetStringDataByIndex(int index)
		{
			string __ret = string.Empty;
			switch(index)
			{
				case 0:
					__ret = _name.ToString();
					break;
				case 1:
					__ret = _des.ToString();
					break;
			}
			return __ret;
		}
		/// <summary>
		/// Column IDs are matched exactly and case-sensitively against "name" and "des"; anything
		/// else returns an empty string.
		/// </summary>
		public string GetStringData(string colID)
		{
			string __ret = string.Empty;
			switch(colID)
			{
				case "name":
					__ret = _name.ToString();
					break;
				case "des":
					__ret = _des.ToString();
					break;
			}
			return __ret;
		}
		/// <summary>
		/// Emits one "{column : value} " group per column, each followed by a space, so the result
		/// ends with a trailing space.
		/// </summary>
		public override string ToString()
		{
			string temp = string.Empty;
			temp += "{name : " + _name.ToString() + "} ";
			temp += "{des : " + _des.ToString() + "} ";
			return temp;
		}
	}
	public sealed class IAPData : IGoogle2uDB
	{
		/// <summary>
		/// Five names in the same order as the Add calls and the rowIds members.
		/// </summary>
		public string[] rowNames = {
		"grasstier01",
		"grasstier03",
		"grasstier05",
		"grasstier10",
		"grasstier20",
	};
		public List<IAPDataRow> Rows = new List<IAPDataRow> ();
		private IAPData ()
		{
			Rows.Add (new IAPDataRow ("grasstier01", "草結晶 1000個|1000 Grass Stones", " | "));
			Rows.Add (new IAPDataRow ("grasstier03", "草結晶 3150個|3150 Grass Stones", "+ 150個 お得|+ 150 extra Grass Stones"));
			Rows.Add (new IAPDataRow ("grasstier05", "草結晶 5250個|5250 Grass Stones", "+ 250個 お得|+ 250 extra Grass Stones"));
			Rows.Add (new IAPDataRow ("grasstier10", "草結晶 11000個|11000 Grass Stones", "+ 1000個 お得|+ 1000 extra Grass Stones"));
			Rows.Add (new IAPDataRow ("grasstier20", "草結晶 22000個|22000 Grass Stones", "+ 2000個 お得|+ 2000 extra Grass Stones"));
		}
		public enum rowIds
		{
			grasstier01 = 0,
			grasstier03 = 1,
			grasstier05 = 2,
			grasstier10 = 3,
			grasstier20 = 4,
		}
		/// <summary>
		/// The same lazy single-instance holder as in the other tables: IAPData is built on the
		/// first read of Instance, and the runtime runs this initializer once.
		/// </summary>
		private class NestedIAPData
		{
			static NestedIAPData ()
			{
			}
			internal static readonly IAPData instance = new IAPData ();
		}
		public static IAPData Instance {
			get {
				return NestedIAPData.instance;
			}
		}
		public IGoogle2uRow GetGenRow(string in_RowString)
		{
			IGoogle2uRow row = null;
			// "grasstier05" parses to 2 and returns the third row; an unknown name is logged and
			// null comes back.
			try { row = Rows[(int)System.Enum.Parse(typeof(rowIds), in_RowString)]; }
			catch (ArgumentException e) { UnityEngine.Debug.LogError(in_RowString + " is not a member of the rowIds enumeration."); }
			return row;
		}
		public IGoogle2uRow GetGenRow(rowIds in_RowID)
		{
			IGoogle2uRow row = null;
			try { row = Rows[(int)in_RowID]; }
			catch (KeyNotFoundException e) { UnityEngine.Debug.LogError(in_RowID + " not found: " + e.Message); }
			return row;
		}
		public IAPDataRow GetRow(rowIds in_RowID)
		{
			IAPDataRow row = null;
			try { row = Rows[(int)in_RowID]; }
			catch (KeyNotFoundException e) { UnityEngine.Debug.LogError(in_RowID + " not found: " + e.Message); }
			return row;
		}
		public IAPDataRow GetRow(string in_RowString)
		{
			IAPDataRow row = null;
			try { row = Rows[(int)System.Enum.Parse(typeof(rowIds), in_RowString)]; }
			catch (ArgumentException e) { UnityEngine.Debug.LogError(in_RowString + " is not a member of the rowIds enumeration."); }
			return row;
		}
	}
}
