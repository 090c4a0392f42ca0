/*
 * Holds the table of playable characters as rows built from string cells. Each row's constructor
 * splits the bilingual and list cells on '|' and parses the numeric cells with the invariant
 * culture; a cell that fails to parse is logged and leaves its field at 0 while the rest of the
 * row is still filled. CharData builds all eight rows once, on the first read of Instance, and
 * GetRow turns a row name into a list index through the rowIds enum, so the order of Rows must
 * match those enum values.
 */
namespace Google2u
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using UnityEngine;
	/// <summary>
	/// One playable character: base stats, the wild weed effect and the starting perk items.
	/// </summary>
	[System.SerializableAttribute]
	public class CharDataRow : IGoogle2uRow
	{
		/// <summary>
		/// Language versions in cell order, Japanese first and English second in every row here;
		/// indexed by GameMgr.getLangIndex.
		/// </summary>
		public List<string> _name;
		public List<string> _des;
		public int _mhp;
		public int _hunger;
		public int _atk;
		public int _def;
		public float _hit;
		public float _eva;
		public float _criRate;
		public float _criDmg;
		public string _weedSkl;
		public int _weedVal;
		public List<string> _perkItem;
		public CharDataRow (string __ID, string __name, string __des, string __mhp, string __hunger, string __atk, string __def, string __hit, string __eva, string __criRate, string __criDmg, string __weedSkl, string __weedVal, string __perkItem)
		{
			_name = new List<string> ();
			_des = new List<string> ();
			_perkItem = new List<string> ();
			
			// RemoveEmptyEntries drops blank pieces, so "a||b" gives two entries and "a|" one, but
			// a piece of only spaces is kept and becomes an empty string after Trim.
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
			
			int _mhp_prop;
			// NumberStyles.Any with the invariant culture also accepts signs, thousands separators
			// and a decimal point, so "1,000" gives 1000 and "30.0" gives 30, while "30.5" fails
			// for an int.
			if(int.TryParse(__mhp, NumberStyles.Any, CultureInfo.InvariantCulture, out _mhp_prop))
			{
				_mhp = _mhp_prop;
			}
			else
			{
				// On failure _mhp stays 0 and parsing goes on with the next cell.
				UnityEngine.Debug.LogError("Failed To Convert _mhp string: " + __mhp + " to int");
			}
			
			int _hunger_prop;
			if(int.TryParse(__hunger, NumberStyles.Any, CultureInfo.InvariantCulture, out _hunger_prop))
			{
				_hunger = _hunger_prop;
			}
			else
			{
				UnityEngine.Debug.LogError("Failed To Convert _hunger string: " + __hunger + " to int");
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
			
			float _hit_prop;
			// The invariant culture reads '.' as the decimal point whatever the machine's locale,
			// so "0.95" is 0.95 everywhere.
			if(float.TryParse(__hit, NumberStyles.Any, CultureInfo.InvariantCulture, out _hit_prop))
			{
				_hit = _hit_prop;
			}
			else
			{
				UnityEngine.Debug.LogError("Failed To Convert _hit string: " + __hit + " to float");
			}
			
			float _eva_prop;
			if(float.TryParse(__eva, NumberStyles.Any, CultureInfo.InvariantCulture, out _eva_prop))
			{
				_eva = _eva_prop;
			}
			else
			{
				UnityEngine.Debug.LogError("Failed To Convert _eva string: " + __eva + " to float");
			}
			
			float _criRate_prop;
			if(float.TryParse(__criRate, NumberStyles.Any, CultureInfo.InvariantCulture, out _criRate_prop))
			{
				_criRate = _criRate_prop;
			}
			else
			{
				UnityEngine.Debug.LogError("Failed To Convert _criRate string: " + __criRate + " to float");
			}
			
			float _criDmg_prop;
			if(float.TryParse(__criDmg, NumberStyles.Any, CultureInfo.InvariantCulture, out _criDmg_prop))
			{
				_criDmg = _criDmg_prop;
			}
			else
			{
				UnityEngine.Debug.LogError("Failed To Convert _criDmg string: " + __criDmg + " to float");
			}
			
			// An ItemFx name; it replaces the first effect of ItemData uid 0 when that item is used.
			_weedSkl = __weedSkl.Trim();
			
			int _weedVal_prop;
			if(int.TryParse(__weedVal, NumberStyles.Any, CultureInfo.InvariantCulture, out _weedVal_prop))
			{
				_weedVal = _weedVal_prop;
			}
			else
			{
				UnityEngine.Debug.LogError("Failed To Convert _weedVal string: " + __weedVal + " to int");
			}
			
			// ItemData itemUIDs; an empty cell gives an empty list.
			string[] perkItem_prop = __perkItem.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
			// Duplicates are kept, so "bread|bread" gives two entries.
			for (int i=0; i<perkItem_prop.Length; i++)
			{
				_perkItem.Add(perkItem_prop[i].Trim());
			}
		}
	}
	/// <summary>
	/// Singleton character table, read by position (charID).
	/// </summary>
	public sealed class CharData : IGoogle2uDB
	{
		/// <summary>
		/// Same names and order as rowIds and Rows.
		/// </summary>
		public string[] rowNames = {
			"char0",
			"char1",
			"char2",
			"char3",
			"char4",
			"char5",
			"char6",
			"char7",
		};
		public List<CharDataRow> Rows = new List<CharDataRow> ();
		/// <summary>
		/// Private, so the only instance is the one Instance returns; rows are added in charID
		/// order, making Rows[i] the row of char i.
		/// </summary>
		private CharData ()
		{
			// Example: "旅人|Wanderer" becomes the list 旅人, Wanderer, "0.95" becomes 0.95f, and the
			// empty last cell gives an empty perk list.
			Rows.Add (new CharDataRow ("char0","旅人|Wanderer","平均的な旅人。雑草でHPが回復する。|An average traveller. Wild weeds restore HP.","30","50","3","1","0.95","0.05","0.1","1.5","Heal","5",""));
			Rows.Add (new CharDataRow ("char1","剣士|Swordsman","攻撃が得意。|Strong in attack.","34","50","5","1","0.95","0.05","0.15","1.5","Heal","3","whetstone"));
			Rows.Add (new CharDataRow ("char2","重騎士|Knight","HPと防御が高いが、よく外す。|High HP and defence, but often misses.","45","60","3","3","0.85","0","0.05","1.5","Food","20","shieldPlate"));
			Rows.Add (new CharDataRow ("char3","斥候|Scout","打たれ弱いが素早い。雑草で周りを見渡す。|Frail but quick. Wild weeds reveal the floor.","24","45","3","0","0.98","0.15","0.15","1.8","Scan","2","searchScroll"));
			Rows.Add (new CharDataRow ("char4","料理人|Cook","腹持ちがよい。雑草で空腹が回復する。|Rarely hungry. Wild weeds restore hunger.","32","80","2","1","0.95","0.05","0.1","1.5","Food","30","bread|bread"));
			Rows.Add (new CharDataRow ("char5","狩人|Hunter","会心の一撃が得意。|Good at critical hits.","28","50","4","0","0.95","0.1","0.25","2","Scan","1","bomb|grassSeed"));
			Rows.Add (new CharDataRow ("char6","修道士|Monk","雑草で大きくHPが回復する。|Wild weeds restore a lot of HP.","36","55","4","2","0.95","0.08","0.1","1.5","Heal","10","identifyScroll"));
			Rows.Add (new CharDataRow ("char7","草の精|Grass Sprite","HPは低いが力が強い。雑草で全てを見通す。|Low HP but strong. Wild weeds reveal everything.","20","40","6","0","0.9","0.2","0.2","2","Scan","3","grassSeed|grassSeed|grassSeed"));
		}
		/// <summary>
		/// Each value equals the row's position in Rows, which GetRow relies on.
		/// </summary>
		public enum rowIds
		{
			char0 = 0,
			char1 = 1,
			char2 = 2,
			char3 = 3,
			char4 = 4,
			char5 = 5,
			char6 = 6,
			char7 = 7,
		}
		/// <summary>
		/// The empty static constructor keeps the runtime from creating the instance early, so
		/// CharData is built once, on the first read of Instance.
		/// </summary>
		private class NestedCharData
		{
			static NestedCharData ()
			{
			}
			internal static readonly CharData instance = new CharData ();
		}
		public static CharData Instance {
			get {
				return NestedCharData.instance;
			}
		}
		/// <summary>
		/// Unknown names log an error and return null.
		/// </summary>
		public CharDataRow GetRow(string in_RowString)
		{
			CharDataRow row = null;
			// Enum.Parse is case-sensitive and also takes numbers: "3" returns Rows[3], while "8"
			// parses but is out of range and throws ArgumentOutOfRangeException, which, like the
			// ArgumentNullException for null, derives from ArgumentException and is logged the
			// same way.
			try { row = Rows[(int)System.Enum.Parse(typeof(rowIds), in_RowString)]; }
			catch (ArgumentException) { UnityEngine.Debug.LogError(in_RowString + " is not a member of the rowIds enumeration."); }
			return row;
		}
	}
}
