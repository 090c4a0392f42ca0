/*
 * Holds dungeon 1's four floors as DngnFloorDataRow objects, built once in the private constructor
 * when Instance is first read and looked up by name through rowIds in GetRow. Floor f2 names enm8
 * as mid-boss and f4 names enm9 as boss; f1 and f3 each draw from three enemies.
 */
namespace Google2u
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	/// <summary>
	/// Floors of dungeon 1 (Forest), rows f1..f4.
	/// </summary>
	public sealed class DngnData1 : IGoogle2uDB
	{
		public string[] rowNames = {
			"f1",
			"f2",
			"f3",
			"f4",
		};
		public List<DngnFloorDataRow> Rows = new List<DngnFloorDataRow> ();
		private DngnData1 ()
		{
			// Weights 30,40,30 pair with enm1, enm5 and enm6 in that order; enm1 also appears in
			// dungeon 0.
			Rows.Add (new DngnFloorDataRow ("f1","1","enm1|enm5|enm6","30,40,30","10","3","2","enm7","",""));
			Rows.Add (new DngnFloorDataRow ("f2","2","enm5|enm6","50,50","12","3","2","enm7","","enm8"));
			Rows.Add (new DngnFloorDataRow ("f3","3","enm5|enm6|enm0","40,40,20","14","4","3","enm7","",""));
			Rows.Add (new DngnFloorDataRow ("f4","4","enm5|enm6","50,50","16","4","3","enm7","enm9",""));
		}
		public enum rowIds
		{
			f1 = 0,
			f2 = 1,
			f3 = 2,
			f4 = 3,
		}
		private class NestedDngnData1
		{
			static NestedDngnData1 ()
			{
			}
			internal static readonly DngnData1 instance = new DngnData1 ();
		}
		public static DngnData1 Instance {
			get {
				return NestedDngnData1.instance;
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
