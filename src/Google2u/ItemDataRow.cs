/*
 * Turns the raw text cells of one item record into typed fields, then exposes them again as
 * strings by column position or column name. The constructor parses each numeric cell with
 * invariant culture. It splits the name, description and fxType cells on '|' and the fxVal cell on
 * ','. Length, the indexer, GetStringDataByIndex, GetStringData and ToString all cover the same
 * twelve columns in the same order, so adding a column means updating each of them.
 */
namespace Google2u
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using UnityEngine;
	[System.SerializableAttribute]
	public class ItemDataRow : IGoogle2uRow
	{
		public int _index;
		public int _uidNum;
		public string _itemUID;
		public int _rank;
		public int _sprID;
		public List<string> _name;
		public List<string> _des;
		public string _itemType;
		public int _price;
		public List<string> _fxType;
		public List<int> _fxVal;
		public int _rAtk;
		/// <summary>
		/// Each cell is parsed on its own: a failing numeric cell is logged and leaves only its own
		/// field at 0, while the other fields still fill in.
		/// </summary>
		public ItemDataRow (string __ID, string __index, string __uidNum, string __itemUID, string __rank, string __sprID, string __name, string __des, string __itemType, string __price, string __fxType, string __fxVal, string __rAtk)
		{
			// All four lists exist before parsing, so they are empty rather than null when a cell
			// yields no pieces.
			_name = new List<string> ();
			_des = new List<string> ();
			_fxType = new List<string> ();
			_fxVal = new List<int> ();
			
			int _index_prop;
			if(int.TryParse(__index, NumberStyles.Any, CultureInfo.InvariantCulture, out _index_prop))
			{
				_index = _index_prop;
			}
			else
			{
				UnityEngine.Debug.LogError("Failed To Convert _index string: " + __index + " to int");
			}
			
			int _uidNum_prop;
			if(int.TryParse(__uidNum, NumberStyles.Any, CultureInfo.InvariantCulture, out _uidNum_prop))
			{
				_uidNum = _uidNum_prop;
			}
			else
			{
				UnityEngine.Debug.LogError("Failed To Convert _uidNum string: " + __uidNum + " to int");
			}
			
			_itemUID = __itemUID.Trim();
			
			int _rank_prop;
			if(int.TryParse(__rank, NumberStyles.Any, CultureInfo.InvariantCulture, out _rank_prop))
			{
				_rank = _rank_prop;
			}
			else
			{
				UnityEngine.Debug.LogError("Failed To Convert _rank string: " + __rank + " to int");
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
			
			_itemType = __itemType.Trim();
			
			int _price_prop;
			if(int.TryParse(__price, NumberStyles.Any, CultureInfo.InvariantCulture, out _price_prop))
			{
				_price = _price_prop;
			}
			else
			{
				UnityEngine.Debug.LogError("Failed To Convert _price string: " + __price + " to int");
			}
			
			// fxType splits on '|' while fxVal below splits on ','. A '|' in the fxVal cell is
			// therefore not a split point: "1|2" stays one piece, fails to parse and becomes a
			// single 0.
			string[] fxType_prop = __fxType.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
			for (int i=0; i<fxType_prop.Length; i++)
			{
				_fxType.Add(fxType_prop[i].Trim());
			}
			
			// Unlike the scalar fields, a piece that fails to parse still adds 0, so _fxVal holds
			// one entry per non-empty piece. For example, "5,x,3" gives [5, 0, 3] and logs an
			// error for x.
			int fxVal_prop;
			string[] fxVal_str = __fxVal.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
			for (int i=0; i<fxVal_str.Length; i++)
			{
				if(int.TryParse(fxVal_str[i], NumberStyles.Any, CultureInfo.InvariantCulture, out fxVal_prop))
				{
					_fxVal.Add(fxVal_prop);
				}
				else
				{
					_fxVal.Add(0);
					UnityEngine.Debug.LogError("Failed To Convert _fxVal string: " + fxVal_str[i] + " to int");
				}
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
		}
		/// <summary> Returns Generic Object Length</summary>
		public int Length
		{
			// Twelve, matching cases 0 to 11 in GetStringDataByIndex; an index outside that range
			// returns an empty string rather than throwing.
			get { return 12; }
		}
		public string this[int i]
		{
			get{ return GetStringDataByIndex(i); }
		}
		/// <summary>
		/// Indices follow field declaration order: 0 is _index, 5 is _name and 11 is _rAtk.
		/// </summary>
		public string GetStringDataByIndex(int index)
		{
			string __ret = string.Empty;
			switch(index)
			{
				case 0:
					__ret = _index.ToString();
					break;
				case 1:
					__ret = _uidNum.ToString();
					break;
				case 2:
					__ret = _itemUID.ToString();
					break;
				case 3:
					__ret = _rank.ToString();
					break;
				case 4:
					__ret = _sprID.ToString();
					break;
				case 5:
					__ret = _name.ToString();
					break;
				case 6:
					__ret = _des.ToString();
					break;
				case 7:
					__ret = _itemType.ToString();
					break;
				case 8:
					__ret = _price.ToString();
					break;
				case 9:
					__ret = _fxType.ToString();
					break;
				case 10:
					__ret = _fxVal.ToString();
					break;
				case 11:
					__ret = _rAtk.ToString();
					break;
			}
			return __ret;
		}
		/// <summary>
		/// Column IDs are the field names without the leading underscore, matched case-sensitively;
		/// an unknown ID returns an empty string.
		/// </summary>
		public string GetStringData(string colID)
		{
			string __ret = string.Empty;
			switch(colID)
			{
				case "index":
					__ret = _index.ToString();
					break;
				case "uidNum":
					__ret = _uidNum.ToString();
					break;
				case "itemUID":
					__ret = _itemUID.ToString();
					break;
				case "rank":
					__ret = _rank.ToString();
					break;
				case "sprID":
					__ret = _sprID.ToString();
					break;
				case "name":
					__ret = _name.ToString();
					break;
				case "des":
					__ret = _des.ToString();
					break;
				case "itemType":
					__ret = _itemType.ToString();
					break;
				case "price":
					__ret = _price.ToString();
					break;
				case "fxType":
					__ret = _fxType.ToString();
					break;
				case "fxVal":
					__ret = _fxVal.ToString();
					break;
				case "rAtk":
					__ret = _rAtk.ToString();
					break;
			}
			return __ret;
		}
		/// <summary>
		/// Builds "{column : value} " groups in declaration order, each ending in a space, so the
		/// last group leaves a trailing space.
		/// </summary>
		public override string ToString()
		{
			string temp = string.Empty;
			temp += "{index : " + _index.ToString() + "} ";
			temp += "{uidNum : " + _uidNum.ToString() + "} ";
			temp += "{itemUID : " + _itemUID.ToString() + "} ";
			temp += "{rank : " + _rank.ToString() + "} ";
			temp += "{sprID : " + _sprID.ToString() + "} ";
			temp += "{name : " + _name.ToString() + "} ";
			temp += "{des : " + _des.ToString() + "} ";
			temp += "{itemType : " + _itemType.ToString() + "} ";
			temp += "{price : " + _price.ToString() + "} ";
			temp += "{fxType : " + _fxType.ToString() + "} ";
			temp += "{fxVal : " + _fxVal.ToString() + "} ";
			temp += "{rAtk : " + _rAtk.ToString() + "} ";
			return temp;
		}
	}
}
