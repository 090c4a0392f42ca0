/*
 * Holds the dungeon table built from string cells: each row splits its name on '|' and parses the
 * rates, boss floor and score bonus with the invariant culture, logging a cell that fails and
 * leaving it 0. DngnData creates its six rows once, on first access to Instance, and GetRow
 * reaches a row through the rowIds value of its name.
 */
namespace Google2u
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using UnityEngine;
	/// <summary>
	/// One dungeon: bilingual name, unknown and cursed item rates, boss floor and score bonus.
	/// </summary>
	[System.SerializableAttribute]
	public class DngnDataRow : IGoogle2uRow
	{
		/// <summary>
		/// Language versions, Japanese then English, indexed like the character names.
		/// </summary>
		public List<string> _name;
		public float _unknownRate;
		public float _cursedRate;
		public int _bossFloor;
		public float _scoreBonus;
		public DngnDataRow (string __ID, string __name, string __unknownRate, string __cursedRate, string __bossFloor, string __scoreBonus)
		{
			_name = new List<string> ();
			
			string[] name_prop = __name.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
			for (int i=0; i<name_prop.Length; i++)
			{
				_name.Add(name_prop[i].Trim());
			}
			
			float _unknownRate_prop;
			// Parsed the same way as the character stats; "0.1" is 0.1 regardless of locale.
			if(float.TryParse(__unknownRate, NumberStyles.Any, CultureInfo.InvariantCulture, out _unknownRate_prop))
			{
				_unknownRate = _unknownRate_prop;
			}
			else
			{
				UnityEngine.Debug.LogError("Failed To Convert _unknownRate string: " + __unknownRate + " to float");
			}
			
			float _cursedRate_prop;
			if(float.TryParse(__cursedRate, NumberStyles.Any, CultureInfo.InvariantCulture, out _cursedRate_prop))
			{
				_cursedRate = _cursedRate_prop;
			}
			else
			{
				UnityEngine.Debug.LogError("Failed To Convert _cursedRate string: " + __cursedRate + " to float");
			}
			
			int _bossFloor_prop;
			// Parsed as an int; on failure it stays 0.
			if(int.TryParse(__bossFloor, NumberStyles.Any, CultureInfo.InvariantCulture, out _bossFloor_prop))
			{
				_bossFloor = _bossFloor_prop;
			}
			else
			{
				UnityEngine.Debug.LogError("Failed To Convert _bossFloor string: " + __bossFloor + " to int");
			}
			
			float _scoreBonus_prop;
			if(float.TryParse(__scoreBonus, NumberStyles.Any, CultureInfo.InvariantCulture, out _scoreBonus_prop))
			{
				_scoreBonus = _scoreBonus_prop;
			}
			else
			{
				UnityEngine.Debug.LogError("Failed To Convert _scoreBonus string: " + __scoreBonus + " to float");
			}
		}
	}
	/// <summary>
	/// Singleton dungeon table, rows dngn0..dngn5; floors are in DngnData0..DngnData5.
	/// </summary>
	public sealed class DngnData : IGoogle2uDB
	{
		public string[] rowNames = {
			"dngn0",
			"dngn1",
			"dngn2",
			"dngn3",
			"dngn4",
			"dngn5",
		};
		public List<DngnDataRow> Rows = new List<DngnDataRow> ();
		/// <summary>
		/// Rows in dngn order, so Rows[i] is dngn i and matches rowIds.
		/// </summary>
		private DngnData ()
		{
			// Example: "草原|Meadow" gives two names, and "3" sets a boss floor of 3.
			Rows.Add (new DngnDataRow ("dngn0","草原|Meadow","0.1","0.02","3","1"));
			Rows.Add (new DngnDataRow ("dngn1","森|Forest","0.15","0.04","4","1.2"));
			Rows.Add (new DngnDataRow ("dngn2","沼地|Swamp","0.2","0.05","4","1.4"));
			Rows.Add (new DngnDataRow ("dngn3","洞窟|Cave","0.25","0.07","5","1.6"));
			Rows.Add (new DngnDataRow ("dngn4","廃墟|Ruins","0.3","0.1","5","1.8"));
			Rows.Add (new DngnDataRow ("dngn5","魔城|Demon Castle","0.35","0.12","5","2"));
		}
		public enum rowIds
		{
			dngn0 = 0,
			dngn1 = 1,
			dngn2 = 2,
			dngn3 = 3,
			dngn4 = 4,
			dngn5 = 5,
		}
		private class NestedDngnData
		{
			static NestedDngnData ()
			{
			}
			/// <summary>
			/// Created once, on the first read of Instance, since the empty static constructor
			/// defers it.
			/// </summary>
			internal static readonly DngnData instance = new DngnData ();
		}
		public static DngnData Instance {
			get {
				return NestedDngnData.instance;
			}
		}
		/// <summary>
		/// Unknown names log an error and return null.
		/// </summary>
		public DngnDataRow GetRow(string in_RowString)
		{
			DngnDataRow row = null;
			// Numeric strings such as "2" also parse; values outside 0..5, and null, throw
			// exceptions derived from ArgumentException and are logged like unknown names.
			try { row = Rows[(int)System.Enum.Parse(typeof(rowIds), in_RowString)]; }
			catch (ArgumentException) { UnityEngine.Debug.LogError(in_RowString + " is not a member of the rowIds enumeration."); }
			return row;
		}
	}
}
