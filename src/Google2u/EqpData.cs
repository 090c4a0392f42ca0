/*
 * Holds a fixed table of equipment records built in code and serves them through one lazily
 * created shared instance. Each EqpDataRow turns the raw text cells of one record into typed
 * fields: integers and a float parsed with invariant culture, and '|'-separated cells split into
 * trimmed lists. EqpData fills Rows in a fixed order on first use of Instance. Its lookups turn a
 * rowIds value, or that value's name, into a position in Rows, so the order of the Rows.Add calls,
 * the rowNames entries and the rowIds numbers must stay in step.
 */
namespace Google2u
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using UnityEngine;
	/// <summary>
	/// One weapon or shield record; numeric cells that fail to parse are logged and the field stays 0.
	/// </summary>
	[System.SerializableAttribute]
	public class EqpDataRow : IGoogle2uRow
	{
		/// <summary>
		/// Position of the record within its own kind: weapons count 0 to 29 and shields restart at
		/// 0, so this is not the record's position in EqpData.Rows.
		/// </summary>
		public int _index;
		public int _sprID;
		/// <summary>
		/// Entries of the '|'-separated name cell in cell order; each row in EqpData gives two
		/// entries, so code that reads an entry by position depends on that column order.
		/// </summary>
		public List<string> _name;
		public List<string> _des;
		public string _eqpType;
		public int _durability;
		public int _atk;
		public int _rAtk;
		public int _def;
		/// <summary>
		/// Tags from the '|'-separated mod cell; each row in EqpData has at most one tag, such as
		/// Cross or Hit.
		/// </summary>
		public List<string> _mod;
		public float _modRate;
		/// <summary>
		/// Each cell is parsed on its own, so one bad cell leaves only its own field unset while
		/// the rest still fill in. Integer cells use NumberStyles.Any, so surrounding spaces, a
		/// sign or thousands separators are accepted: " 1,000 " gives 1000, while "2.5" fails and
		/// is logged.
		/// </summary>
		public EqpDataRow (string __ID, string __index, string __sprID, string __name, string __des, string __eqpType, string __durability, string __atk, string __rAtk, string __def, string __mod, string __modRate)
		{
			// The lists are created before any parsing, so they are never null, even when a cell
			// splits into nothing.
			_name = new List<string> ();
			_des = new List<string> ();
			_mod = new List<string> ();
			
			int _index_prop;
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
			
			// RemoveEmptyEntries drops empty pieces before trimming, so "a||b" gives two entries.
			// A piece made only of spaces survives the split and becomes an empty string after
			// Trim.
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
			
			_eqpType = __eqpType.Trim();
			
			int _durability_prop;
			if(int.TryParse(__durability, NumberStyles.Any, CultureInfo.InvariantCulture, out _durability_prop))
			{
				_durability = _durability_prop;
			}
			else
			{
				UnityEngine.Debug.LogError("Failed To Convert _durability string: " + __durability + " to int");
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
			
			int _rAtk_prop;
			if(int.TryParse(__rAtk, NumberStyles.Any, CultureInfo.InvariantCulture, out _rAtk_prop))
			{
				_rAtk = _rAtk_prop;
			}
			else
			{
				UnityEngine.Debug.LogError("Failed To Convert _rAtk string: " + __rAtk + " to int");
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
			
			// An empty cell gives an empty list.
			string[] mod_prop = __mod.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
			for (int i=0; i<mod_prop.Length; i++)
			{
				_mod.Add(mod_prop[i].Trim());
			}
			
			float _modRate_prop;
			// Invariant culture fixes '.' as the decimal point, so "0.01" parses to 0.01 whatever
			// culture the device runs under.
			if(float.TryParse(__modRate, NumberStyles.Any, CultureInfo.InvariantCulture, out _modRate_prop))
			{
				_modRate = _modRate_prop;
			}
			else
			{
				UnityEngine.Debug.LogError("Failed To Convert _modRate string: " + __modRate + " to float");
			}
		}
	}
	public sealed class EqpData : IGoogle2uDB
	{
		/// <summary>
		/// Row names listed in the same order as the Rows.Add calls and the rowIds members: 38
		/// entries, 30 weapons and then 8 shields.
		/// </summary>
		public string[] rowNames = {
	"Weapon0",
	"Weapon1",
	"Weapon2",
	"Weapon3",
	"Weapon4",
	"Weapon5",
	"Weapon6",
	"Weapon7",
	"Weapon8",
	"Weapon9",
	"Weapon10",
	"Weapon11",
	"Weapon12",
	"Weapon13",
	"Weapon14",
	"Weapon15",
	"Weapon16",
	"Weapon17",
	"Weapon18",
	"Weapon19",
	"Weapon20",
	"Weapon21",
	"Weapon22",
	"Weapon23",
		"Weapon24",
		"Weapon25",
		"Weapon26",
		"Weapon27",
		"Weapon28",
		"Weapon29",
		"Shield0",
		"Shield1",
		"Shield2",
		"Shield3",
		"Shield4",
		"Shield5",
		"Shield6",
		"Shield7",
};
		public List<EqpDataRow> Rows = new List<EqpDataRow> ();
		/// <summary>
		/// Private, so the only instance is the one NestedEqpData creates. Rows are added in rowIds
		/// order, and inserting or reordering an Add call shifts every later lookup.
		/// </summary>
		private EqpData ()
		{
			// Arguments follow the constructor order: ID, index, sprite ID, name, description,
			// kind, durability, atk, rAtk, def, mod, modRate. For example, Weapon2 has atk 6, rAtk
			// 10, def 0 and mod Cross.
			Rows.Add (new EqpDataRow ("Weapon0","0","96","ダガー|Weapon0","護身用のナイフ。|des of Weapon0","Weapon","2","2","10","0","","0.01"));
			Rows.Add (new EqpDataRow ("Weapon1","1","97","ショートソード|Weapon1","刃渡りの短い剣。|des of Weapon1","Weapon","2","4","10","0","","0.01"));
			Rows.Add (new EqpDataRow ("Weapon2","2","98","クロスソード|Weapon2","敵を十字に切りつける。|des of Weapon2","Weapon","2","6","10","0","Cross","0.01"));
			Rows.Add (new EqpDataRow ("Weapon3","3","99","風斬刀|Weapon3","浮いている敵に効果がある。|des of Weapon3","Weapon","2","5","10","0","xFloating","0.01"));
			Rows.Add (new EqpDataRow ("Weapon4","4","100","投げナイフ|Weapon4","装備もできるが、投げた方が強い。|des of Weapon4","Weapon","2","1","20","0","","0.01"));
			Rows.Add (new EqpDataRow ("Weapon5","5","101","仕込みナイフ|Weapon5","暗殺用、攻撃が必ず当たる。|des of Weapon5","Weapon","2","3","25","0","Hit","0.01"));
			Rows.Add (new EqpDataRow ("Weapon6","6","102","装飾槍|Weapon6","装飾のついた観賞用の槍。|des of Weapon6","Weapon","2","3","10","1","","0.01"));
			Rows.Add (new EqpDataRow ("Weapon7","7","103","手斧|Weapon7","扱いやすい斧。|des of Weapon7","Weapon","2","2","10","0","","0.01"));
			Rows.Add (new EqpDataRow ("Weapon8","8","104","赤斧|Weapon8","植物を切るための斧。|des of Weapon8","Weapon","2","3","10","0","xPlant","0.01"));
			Rows.Add (new EqpDataRow ("Weapon9","9","105","獣殺し|Weapon9","獣を仕留めるための斧。|des of Weapon9","Weapon","2","4","10","0","xAnimal","0.01"));
			Rows.Add (new EqpDataRow ("Weapon10","10","106","垂直アックス|Weapon10","敵を垂直に切りつける。|des of Weapon10","Weapon","2","5","10","0","Virtical","0.01"));
			Rows.Add (new EqpDataRow ("Weapon11","11","107","木の槍|Weapon11","木でできた槍。|des of Weapon11","Weapon","2","3","15","1","","0.01"));
			Rows.Add (new EqpDataRow ("Weapon12","12","108","ハルバード|Weapon12","騎士が好んで使う槍。|des of Weapon12","Weapon","2","5","15","2","","0.01"));
			Rows.Add (new EqpDataRow ("Weapon13","13","109","鉄の槍|Weapon13","鉄でできた槍。|des of Weapon13","Weapon","2","7","15","2","","0.01"));
			Rows.Add (new EqpDataRow ("Weapon14","14","110","草刈鎌|Weapon14","草刈り用の鎌。|des of Weapon14","Weapon","2","3","10","0","Horizontal","0.01"));
			Rows.Add (new EqpDataRow ("Weapon15","15","111","死神の鎌|Weapon15","死神が持っていると言われている鎌。|des of Weapon15","Weapon","2","5","10","0","Xmark","0.01"));
			Rows.Add (new EqpDataRow ("Weapon16","16","112","木の棒|Weapon16","ただの木の棒。|des of Weapon16","Weapon","2","2","10","0","","0.01"));
			Rows.Add (new EqpDataRow ("Weapon17","17","113","木の剣|Weapon17","木でできた剣。|des of Weapon17","Weapon","2","2","10","0","","0.01"));
			Rows.Add (new EqpDataRow ("Weapon18","18","114","短い杖|Weapon18","短い杖。|des of Weapon18","Weapon","2","2","10","0","","0.2"));
			Rows.Add (new EqpDataRow ("Weapon19","19","115","長い杖|Weapon19","長い杖。|des of Weapon19","Weapon","2","4","10","0","","0.4"));
			Rows.Add (new EqpDataRow ("Weapon20","20","116","魔法の杖|Weapon20","先端に魔石がついている。|des of Weapon20","Weapon","2","4","20","0","","0.95"));
			Rows.Add (new EqpDataRow ("Weapon21","21","117","先が取れた杖|Weapon21","魔石がとれた魔法の杖。|des of Weapon21","Weapon","2","4","20","0","","0.6"));
			Rows.Add (new EqpDataRow ("Weapon22","22","118","赤い杖|Weapon22","赤い杖。|des of Weapon22","Weapon","2","4","10","0","","0.75"));
			Rows.Add (new EqpDataRow ("Weapon23","23","119","青い杖|Weapon23","青い杖。|des of Weapon23","Weapon","2","4","10","0","","0.75"));
			Rows.Add (new EqpDataRow ("Weapon24","24","120","炎の三叉槍|Weapon24","炎をまとった三つ又の槍。|des of Weapon24","Weapon","2","7","20","3","","0.1"));
			Rows.Add (new EqpDataRow ("Weapon25","25","121","氷の三叉槍|Weapon25","氷をまとった三つ又の槍。|des of Weapon25","Weapon","2","7","20","3","","0.1"));
			Rows.Add (new EqpDataRow ("Weapon26","26","128","ツルの鞭|Weapon26","ツルでできた鞭。|des of Weapon26","Weapon","2","3","5","0","","0.01"));
			Rows.Add (new EqpDataRow ("Weapon27","27","129","丈夫な鞭|Weapon27","丈夫な素材でできた鞭。|des of Weapon27","Weapon","2","5","5","0","","0.01"));
			Rows.Add (new EqpDataRow ("Weapon28","28","130","いばらの鞭|Weapon28","トゲのついた鞭。|des of Weapon28","Weapon","2","7","5","0","","0.01"));
			Rows.Add (new EqpDataRow ("Weapon29","29","131","ヌンチャク|Weapon29","ヌンチャク。|des of Weapon29","Weapon","2","6","5","0","","0.01"));
			// Shields restart the index cell at 0 but sit at positions 30 to 37 in Rows, matching
			// rowIds.Shield0 = 30 onward. Each has atk 0, and def rises from 2 to 9.
			Rows.Add (new EqpDataRow ("Shield0","0","144","皮の盾|Shield0","皮でできた盾。|des of Shield0","Shield","2","0","10","2","","0.01"));
			Rows.Add (new EqpDataRow ("Shield1","1","145","木の盾|Shield1","木でできた盾。|des of Shield1","Shield","2","0","10","3","","0.01"));
			Rows.Add (new EqpDataRow ("Shield2","2","146","丈夫な盾|Shield2","補強された木の盾。|des of Shield2","Shield","2","0","10","4","","0.01"));
			Rows.Add (new EqpDataRow ("Shield3","3","147","鉄の盾|Shield3","鉄でできた盾。|des of Shield3","Shield","2","0","10","5","","0.01"));
			Rows.Add (new EqpDataRow ("Shield4","4","148","青の盾|Shield4","青く輝く鉄の盾。|des of Shield4","Shield","2","0","10","6","","0.01"));
			Rows.Add (new EqpDataRow ("Shield5","5","149","赤の盾|Shield5","赤く輝く鉄の盾。|des of Shield5","Shield","2","0","10","7","","0.01"));
			Rows.Add (new EqpDataRow ("Shield6","6","150","紋章の盾|Shield6","紋章をあしらった盾。|des of Shield6","Shield","2","0","10","8","","0.01"));
			Rows.Add (new EqpDataRow ("Shield7","7","151","十字の盾|Shield7","十字をあしらった盾。|des of Shield7","Shield","2","0","10","9","","0.01"));
		}
		/// <summary>
		/// Each member's number is its position in Rows. The lookups cast the member to int and
		/// index the list with it, so these numbers must follow the Add order with no gaps.
		/// </summary>
		public enum rowIds
		{
			Weapon0 = 0,
			Weapon1 = 1,
			Weapon2 = 2,
			Weapon3 = 3,
			Weapon4 = 4,
			Weapon5 = 5,
			Weapon6 = 6,
			Weapon7 = 7,
			Weapon8 = 8,
			Weapon9 = 9,
			Weapon10 = 10,
			Weapon11 = 11,
			Weapon12 = 12,
			Weapon13 = 13,
			Weapon14 = 14,
			Weapon15 = 15,
			Weapon16 = 16,
			Weapon17 = 17,
			Weapon18 = 18,
			Weapon19 = 19,
			Weapon20 = 20,
			Weapon21 = 21,
			Weapon22 = 22,
			Weapon23 = 23,
			Weapon24 = 24,
			Weapon25 = 25,
			Weapon26 = 26,
			Weapon27 = 27,
			Weapon28 = 28,
			Weapon29 = 29,
			Shield0 = 30,
			Shield1 = 31,
			Shield2 = 32,
			Shield3 = 33,
			Shield4 = 34,
			Shield5 = 35,
			Shield6 = 36,
			Shield7 = 37,
		}
		/// <summary>
		/// Holds the single instance. The empty static constructor keeps the runtime from
		/// initializing the field early, so EqpData is built on the first read of Instance, and the
		/// runtime runs the type initializer once.
		/// </summary>
		private class NestedEqpData
		{
			static NestedEqpData ()
			{
			}
			internal static readonly EqpData instance = new EqpData ();
		}
		public static EqpData Instance {
			get {
				return NestedEqpData.instance;
			}
		}
		/// <summary>
		/// Enum.Parse maps the name to its rowIds number, which is then used as the list position.
		/// For example, "Shield2" gives 32 and returns the row whose _index is 2. Matching is
		/// case-sensitive, and an unknown name throws ArgumentException, which is logged and leaves
		/// the result null. A numeric string such as "99" parses too; Rows[99] then throws
		/// ArgumentOutOfRangeException, which derives from ArgumentException and so is caught here
		/// as well.
		/// </summary>
		public IGoogle2uRow GetGenRow(string in_RowString)
		{
			IGoogle2uRow row = null;
			try { row = Rows[(int)System.Enum.Parse(typeof(rowIds), in_RowString)]; }
			catch (ArgumentException e) { UnityEngine.Debug.LogError(in_RowString + " is not a member of the rowIds enumeration."); }
			return row;
		}
		/// <summary>
		/// Casts the enum straight to a list position with no name parsing, returning the same row
		/// as GetRow(rowIds) but typed as IGoogle2uRow.
		/// </summary>
		public IGoogle2uRow GetGenRow(rowIds in_RowID)
		{
			IGoogle2uRow row = null;
			try { row = Rows[(int)in_RowID]; }
			catch (KeyNotFoundException e) { UnityEngine.Debug.LogError(in_RowID + " not found: " + e.Message); }
			return row;
		}
		/// <summary>
		/// Returns the row as EqpDataRow so its fields are reachable without a cast; the position
		/// comes from the enum number, as in GetGenRow.
		/// </summary>
		public EqpDataRow GetRow(rowIds in_RowID)
		{
			EqpDataRow row = null;
			try { row = Rows[(int)in_RowID]; }
			catch (KeyNotFoundException e) { UnityEngine.Debug.LogError(in_RowID + " not found: " + e.Message); }
			return row;
		}
		/// <summary>
		/// Same name lookup as GetGenRow(string), with the same case-sensitive matching and a null
		/// result on an unknown name, but typed as EqpDataRow.
		/// </summary>
		public EqpDataRow GetRow(string in_RowString)
		{
			EqpDataRow row = null;
			try { row = Rows[(int)System.Enum.Parse(typeof(rowIds), in_RowString)]; }
			catch (ArgumentException e) { UnityEngine.Debug.LogError(in_RowString + " is not a member of the rowIds enumeration."); }
			return row;
		}
	}
}
