/*
 * Builds the item table once, when Instance is first read, from twenty-one rows of thirteen string
 * cells each, and maps an item name to its row through rowIds in GetRow. The first and fourth
 * cells repeat the row name, and the second and third repeat its position. So rowNames, rowIds,
 * those cells and the Rows.Add order must all agree, and inserting an item in the middle shifts
 * every later one.
 */
namespace Google2u
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	/// <summary>
	/// Singleton item table; rowIds are the itemUIDs and each row's uidNum is its position in Rows.
	/// </summary>
	public sealed class ItemData : IGoogle2uDB
	{
		public string[] rowNames = {
			"wildWeed",
			"bread",
			"potion",
			"searchScroll",
			"bomb",
			"grassSeed",
			"pouch",
			"identifyScroll",
			"poison",
			"clairvoyScroll",
			"whetstone",
			"shieldPlate",
			"meldScroll",
			"bigBread",
			"mapScroll",
			"backpack",
			"dispelScroll",
			"hiPotion",
			"bigBomb",
			"herbStew",
			"greatWhetstone",
		};
		public List<ItemDataRow> Rows = new List<ItemDataRow> ();
		private ItemData ()
		{
			// The seventh and eighth cells each pair a Japanese and an English text around '|':
			// first the item name, then its description.
			Rows.Add (new ItemDataRow ("wildWeed","0","0","wildWeed","1","60","雑草|Wild Weed","食べると何かが起こる。効果は食べた者で変わる。|Something happens when eaten; the effect depends on who eats it.","csm","5","Heal","5","1"));
			Rows.Add (new ItemDataRow ("bread","1","1","bread","1","61","パン|Bread","空腹を30回復する。|Restores 30 hunger.","csm","20","Food","30","1"));
			Rows.Add (new ItemDataRow ("potion","2","2","potion","1","62","回復薬|Potion","HPを15回復する。|Restores 15 HP.","csm","30","Heal","15","1"));
			Rows.Add (new ItemDataRow ("searchScroll","3","3","searchScroll","1","63","探索の巻物|Scroll of Search","この階の道具が見える。|Reveals the items on this floor.","csm","30","Scan","1","1"));
			Rows.Add (new ItemDataRow ("bomb","4","4","bomb","1","64","爆弾|Bomb","投げると十字の範囲に5ダメージ。|Thrown: 5 damage in a cross.","cast","40","Bomb","5","0"));
			Rows.Add (new ItemDataRow ("grassSeed","5","5","grassSeed","1","65","草の種|Grass Seed","投げた場所に草が生える。|Thrown: grass grows where it lands.","cast","10","Weed","1","1"));
			// The cell "3,6" holds two numbers, and the second is one above the largest count in
			// the description, which says 3 to 5. Backpack's "4,7" against "4 to 6" follows the
			// same pattern.
			Rows.Add (new ItemDataRow ("pouch","6","6","pouch","1","66","小袋|Pouch","道具を3から5個しまえる。|Holds 3 to 5 items.","cntn","50","Cntn","3,6","1"));
			Rows.Add (new ItemDataRow ("identifyScroll","7","7","identifyScroll","1","67","識別の巻物|Scroll of Identify","道具の正体がわかる。|Reveals what an item is.","identify","40","Identify","0","1"));
			Rows.Add (new ItemDataRow ("poison","8","8","poison","2","68","毒薬|Poison","飲むと5ダメージを受ける。|Deals 5 damage to the drinker.","csm","10","Dmg","5","2"));
			Rows.Add (new ItemDataRow ("clairvoyScroll","9","9","clairvoyScroll","2","69","透視の巻物|Scroll of Clairvoyance","この階の敵と道具が見える。|Reveals the enemies and items on this floor.","csm","60","Scan","2","1"));
			Rows.Add (new ItemDataRow ("whetstone","10","10","whetstone","2","70","砥石|Whetstone","装備中の武器を+1する。|Forges the equipped weapon by +1.","csm","80","ForgeWeapon","1","1"));
			Rows.Add (new ItemDataRow ("shieldPlate","11","11","shieldPlate","2","71","補強板|Shield Plate","装備中の盾を+1する。|Forges the equipped shield by +1.","csm","80","ForgeShield","1","1"));
			Rows.Add (new ItemDataRow ("meldScroll","12","12","meldScroll","2","72","合成の巻物|Scroll of Melding","装備の特殊効果を合成する。|Melds the mods of equipment together.","meld","100","Meld","0","1"));
			Rows.Add (new ItemDataRow ("bigBread","13","13","bigBread","3","74","大きなパン|Big Bread","空腹を60回復する。|Restores 60 hunger.","csm","40","Food","60","1"));
			Rows.Add (new ItemDataRow ("mapScroll","14","14","mapScroll","3","75","地図の巻物|Scroll of Mapping","この階の全てが見える。|Reveals everything on this floor.","csm","90","Scan","3","1"));
			Rows.Add (new ItemDataRow ("backpack","15","15","backpack","3","76","背負い袋|Backpack","道具を4から6個しまえる。|Holds 4 to 6 items.","cntn","120","Cntn","4,7","1"));
			Rows.Add (new ItemDataRow ("dispelScroll","16","16","dispelScroll","3","77","解呪の巻物|Scroll of Dispel","道具の呪いを解く。|Removes a curse from an item.","dispel","80","Dispel","0","1"));
			Rows.Add (new ItemDataRow ("hiPotion","17","17","hiPotion","4","78","上回復薬|Hi-Potion","HPを40回復する。|Restores 40 HP.","csm","90","Heal","40","1"));
			Rows.Add (new ItemDataRow ("bigBomb","18","18","bigBomb","4","79","大爆弾|Big Bomb","投げると十字の範囲に12ダメージ。|Thrown: 12 damage in a cross.","cast","120","Bomb","12","0"));
			// herbStew is the only row with two kinds, "Food|Heal". Its "20,10" lists one value
			// per kind in the same order, matching the 20 hunger and 10 HP in its description.
			Rows.Add (new ItemDataRow ("herbStew","19","19","herbStew","4","80","薬草スープ|Herb Stew","空腹を20、HPを10回復する。|Restores 20 hunger and 10 HP.","csm","70","Food|Heal","20,10","1"));
			Rows.Add (new ItemDataRow ("greatWhetstone","20","20","greatWhetstone","5","81","大砥石|Great Whetstone","装備中の武器を+2する。|Forges the equipped weapon by +2.","csm","200","ForgeWeapon","2","1"));
		}
		/// <summary>
		/// Values are positions in Rows and must match the second and third cells of each row, from
		/// wildWeed at 0 to greatWhetstone at 20.
		/// </summary>
		public enum rowIds
		{
			wildWeed = 0,
			bread = 1,
			potion = 2,
			searchScroll = 3,
			bomb = 4,
			grassSeed = 5,
			pouch = 6,
			identifyScroll = 7,
			poison = 8,
			clairvoyScroll = 9,
			whetstone = 10,
			shieldPlate = 11,
			meldScroll = 12,
			bigBread = 13,
			mapScroll = 14,
			backpack = 15,
			dispelScroll = 16,
			hiPotion = 17,
			bigBomb = 18,
			herbStew = 19,
			greatWhetstone = 20,
		}
		private class NestedItemData
		{
			static NestedItemData ()
			{
			}
			/// <summary>
			/// Created when the CLR initializes the nested class once, on first access to Instance;
			/// the empty static constructor keeps that from happening any earlier.
			/// </summary>
			internal static readonly ItemData instance = new ItemData ();
		}
		public static ItemData Instance {
			get {
				return NestedItemData.instance;
			}
		}
		/// <summary>
		/// Unknown names log an error and return null.
		/// </summary>
		public ItemDataRow GetRow(string in_RowString)
		{
			ItemDataRow row = null;
			// Enum.Parse is case-sensitive, so "Bread" fails and yields null, while "bread" finds
			// row 1. A digit string such as "2" is read as a number and returns potion.
			try { row = Rows[(int)System.Enum.Parse(typeof(rowIds), in_RowString)]; }
			catch (ArgumentException) { UnityEngine.Debug.LogError(in_RowString + " is not a member of the rowIds enumeration."); }
			return row;
		}
	}
}
