/*
 * Builds dungeon 0's floor table and defines DngnFloorDataRow, the row type that every DngnData
 * table uses. Each row constructor parses its string cells once; any number it cannot read is
 * logged and left at 0. DngnData0 adds one row per floor in its private constructor, and Instance
 * returns that single table, created on first use. GetRow turns a row name into a position in Rows
 * through rowIds, so rowNames, rowIds and the order of the Rows.Add calls must stay in step.
 */
namespace Google2u
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using UnityEngine;
	/// <summary>
	/// One dungeon floor, shared by DngnData0..DngnData5; _boss is set only on the boss floor, _midBoss on one middle floor.
	/// </summary>
	[System.SerializableAttribute]
	public class DngnFloorDataRow : IGoogle2uRow
	{
		public int _floor;
		public List<string> _enmList;
		/// <summary>
		/// Weights line up with _enmList by position, and the two counts are never compared:
		/// "enm0|enm1" with "60,40" gives enm0 a weight of 60 and enm1 a weight of 40.
		/// </summary>
		public List<float> _rate;
		public int _weaponID;
		public int _shieldID;
		public int _itemRank;
		public string _eliteEnm;
		public string _boss;
		public string _midBoss;
		public DngnFloorDataRow (string __ID, string __floor, string __enmList, string __rate, string __weaponID, string __shieldID, string __itemRank, string __eliteEnm, string __boss, string __midBoss)
		{
			_enmList = new List<string> ();
			_rate = new List<float> ();
			
			int _floor_prop;
			// NumberStyles.Any with InvariantCulture allows spaces and a sign, and reads '.' as
			// the decimal point whatever the device locale. So "3.0" parses to 3, while "3.5"
			// fails and leaves _floor at 0.
			if(int.TryParse(__floor, NumberStyles.Any, CultureInfo.InvariantCulture, out _floor_prop))
			{
				_floor = _floor_prop;
			}
			else
			{
				UnityEngine.Debug.LogError("Failed To Convert _floor string: " + __floor + " to int");
			}
			
			// EnemyData row names split on '|'; _rate holds their spawn weights split on ','.
			string[] enmList_prop = __enmList.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
			for (int i=0; i<enmList_prop.Length; i++)
			{
				// RemoveEmptyEntries drops only empty pieces, so "enm0||enm1" gives two names. The
				// blank piece in "enm0| " survives the split, however, and is added as "" after
				// Trim.
				_enmList.Add(enmList_prop[i].Trim());
			}
			
			float rate_val;
			// An empty piece, as in "60,,40", is removed by the split instead of becoming 0, which
			// leaves two weights.
			string[] rate_str = __rate.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
			for (int i=0; i<rate_str.Length; i++)
			{
				if(float.TryParse(rate_str[i], NumberStyles.Any, CultureInfo.InvariantCulture, out rate_val))
				{
					_rate.Add(rate_val);
				}
				else
				{
					// A bad piece adds 0 so later values keep their positions.
					_rate.Add(0f);
					UnityEngine.Debug.LogError("Failed To Convert _rate string: " + rate_str[i] + " to float");
				}
			}
			
			// Exclusive upper bounds for the Weapon{n} and Shield{n} EqpData rows found on this floor.
			int _weaponID_prop;
			if(int.TryParse(__weaponID, NumberStyles.Any, CultureInfo.InvariantCulture, out _weaponID_prop))
			{
				_weaponID = _weaponID_prop;
			}
			else
			{
				UnityEngine.Debug.LogError("Failed To Convert _weaponID string: " + __weaponID + " to int");
			}
			
			int _shieldID_prop;
			if(int.TryParse(__shieldID, NumberStyles.Any, CultureInfo.InvariantCulture, out _shieldID_prop))
			{
				_shieldID = _shieldID_prop;
			}
			else
			{
				UnityEngine.Debug.LogError("Failed To Convert _shieldID string: " + __shieldID + " to int");
			}
			
			int _itemRank_prop;
			if(int.TryParse(__itemRank, NumberStyles.Any, CultureInfo.InvariantCulture, out _itemRank_prop))
			{
				_itemRank = _itemRank_prop;
			}
			else
			{
				UnityEngine.Debug.LogError("Failed To Convert _itemRank string: " + __itemRank + " to int");
			}
			
			// Trim is called directly, so these three cells must not be null; an empty cell stores
			// "".
			_eliteEnm = __eliteEnm.Trim();
			
			_boss = __boss.Trim();
			
			_midBoss = __midBoss.Trim();
		}
	}
	/// <summary>
	/// Floors of dungeon 0 (Meadow), rows f1..f3.
	/// </summary>
	public sealed class DngnData0 : IGoogle2uDB
	{
		public string[] rowNames = {
			"f1",
			"f2",
			"f3",
		};
		public List<DngnFloorDataRow> Rows = new List<DngnFloorDataRow> ();
		private DngnData0 ()
		{
			Rows.Add (new DngnFloorDataRow ("f1","1","enm0|enm1","60,40","6","2","1","enm2","",""));
			Rows.Add (new DngnFloorDataRow ("f2","2","enm0|enm1","50,50","8","3","2","enm2","","enm3"));
			Rows.Add (new DngnFloorDataRow ("f3","3","enm0|enm1","40,60","10","3","2","enm2","enm4",""));
		}
		public enum rowIds
		{
			f1 = 0,
			f2 = 1,
			f3 = 2,
		}
		/// <summary>
		/// The empty static constructor stops the CLR from running this type's initializer early,
		/// so the table is built once, on the first read of Instance.
		/// </summary>
		private class NestedDngnData0
		{
			static NestedDngnData0 ()
			{
			}
			internal static readonly DngnData0 instance = new DngnData0 ();
		}
		public static DngnData0 Instance {
			get {
				return NestedDngnData0.instance;
			}
		}
		/// <summary>
		/// Unknown names log an error and return null.
		/// </summary>
		public DngnFloorDataRow GetRow(string in_RowString)
		{
			DngnFloorDataRow row = null;
			// Enum.Parse matches case-sensitively, so "F1" fails. It also accepts digit strings:
			// "1" returns Rows[1], the f2 row. "9" indexes past the end, and its
			// ArgumentOutOfRangeException is an ArgumentException, as is the ArgumentNullException
			// from a null name, so both end in the same log and a null result.
			try { row = Rows[(int)System.Enum.Parse(typeof(rowIds), in_RowString)]; }
			catch (ArgumentException) { UnityEngine.Debug.LogError(in_RowString + " is not a member of the rowIds enumeration."); }
			return row;
		}
	}
}
