/*
 * Holds dungeon 2's four floors, built as DngnFloorDataRow objects once on first access to
 * Instance and found by name through rowIds in GetRow. The mid-boss enm13 sits on f2 and the boss
 * enm14 on f4, while weaponID climbs by 2 per floor from 14 to 20.
 */
namespace Google2u
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	/// <summary>
	/// Floors of dungeon 2 (Swamp), rows f1..f4.
	/// </summary>
	public sealed class DngnData2 : IGoogle2uDB
	{
		public string[] rowNames = {
			"f1",
			"f2",
			"f3",
			"f4",
		};
		public List<DngnFloorDataRow> Rows = new List<DngnFloorDataRow> ();
		private DngnData2 ()
		{
			// enm6, a dungeon 1 enemy, joins f1 with a weight of 20, beside enm10 and enm11 at 40
			// each.
			Rows.Add (new DngnFloorDataRow ("f1","1","enm10|enm11|enm6","40,40,20","14","4","2","enm12","",""));
			Rows.Add (new DngnFloorDataRow ("f2","2","enm10|enm11","50,50","16","4","3","enm12","","enm13"));
			Rows.Add (new DngnFloorDataRow ("f3","3","enm10|enm11","40,60","18","5","3","enm12","",""));
			Rows.Add (new DngnFloorDataRow ("f4","4","enm10|enm11","50,50","20","5","4","enm12","enm14",""));
		}
		public enum rowIds
		{
			f1 = 0,
			f2 = 1,
			f3 = 2,
			f4 = 3,
		}
		private class NestedDngnData2
		{
			static NestedDngnData2 ()
			{
			}
			internal static readonly DngnData2 instance = new DngnData2 ();
		}
		public static DngnData2 Instance {
			get {
				return NestedDngnData2.instance;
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
