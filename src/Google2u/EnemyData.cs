/*
 * Defines EnemyDataRow and the singleton table of thirty enemies that the dungeon floor rows name
 * in their enemy, elite, boss and mid-boss cells. Each EnemyDataRow constructor parses one row of
 * string cells, logging and zeroing any number it cannot read. EnemyData adds every row in its
 * private constructor, which runs once when Instance is first read, and GetRow finds a row by name
 * through rowIds. Row names, rowIds values, index cells and the Rows.Add order all run from 0 to
 * 29 together, which is what lets GetRow cast an enum value straight to a list index.
 */
namespace Google2u
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using UnityEngine;
	/// <summary>
	/// One enemy: stats, families (for slayer mods), wait time and its skills; an empty skill cell means none.
	/// </summary>
	[System.SerializableAttribute]
	public class EnemyDataRow : IGoogle2uRow
	{
		public int _index;
		/// <summary>
		/// Every row's sprite ID is 160 plus its index, from 160 for enm0 to 189 for enm29.
		/// </summary>
		public int _sprID;
		/// <summary>
		/// Each row's name cell holds two names around '|', Japanese first and English second, so
		/// _name[0] and _name[1] give one name per language.
		/// </summary>
		public List<string> _name;
		public int _hp;
		public int _atk;
		public int _def;
		public int _exp;
		/// <summary>
		/// Holds one entry per tag, so "Insect|Floating" yields two. The nine distinct tags match
		/// ModData's nine x-prefixed slayer rows with the x removed.
		/// </summary>
		public List<string> _familyType;
		public int _waitTime;
		/// <summary>
		/// Each skill cell is kept whole as one name. The same name may fill more than one slot:
		/// enm8 has plantGrass as both its start and its end skill.
		/// </summary>
		public string _startSkl;
		public string _battleSkl;
		public string _endSkl;
		/// <summary>
		/// A numeric cell that fails to parse logs an error and leaves its field at 0, and the
		/// remaining cells are still parsed. So a typo in __hp yields an enemy with 0 HP instead of
		/// an exception.
		/// </summary>
		public EnemyDataRow (string __ID, string __index, string __sprID, string __name, string __hp, string __atk, string __def, string __exp, string __familyType, string __waitTime, string __startSkl, string __battleSkl, string __endSkl)
		{
			_name = new List<string> ();
			_familyType = new List<string> ();
			
			int _index_prop;
			// InvariantCulture keeps parsing the same on every device locale. NumberStyles.Any
			// also lets "4.0" through as 4, while "4.5" fails.
			if(int.TryParse(__index, NumberStyles.Any, CultureInfo.InvariantCulture, out _index_prop))
			{
				_index = _index_prop;
			}
			else
			{
				UnityEngine.Debug.LogError("Failed To Convert _index string: " + __index + " to int");
			}
			
			int _sprID_prop;
			if(int.TryParse(__sprID, NumberStyles.Any, CultureInfo.InvariantCulture, out _sprID_prop))
			{
				_sprID = _sprID_prop;
			}
			else
			{
				UnityEngine.Debug.LogError("Failed To Convert _sprID string: " + __sprID + " to int");
			}
			
			// The split drops empty pieces and Trim removes spaces around each name. A cell with
			// no '|' gives a one-element list, and an empty cell gives an empty list.
			string[] name_prop = __name.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
			for (int i=0; i<name_prop.Length; i++)
			{
				_name.Add(name_prop[i].Trim());
			}
			
			int _hp_prop;
			if(int.TryParse(__hp, NumberStyles.Any, CultureInfo.InvariantCulture, out _hp_prop))
			{
				_hp = _hp_prop;
			}
			else
			{
				UnityEngine.Debug.LogError("Failed To Convert _hp string: " + __hp + " to int");
			}
			
			int _atk_prop;
			if(int.TryParse(__atk, NumberStyles.Any, CultureInfo.InvariantCulture, out _atk_prop))
			{
				_atk = _atk_prop;
			}
			else
			{
				UnityEngine.Debug.LogError("Failed To Convert _atk string: " + __atk + " to int");
			}
			
			int _def_prop;
			if(int.TryParse(__def, NumberStyles.Any, CultureInfo.InvariantCulture, out _def_prop))
			{
				_def = _def_prop;
			}
			else
			{
				UnityEngine.Debug.LogError("Failed To Convert _def string: " + __def + " to int");
			}
			
			int _exp_prop;
			if(int.TryParse(__exp, NumberStyles.Any, CultureInfo.InvariantCulture, out _exp_prop))
			{
				_exp = _exp_prop;
			}
			else
			{
				UnityEngine.Debug.LogError("Failed To Convert _exp string: " + __exp + " to int");
			}
			
			string[] familyType_prop = __familyType.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
			for (int i=0; i<familyType_prop.Length; i++)
			{
				_familyType.Add(familyType_prop[i].Trim());
			}
			
			int _waitTime_prop;
			if(int.TryParse(__waitTime, NumberStyles.Any, CultureInfo.InvariantCulture, out _waitTime_prop))
			{
				_waitTime = _waitTime_prop;
			}
			else
			{
				UnityEngine.Debug.LogError("Failed To Convert _waitTime string: " + __waitTime + " to int");
			}
			
			// The skill cells are trimmed without a null check, so each must be a string; every
			// row below passes at least "".
			_startSkl = __startSkl.Trim();
			
			_battleSkl = __battleSkl.Trim();
			
			_endSkl = __endSkl.Trim();
		}
	}
	/// <summary>
	/// Singleton enemy table; rows enm0..enm29, five per dungeon (two mobs, elite, mid-boss, boss).
	/// </summary>
	public sealed class EnemyData : IGoogle2uDB
	{
		public string[] rowNames = {
			"enm0",
			"enm1",
			"enm2",
			"enm3",
			"enm4",
			"enm5",
			"enm6",
			"enm7",
			"enm8",
			"enm9",
			"enm10",
			"enm11",
			"enm12",
			"enm13",
			"enm14",
			"enm15",
			"enm16",
			"enm17",
			"enm18",
			"enm19",
			"enm20",
			"enm21",
			"enm22",
			"enm23",
			"enm24",
			"enm25",
			"enm26",
			"enm27",
			"enm28",
			"enm29",
		};
		public List<EnemyDataRow> Rows = new List<EnemyDataRow> ();
		private EnemyData ()
		{
			// Cells follow the constructor's order: ID, index, sprID, name, hp, atk, def, exp,
			// familyType, waitTime, startSkl, battleSkl, endSkl. For enm0 this gives hp 4, atk 4,
			// def 0, exp 3, the single family Plant, and only an end skill, plantGrass.
			Rows.Add (new EnemyDataRow ("enm0","0","160","草スライム|Grass Slime","4","4","0","3","Plant","3","","","plantGrass"));
			Rows.Add (new EnemyDataRow ("enm1","1","161","野ネズミ|Field Mouse","3","4","0","3","Animal","2","","",""));
			Rows.Add (new EnemyDataRow ("enm2","2","162","大ネズミ|Giant Rat","10","5","1","10","Animal","3","","",""));
			Rows.Add (new EnemyDataRow ("enm3","3","163","草の番人|Grass Warden","18","5","1","15","Plant","3","plantGrass","","cutGrass"));
			Rows.Add (new EnemyDataRow ("enm4","4","164","スライム王|Slime King","30","6","1","30","Plant","3","","","plantGrass"));
			Rows.Add (new EnemyDataRow ("enm5","5","165","毒グモ|Poison Spider","5","5","0","4","Insect","3","","",""));
			Rows.Add (new EnemyDataRow ("enm6","6","166","カマキリ|Mantis","4","5","1","4","Insect","2","","","cutGrass"));
			Rows.Add (new EnemyDataRow ("enm7","7","167","森オオカミ|Forest Wolf","12","6","1","12","Animal","2","","",""));
			Rows.Add (new EnemyDataRow ("enm8","8","168","トレント|Treant","22","6","1","18","Plant","4","plantGrass","","plantGrass"));
			Rows.Add (new EnemyDataRow ("enm9","9","169","女王蜂|Queen Hornet","35","7","2","35","Insect|Floating","3","","",""));
			Rows.Add (new EnemyDataRow ("enm10","10","170","大ガエル|Big Frog","6","5","1","5","Aquatic|Animal","3","","",""));
			Rows.Add (new EnemyDataRow ("enm11","11","171","沼ヘビ|Swamp Snake","5","5","1","5","Reptile","2","","",""));
			Rows.Add (new EnemyDataRow ("enm12","12","172","ワニ|Crocodile","14","6","2","14","Reptile|Aquatic","3","","rustEqp",""));
			Rows.Add (new EnemyDataRow ("enm13","13","173","沼の魔女|Swamp Witch","25","6","1","20","Evil","3","","curseItem",""));
			Rows.Add (new EnemyDataRow ("enm14","14","174","沼の主|Swamp Lord","40","7","2","40","Reptile|Aquatic","3","","rustEqp",""));
			Rows.Add (new EnemyDataRow ("enm15","15","175","コウモリ|Bat","6","6","1","6","Animal|Floating","2","","",""));
			Rows.Add (new EnemyDataRow ("enm16","16","176","サビムシ|Rust Beetle","7","6","2","7","Insect","4","","rustEqp",""));
			Rows.Add (new EnemyDataRow ("enm17","17","177","岩ゴーレム|Rock Golem","16","7","3","16","Element","5","","",""));
			Rows.Add (new EnemyDataRow ("enm18","18","178","火の精|Fire Spirit","28","7","2","24","Element|Floating","3","","","cutGrass"));
			Rows.Add (new EnemyDataRow ("enm19","19","179","洞窟の竜|Cave Drake","45","8","2","45","Reptile|Element","3","","rustEqp",""));
			Rows.Add (new EnemyDataRow ("enm20","20","180","骸骨兵|Skeleton","8","6","1","8","Undead","3","","",""));
			Rows.Add (new EnemyDataRow ("enm21","21","181","亡霊|Ghost","7","6","1","8","Undead|Floating","3","","curseItem",""));
			Rows.Add (new EnemyDataRow ("enm22","22","182","呪いの鎧|Cursed Armor","18","7","2","18","Undead","4","","curseItem",""));
			Rows.Add (new EnemyDataRow ("enm23","23","183","死霊術師|Necromancer","30","7","2","28","Undead|Evil","3","","curseItem",""));
			Rows.Add (new EnemyDataRow ("enm24","24","184","骸骨王|Bone King","50","8","3","50","Undead","3","","rustEqp",""));
			Rows.Add (new EnemyDataRow ("enm25","25","185","小悪魔|Imp","9","7","1","9","Evil|Floating","2","","curseItem",""));
			Rows.Add (new EnemyDataRow ("enm26","26","186","ガーゴイル|Gargoyle","10","7","2","10","Evil|Element","4","","",""));
			Rows.Add (new EnemyDataRow ("enm27","27","187","悪魔騎士|Demon Knight","20","8","3","20","Evil","3","","rustEqp",""));
			Rows.Add (new EnemyDataRow ("enm28","28","188","魔女王|Witch Queen","35","8","2","32","Evil","3","hideGrass","curseItem",""));
			Rows.Add (new EnemyDataRow ("enm29","29","189","魔王|Demon Lord","60","9","3","60","Evil","3","cutGrass","curseItem",""));
		}
		/// <summary>
		/// Each value equals the row's position in Rows and its index cell. Adding or moving an
		/// enemy means updating rowNames, this enum and the Rows.Add order together.
		/// </summary>
		public enum rowIds
		{
			enm0 = 0,
			enm1 = 1,
			enm2 = 2,
			enm3 = 3,
			enm4 = 4,
			enm5 = 5,
			enm6 = 6,
			enm7 = 7,
			enm8 = 8,
			enm9 = 9,
			enm10 = 10,
			enm11 = 11,
			enm12 = 12,
			enm13 = 13,
			enm14 = 14,
			enm15 = 15,
			enm16 = 16,
			enm17 = 17,
			enm18 = 18,
			enm19 = 19,
			enm20 = 20,
			enm21 = 21,
			enm22 = 22,
			enm23 = 23,
			enm24 = 24,
			enm25 = 25,
			enm26 = 26,
			enm27 = 27,
			enm28 = 28,
			enm29 = 29,
		}
		private class NestedEnemyData
		{
			static NestedEnemyData ()
			{
			}
			/// <summary>
			/// Built by the nested class's type initializer, which the CLR runs once, on first
			/// access; the explicit static constructor rules out earlier initialization.
			/// </summary>
			internal static readonly EnemyData instance = new EnemyData ();
		}
		public static EnemyData Instance {
			get {
				return NestedEnemyData.instance;
			}
		}
		/// <summary>
		/// Unknown names log an error and return null.
		/// </summary>
		public EnemyDataRow GetRow(string in_RowString)
		{
			EnemyDataRow row = null;
			// An unknown name such as "enm30" is logged and gives null, so callers that read stats
			// from the result need to check it first. A digit string like "5" parses as a number
			// and returns enm5.
			try { row = Rows[(int)System.Enum.Parse(typeof(rowIds), in_RowString)]; }
			catch (ArgumentException) { UnityEngine.Debug.LogError(in_RowString + " is not a member of the rowIds enumeration."); }
			return row;
		}
	}
}
