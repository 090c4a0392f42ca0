/*
 * Holds dungeon 4's five floors, built as DngnFloorDataRow objects once when Instance is first
 * read and fetched by name through rowIds in GetRow. enm22 is the elite on every floor, enm23 the
 * mid-boss on f3 and enm24 the boss on f5.
 */
namespace Google2u
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	/// <summary>
	/// Floors of dungeon 4 (Ruins), rows f1..f5.
	/// </summary>
	public sealed class DngnData4 : IGoogle2uDB
	{
		public string[] rowNames = {
			"f1",
			"f2",
			"f3",
			"f4",
			"f5",
		};
		public List<DngnFloorDataRow> Rows = new List<DngnFloorDataRow> ();
		private DngnData4 ()
		{
			// enm15 from dungeon 3 is the third enemy on f1, weighted 30 beside enm20 at 40 and
			// enm21 at 30.
			Rows.Add (new DngnFloorDataRow ("f1","1","enm20|enm21|enm15","40,30,30","22","6","3","enm22","",""));
			Rows.Add (new DngnFloorDataRow ("f2","2","enm20|enm21","50,50","24","6","4","enm22","",""));
			Rows.Add (new DngnFloorDataRow ("f3","3","enm20|enm21","50,50","26","7","4","enm22","","enm23"));
			Rows.Add (new DngnFloorDataRow ("f4","4","enm20|enm21","40,60","28","7","5","enm22","",""));
			// f5 repeats f4's weaponID 28, shieldID 7 and itemRank 5, and adds the boss enm24.
			Rows.Add (new DngnFloorDataRow ("f5","5","enm20|enm21","50,50","28","7","5","enm22","enm24",""));
		}
		public enum rowIds
		{
			f1 = 0,
			f2 = 1,
			f3 = 2,
			f4 = 3,
			f5 = 4,
		}
		private class NestedDngnData4
		{
			static NestedDngnData4 ()
			{
			}
			internal static readonly DngnData4 instance = new DngnData4 ();
		}
		public static DngnData4 Instance {
			get {
				return NestedDngnData4.instance;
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
