/*
 * Defines ModDataRow and the singleton table of eighteen equipment mods, built once when Instance
 * is first read. Each row keeps its UID and trigger type as trimmed strings and splits its display
 * name on '|'. GetRow turns a ModType name into a position in Rows through rowIds, so rowNames,
 * rowIds and the Rows.Add order must stay aligned.
 */
namespace Google2u
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	/// <summary>
	/// One equipment mod: its ModType name, trigger (Active for weapons, Passive for shields) and short bilingual name.
	/// </summary>
	[System.SerializableAttribute]
	public class ModDataRow : IGoogle2uRow
	{
		/// <summary>
		/// Every row passes its ID again here, so _modUID equals the row name.
		/// </summary>
		public string _modUID;
		/// <summary>
		/// Only Active and Passive occur, and Evade and AntiRustS are the only Passive rows.
		/// </summary>
		public string _modType;
		public List<string> _name;
		public ModDataRow (string __ID, string __modUID, string __modType, string __name)
		{
			_name = new List<string> ();
			
			_modUID = __modUID.Trim();
			
			_modType = __modType.Trim();
			
			// A name cell without '|' gives one entry, and empty pieces are dropped. Every row
			// here gives two entries, Japanese then English.
			string[] name_prop = __name.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
			for (int i=0; i<name_prop.Length; i++)
			{
				_name.Add(name_prop[i].Trim());
			}
		}
	}
	/// <summary>
	/// Singleton mod table; rowIds are the ModType names.
	/// </summary>
	public sealed class ModData : IGoogle2uDB
	{
		/// <summary>
		/// GetRow needs these exact spellings, case included, so a lookup must use "Virtical" as it
		/// is written here.
		/// </summary>
		public string[] rowNames = {
			"Virtical",
			"Horizontal",
			"Cross",
			"Xmark",
			"xPlant",
			"xAnimal",
			"xInsect",
			"xReptile",
			"xFloating",
			"xAquatic",
			"xElement",
			"xUndead",
			"xEvil",
			"Hit",
			"Critical",
			"Evade",
			"AntiRustW",
			"AntiRustS",
		};
		public List<ModDataRow> Rows = new List<ModDataRow> ();
		private ModData ()
		{
			Rows.Add (new ModDataRow ("Virtical","Virtical","Active","縦|Vertical"));
			Rows.Add (new ModDataRow ("Horizontal","Horizontal","Active","横|Horizontal"));
			Rows.Add (new ModDataRow ("Cross","Cross","Active","十字|Cross"));
			Rows.Add (new ModDataRow ("Xmark","Xmark","Active","斜め|Diagonal"));
			// The nine x-prefixed rows, from xPlant to xEvil, carry the nine family tags that
			// EnemyData rows use, each with an x in front.
			Rows.Add (new ModDataRow ("xPlant","xPlant","Active","植物特効|Plant Slayer"));
			Rows.Add (new ModDataRow ("xAnimal","xAnimal","Active","獣特効|Beast Slayer"));
			Rows.Add (new ModDataRow ("xInsect","xInsect","Active","虫特効|Insect Slayer"));
			Rows.Add (new ModDataRow ("xReptile","xReptile","Active","爬虫類特効|Reptile Slayer"));
			Rows.Add (new ModDataRow ("xFloating","xFloating","Active","浮遊特効|Flyer Slayer"));
			Rows.Add (new ModDataRow ("xAquatic","xAquatic","Active","水棲特効|Aquatic Slayer"));
			Rows.Add (new ModDataRow ("xElement","xElement","Active","精霊特効|Element Slayer"));
			Rows.Add (new ModDataRow ("xUndead","xUndead","Active","不死特効|Undead Slayer"));
			Rows.Add (new ModDataRow ("xEvil","xEvil","Active","悪魔特効|Evil Slayer"));
			Rows.Add (new ModDataRow ("Hit","Hit","Active","必中|Sure Hit"));
			Rows.Add (new ModDataRow ("Critical","Critical","Active","会心|Critical"));
			Rows.Add (new ModDataRow ("Evade","Evade","Passive","回避|Evasion"));
			// AntiRustW and AntiRustS share the display name 錆止め|Rustproof and differ only in UID
			// and trigger type, so the name alone cannot tell them apart.
			Rows.Add (new ModDataRow ("AntiRustW","AntiRustW","Active","錆止め|Rustproof"));
			Rows.Add (new ModDataRow ("AntiRustS","AntiRustS","Passive","錆止め|Rustproof"));
		}
		public enum rowIds
		{
			Virtical = 0,
			Horizontal = 1,
			Cross = 2,
			Xmark = 3,
			xPlant = 4,
			xAnimal = 5,
			xInsect = 6,
			xReptile = 7,
			xFloating = 8,
			xAquatic = 9,
			xElement = 10,
			xUndead = 11,
			xEvil = 12,
			Hit = 13,
			Critical = 14,
			Evade = 15,
			AntiRustW = 16,
			AntiRustS = 17,
		}
		private class NestedModData
		{
			static NestedModData ()
			{
			}
			internal static readonly ModData instance = new ModData ();
		}
		public static ModData Instance {
			get {
				return NestedModData.instance;
			}
		}
		/// <summary>
		/// Unknown names log an error and return null.
		/// </summary>
		public ModDataRow GetRow(string in_RowString)
		{
			ModDataRow row = null;
			try { row = Rows[(int)System.Enum.Parse(typeof(rowIds), in_RowString)]; }
			catch (ArgumentException) { UnityEngine.Debug.LogError(in_RowString + " is not a member of the rowIds enumeration."); }
			return row;
		}
	}
}
