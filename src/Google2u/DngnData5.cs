/*
 * Holds dungeon 5's five floors, built as DngnFloorDataRow objects once when Instance is first
 * read and fetched by name through rowIds in GetRow. enm27 is the elite on every floor, enm28 the
 * mid-boss on f3 and enm29 the boss on f5; enm29 is also the last row in EnemyData.
 */
namespace Google2u
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	/// <summary>
	/// Floors of dungeon 5 (Demon Castle), rows f1..f5.
	/// </summary>
	public sealed class DngnData5 : IGoogle2uDB
	{
		public string[] rowNames = {
			"f1",
			"f2",
			"f3",
			"f4",
			"f5",
		};
		public List<DngnFloorDataRow> Rows = new List<DngnFloorDataRow> ();
		private DngnData5 ()
		{
			// enm21 from dungeon 4 fills the third slot on f1 with a weight of 30.
			Rows.Add (new DngnFloorDataRow ("f1","1","enm25|enm26|enm21","40,30,30","26","7","4","enm27","",""));
			Rows.Add (new DngnFloorDataRow ("f2","2","enm25|enm26","50,50","28","7","4","enm27","",""));
			// From this floor on, weaponID stays at 30, shieldID at 8 and itemRank at 5, the
			// highest values in any of the dungeon tables.
			Rows.Add (new DngnFloorDataRow ("f3","3","enm25|enm26","50,50","30","8","5","enm27","","enm28"));
			Rows.Add (new DngnFloorDataRow ("f4","4","enm25|enm26","40,60","30","8","5","enm27","",""));
			Rows.Add (new DngnFloorDataRow ("f5","5","enm25|enm26","50,50","30","8","5","enm27","enm29",""));
		}
		public enum rowIds
		{
			f1 = 0,
			f2 = 1,
			f3 = 2,
			f4 = 3,
			f5 = 4,
		}
		private class NestedDngnData5
		{
			static NestedDngnData5 ()
			{
			}
			internal static readonly DngnData5 instance = new DngnData5 ();
		}
		public static DngnData5 Instance {
			get {
				return NestedDngnData5.instance;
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
