/*
 * Holds dungeon 3's five floors, built as DngnFloorDataRow objects once when Instance is first
 * read and fetched by name through rowIds in GetRow. enm17 is the elite on every floor, enm18 the
 * mid-boss on f3 and enm19 the boss on f5.
 */
namespace Google2u
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	/// <summary>
	/// Floors of dungeon 3 (Cave), rows f1..f5.
	/// </summary>
	public sealed class DngnData3 : IGoogle2uDB
	{
		public string[] rowNames = {
			"f1",
			"f2",
			"f3",
			"f4",
			"f5",
		};
		public List<DngnFloorDataRow> Rows = new List<DngnFloorDataRow> ();
		private DngnData3 ()
		{
			// f1 mixes in enm11 from dungeon 2 at a weight of 30; later floors use only enm15 and
			// enm16.
			Rows.Add (new DngnFloorDataRow ("f1","1","enm15|enm16|enm11","40,30,30","18","5","3","enm17","",""));
			Rows.Add (new DngnFloorDataRow ("f2","2","enm15|enm16","50,50","20","5","3","enm17","",""));
			Rows.Add (new DngnFloorDataRow ("f3","3","enm15|enm16","50,50","22","6","4","enm17","","enm18"));
			Rows.Add (new DngnFloorDataRow ("f4","4","enm15|enm16","40,60","24","6","4","enm17","",""));
			// f5 keeps f4's weaponID 24, shieldID 6 and itemRank 4; it differs only in its 50,50
			// weights and its boss cell.
			Rows.Add (new DngnFloorDataRow ("f5","5","enm15|enm16","50,50","24","6","4","enm17","enm19",""));
		}
		public enum rowIds
		{
			f1 = 0,
			f2 = 1,
			f3 = 2,
			f4 = 3,
			f5 = 4,
		}
		private class NestedDngnData3
		{
			static NestedDngnData3 ()
			{
			}
			internal static readonly DngnData3 instance = new DngnData3 ();
		}
		public static DngnData3 Instance {
			get {
				return NestedDngnData3.instance;
			}
		}
		/// <summary>
		/// Unknown names log an error and return null.
		/// </summary>
		public DngnFloorDataRow GetRow(string in_RowString)
		{
			DngnFloorDataRow row = null;
			try { row = Rows[(int)System.Enum.Parse(typeof(rowIds), in_RowString)]; }
			catch (ArgumentException) { UnityEngine.Debug.LogError(in_RowString + " is not a member of the rowIds enumeration."); }
			return row;
		}
	}
}
