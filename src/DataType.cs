/*
 * Holds the plain data behind items, map tiles, enemies, attacks and floors, plus the enums they
 * share. ItemAttr is filled from spreadsheet rows and produces a name, description and sprite that
 * hide details while the item is unidentified; CntnAttr extends it to hold other items by slot. An
 * attack travels as an AtkAttr from TileAttr.giveDmgToEnemy into EnemyAttr.takeDmg, which lowers
 * the enemy's HP. Along the way the attack gets flags for grass, no enemy, hit, miss, critical and
 * effectiveness.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;

/// <summary>
/// The equipment fields matter only when itemType is eqp. invType and invSlot record where the item
/// is held.
/// </summary>
[Serializable]
public class ItemAttr {
  [SerializeField]
  public string itemName;
  public int sprID;
  public string itemDes;
  public ItemType itemType;
  public int uidNum;
  public int price;
  public int itemQty;

  // for eqp & cntn
  public EqpType eqpType;
  public int durability;

  // for eqp
  public int atk;
  public int rAtk;
  public int def;
  public int forgeNum;
  public float modRate;
  public bool IsEquiped;
  public bool IsCursed;
  public bool IsUnknown;
  /// <summary>
  /// Returns the sprite to draw, which is a fixed placeholder ID while the item is unidentified;
  /// sprID keeps the real one.
  /// </summary>
  public int SprID { get { return getSprID(); } }

  // for cntn
  public InvType invType;

  // for item main data
  public List<ItemFx> fxType = new List<ItemFx>();
  public List<int> fxVal = new List<int>();
  public List<ModType> modList = new List<ModType>();
  public int maxModNum = 3;

  /// <summary>
  /// This is -1 until setInvSlot places the item; CntnAttr reads it to find free slots.
  /// </summary>
  public int invSlot = -1;

  /// <summary>
  /// Copies an item row, choosing text by the current language index. Effect names are parsed into
  /// ItemFx and appended to the existing fxType list, which is not cleared first.
  /// </summary>
  public void setItemAttr(Google2u.ItemDataRow idr, int qty = 1) {
    itemName = idr._name[GameMgr.Instance.getLangIndex()];
    itemDes = idr._des[GameMgr.Instance.getLangIndex()];
    uidNum = idr._uidNum;
    sprID = idr._sprID;
    itemType = GameMgr.tStrToEnum<ItemType>(idr._itemType);
    price = idr._price;
    // 効果内容を取得
    for (int a = 0; a < idr._fxType.Count; a++) {
      fxType.Add(GameMgr.tStrToEnum<ItemFx>(idr._fxType[a]));
    }
    fxVal = idr._fxVal;
    itemQty = qty;

    // 射程攻撃力
    rAtk = idr._rAtk;
  }

  /// <summary>
  /// Fills the equipment fields from a row and draws forgeNum from GameMgr.tWeightedIndex with
  /// weights 40, 40, 15 and 5. IsCursed must already be set before this call for a cursed item to
  /// get -1 instead.
  /// </summary>
  public void setEqp(Google2u.EqpDataRow edr) {
    itemName = edr._name[GameMgr.Instance.getLangIndex()];
    itemDes = edr._des[GameMgr.Instance.getLangIndex()];
    sprID = edr._sprID;
    itemType = ItemType.eqp;
    eqpType = GameMgr.tStrToEnum<EqpType>(edr._eqpType);
    durability = edr._durability;
    atk = edr._atk;
    def = edr._def;

    // 射程攻撃
    rAtk = edr._rAtk;

    forgeNum = GameMgr.tWeightedIndex(new List<float>() { 40f, 40f, 15f, 5f}, 0);
    if (IsCursed) {
      forgeNum = -1;
    }

    // 武器防具の特殊効果
    modRate = edr._modRate;
    // Clearing first makes the row's mods replace any earlier ones instead of adding to them.
    modList.Clear();
    for (int a = 0; a < edr._mod.Count; a++) {
      modList.Add(GameMgr.tStrToEnum<ModType>(edr._mod[a]));
    }
  }

  public void setInvSlot(int slot, InvType invType = InvType.inv) {
    this.invType = invType;
    invSlot = slot;
  }

  // Id
  public int getInvSlot() {
    return invSlot;
  }

  // ItemQty
  public int cnsmItem(int num = 1) {
    itemQty -= num;
    if (itemQty <= 0) itemQty = 0;
    return itemQty;
  }

  /// <summary>
  /// Equipment checks IsUnknown, while other items ask DngnMgr by uidNum. When unknown, the
  /// placeholder is chosen by weapon versus shield, or by container versus anything else.
  /// </summary>
  private int getSprID() {
    int sprID = this.sprID;
    if (itemType == ItemType.eqp) {
      if (IsUnknown) {
        sprID = eqpType == EqpType.Weapon ? 112 : 144;
      }
    } else {
      if (DngnMgr.Instance.checkItemIsUnknown(uidNum)) {
        switch (itemType) {
          case ItemType.cntn: sprID = 86; break;
          default: sprID = 73; break;
        }
      }
    }

    return sprID;
  }

  /// <summary>
  /// Gives base attack for weapons and base defence for shields, without forgeNum.
  /// </summary>
  public string getSpecStr() {
    string spec = string.Empty;

    switch (eqpType) {
      case EqpType.Weapon:
        spec = atk.ToString();
        break;

      case EqpType.Shield:
        spec = def.ToString();
        break;
    }

    return spec;
  }

  // durability
  public int cnsmDurability(int num = 1) {
    durability -= num;
    if (durability <= 0)
      durability = 0;
    return durability;
  }

  public string getDurabilityStr() {
    return durability.ToString();
  }

  public void setEqpFlag(bool isEquiped) {
    IsEquiped = isEquiped;
  }

  // Mod
  public string getModStr() {
    string rtnStr = string.Empty;
    for (int a = 0; a < modList.Count; a++) {
      if (a != 0) {
        rtnStr += "/";
      }

      // The ModData row key is the enum member's name as a string.
      var modRow = Google2u.ModData.Instance.GetRow(modList[a].ToString());
      rtnStr += modRow._name[GameMgr.Instance.getLangIndex()];
    }
    if (modList.Count > 0) {
      int index = modList.Count - 1;
      if (index < GameMgr.rarityCol.Length) {
        rtnStr = GameMgr.rarityCol[index] + rtnStr + "</color>";
      }
    }

    return rtnStr;
  }

  /// <summary>
  /// Ignores the mod once maxModNum mods are held or when it is already present, so additions made
  /// here keep the list unique and capped.
  /// </summary>
  public void addMod(ModType mType) {
    if (modList.Count >= maxModNum) return;

    if (!modList.Contains(mType)) {
      modList.Add(mType);
    }
  }

  /// <summary>
  /// Replaces the description with the mod names alone, joined as in getModStr but without colour,
  /// so the row's original text is lost.
  /// </summary>
  public void resetDes() {
    // 元の説明を書き換える
    string str = string.Empty;
    for (int a = 0; a < modList.Count; a++) {
      if (a != 0) {
        str += "/";
      }

      var modRow = Google2u.ModData.Instance.GetRow(modList[a].ToString());
      str += modRow._name[GameMgr.Instance.getLangIndex()];
    }
    itemDes = str;
  }

  // eqp ability
  public int getAtk() {
    return atk + forgeNum;
  }

  public int getDef() {
    return def + forgeNum;
  }

  public bool hasMod(ModType modType) {
    return modList.Contains(modType);
  }

  /// <summary>
  /// Adds rAtk, forgeNum and the main stat for the equipment kind. For example, a weapon with rAtk
  /// 2, forgeNum 1 and atk 5 gives 8.
  /// </summary>
  public int getRangedAtk() {
    int rAtk = this.rAtk + forgeNum;
    switch (eqpType) {
      case EqpType.Weapon:
        rAtk += atk;
        break;
      case EqpType.Shield:
        rAtk += def;
        break;
    }

    return rAtk;
  }

  // 表記系
  public string getItemName() {
    string rtnStr = itemName;
    if (itemType == ItemType.eqp) {
      if (IsUnknown) {
        rtnStr = eqpType == EqpType.Weapon ? "<#0f0>ぶき?</color>" : "<#0f0>たて?</color>";
      } else if (modList.Count > 0) {
        int index = modList.Count - 1;
        if (index < GameMgr.rarityCol.Length) {
          rtnStr = GameMgr.rarityCol[index] + rtnStr + "</color>";
        }
      }
    } else {
      if (DngnMgr.Instance.checkItemIsUnknown(uidNum)) {
        switch (itemType) {
          case ItemType.cntn: rtnStr = "<#0f0>きゃべつ?</color>"; break;
          default: rtnStr = "<#0f0>" + DngnMgr.Instance.getUnknownItemName(uidNum) + "雑草</color>"; break;
        }
      }
    }

    return rtnStr;
  }

  /// <summary>
  /// For equipment, appends the base stat and prefixes the mod names; IsUnknown is checked last, so
  /// it overrides both. For other items, isUnknownItem[uidNum] decides: 0 gives a vague hint, 1
  /// builds hints from fxType in order, and any other value keeps the real description.
  /// </summary>
  public string getItemDes() {
    string rtnStr = itemDes;

    if (itemType == ItemType.eqp) {
      rtnStr += eqpType == EqpType.Weapon ? 
        "基本攻撃力[" + atk + "]" : "基本防御力[" + def + "]";
      if (modList.Count > 0) {
        rtnStr = getModStr() + " " + rtnStr;
      }
      if (IsUnknown) {
        rtnStr = eqpType == EqpType.Weapon ? "<#0f0>武器のようだ" : "<#0f0>盾のようだ";
      }
    } else {
      if (DngnMgr.Instance.isUnknownItem[uidNum] == 0) {
        switch (itemType) {
          case ItemType.cntn: rtnStr = "<#0f0>中に空間がある"; break;
          default: rtnStr = "<#0f0>なにかの効果がありそう...?"; break;
        }
      } else if (DngnMgr.Instance.isUnknownItem[uidNum] == 1) {
        rtnStr = "<#0f0>";
        for (int a = 0; a < fxType.Count; a++) {
          switch (fxType[a]) {
            case ItemFx.Food: rtnStr += "食べ物。"; break;
            case ItemFx.Heal: rtnStr += "回復する。"; break;
            case ItemFx.Scan: rtnStr += "レンズ。"; break;
            case ItemFx.Dmg: rtnStr += "ダメージを受ける。"; break;
            case ItemFx.Weed: rtnStr += "タネ。"; break;
            case ItemFx.Bomb: rtnStr += "爆発する。"; break;
            case ItemFx.Cntn: rtnStr += "入れ物。"; break;
            case ItemFx.ForgeWeapon: rtnStr += "武器が強くなる。"; break;
            case ItemFx.ForgeShield: rtnStr += "盾が強くなる。"; break;
            case ItemFx.Meld: rtnStr += "合成できる。"; break;
            case ItemFx.Dispel: rtnStr += "解呪できる。"; break;
            case ItemFx.Identify: rtnStr += "鑑定できる。"; break;
          }
        }
      }
    }

    return rtnStr;
  }

  public string getItemInfoStr() {
    return string.Format("{0} : {1}", getItemName(), getItemDes());
  }
}

/// <summary>
/// Represents one map cell. Contents persist only when HasGround, which is true for every
/// GroundType except water. setTile enforces this, but setObj and setEnemy store whatever they are
/// given.
/// </summary>
[Serializable]
public class TileAttr {
  public int gnd;
  private ItemAttr obj;
  [SerializeField]
  private EnemyAttr enm;

  // 設置か
  public bool HasGround { get { return gnd > (int)GroundType.water; } }
  public bool HasStair { get { return gnd == (int)GroundType.stair; } }
  public bool HasDoor { get { return gnd == (int)GroundType.door; } }
  public bool HasPortal { get { return gnd == (int)GroundType.portal; } }


  /// <summary>
  /// An item whose type is none counts as absent, and getObj then returns null even though the
  /// reference is still held.
  /// </summary>
  public bool HasObj { get { return obj != null && obj.itemType != ItemType.none; } }

  public bool EnemyIsAlive { get { return enm != null && enm.IsAlive; } }
  public bool EnemyIsAggressive { get { return enm != null && enm.IsAggressive; } }
  public bool EnemyIsBoss { get { return enm != null && enm.enmType == EnemyType.Boss; } }
  public bool EnemyIsMidBoss { get { return enm != null && enm.enmType == EnemyType.MidBoss; } }
  public bool EnemyIsElite { get { return enm != null && enm.enmType == EnemyType.Elite; } }

  // 草か
  public int grs;
  public bool HasGrass { get { return grs > 0; } }

  /// <summary>
  /// gnd is assigned first because HasGround reads it. Water clears the item, enemy and grass
  /// regardless of the arguments.
  /// </summary>
  public void setTile(int gnd, ItemAttr obj = null, EnemyAttr enm = null, int grs = 0) {
    this.gnd = gnd;
    if (HasGround) {
      this.obj = obj;
      this.enm = enm;
      this.grs = grs;
    } else {
      this.obj = null;
      this.enm = null;
      this.grs = 0;
    }
  }

  public ItemAttr getObj() {
    if (!HasObj) return null;
    return obj;
  }

  public void setObj(ItemAttr obj) {
    this.obj = obj;
  }

  public void removeObj() {
    obj = null;
  }

  public EnemyAttr getEnemy() {
    if (enm == null) return null;
    return enm;
  }

  public void setEnemy(EnemyAttr enm) {
    this.enm = enm;
  }

  public void removeEnemy() {
    enm = null;
  }

  // attack
  public AtkAttr giveDmgToEnemy(AtkAttr atk) {
    if (HasGrass) {
      atk.wasGrass = true;
      return atk;
    }
    if (!EnemyIsAlive) {
      atk.hasNoEnemy = true;
      return atk;
    }
    if (UnityEngine.Random.value < atk.hitRate) {
      if (UnityEngine.Random.value < atk.criRate) {
        atk.isCritical = true;
      }
      atk = enm.takeDmg(atk);

      atk.wasHit = true;
    } else {
      atk.wasMissed = true;
    }

    return atk;
  }

  // buff
  public void applyBuffToEnemy(BuffType bType, int duration) {
    var ba = new BuffAttr();
    ba.buffType = bType;
    ba.buffVal = 2;
    ba.duration = 3;
    enm.applyBuff(ba);
  }

  // myTurn 
  public bool nextTurn() {
    bool alive = false;
    if (!HasGrass && EnemyIsAlive) {
      enm.nextTurn();
      alive = true;
    }

    return alive;
  }
}

/// <summary>
/// chp stays within 0..mhp. cWaitTime counts down to 0, and at 0 IsAggressive is true.
/// </summary>
[Serializable]
public class EnemyAttr {
  public string enemyName;
  public int sprID;
  public int enemyID;
  public int mhp;        // 最大HP
  public int chp;        // 現在HP
  public int atk;        // 基礎攻撃力
  public int def;        // 基礎防御力
  public int exp;        // ドロップ経験値
  public int mWaitTime;  // 最大待機時間
  public int cWaitTime;  // 最初の待機時間
  public EnemySkl startSkl;
  public EnemySkl btlSkl;
  public EnemySkl endSkl;
  public EnemyType enmType;

  public List<FamilyType> familyType = new List<FamilyType>();
  public List<BuffAttr> buffList = new List<BuffAttr>();

  public bool IsAlive { get { return chp > 0; } }
  public bool IsAggressive { get { return cWaitTime == 0; } }

  /// <summary>
  /// Starts the enemy at full HP and full wait time. A skill whose row string is empty keeps the
  /// enum default, EnemySkl.None.
  /// </summary>
  public void setEnemy(Google2u.EnemyDataRow edr) {
    enemyID = edr._index;
    sprID = edr._sprID;
    enemyName = edr._name[GameMgr.Instance.getLangIndex()];
    mhp = edr._hp;
    chp = mhp;
    atk = edr._atk;
    def = edr._def;
    exp = edr._exp;

    // familyType
    for (int a = 0; a < edr._familyType.Count; a++) {
      familyType.Add(GameMgr.tStrToEnum<FamilyType>(edr._familyType[a]));
    }

    mWaitTime = edr._waitTime;
    cWaitTime = mWaitTime;

    // スキル
    if (edr._startSkl != string.Empty) {
      startSkl = GameMgr.tStrToEnum<EnemySkl>(edr._startSkl);
    }
    if (edr._battleSkl != string.Empty) {
      btlSkl = GameMgr.tStrToEnum<EnemySkl>(edr._battleSkl);
    }
    if (edr._endSkl != string.Empty) {
      endSkl = GameMgr.tStrToEnum<EnemySkl>(edr._endSkl);
    }
  }

  /// <summary>
  /// Each x-family mod that matches one of the enemy's families adds 0.5 to a multiplier that
  /// starts at 1. If the multiplier rose, it scales the damage, rounded up, in place of the
  /// critical bonus; otherwise a critical scales by criDmgRate. For example, dmg 10 with xPlant and
  /// xInsect against a Plant and Insect enemy gives 2.0 and 20. Unless the damage is true damage,
  /// calcDmg then applies def, and HP is clamped to 0..mhp.
  /// </summary>
  public AtkAttr takeDmg(AtkAttr atk) {
    // 敵特性判定
    float effective = 1f;
    float corrRate = 0.5f;
    for (int a = 0; a < atk.modList.Count; a++) {
      switch (atk.modList[a]) {
        case ModType.xPlant:
          if (familyType.Contains(FamilyType.Plant)) effective += corrRate;
          break;
        case ModType.xAnimal:
          if (familyType.Contains(FamilyType.Animal)) effective += corrRate;
          break;
        case ModType.xInsect:
          if (familyType.Contains(FamilyType.Insect)) effective += corrRate;
          break;
        case ModType.xReptile:
          if (familyType.Contains(FamilyType.Reptile)) effective += corrRate;
          break;
        case ModType.xFloating:
          if (familyType.Contains(FamilyType.Floating)) effective += corrRate;
          break;
        case ModType.xAquatic:
          if (familyType.Contains(FamilyType.Aquatic)) effective += corrRate;
          break;
        case ModType.xElement:
          if (familyType.Contains(FamilyType.Element)) effective += corrRate;
          break;
        case ModType.xUndead:
          if (familyType.Contains(FamilyType.Undead)) effective += corrRate;
          break;
        case ModType.xEvil:
          if (familyType.Contains(FamilyType.Evil)) effective += corrRate;
          break;
      }
    }

    if (effective > 1f) {
      atk.dmg = Mathf.CeilToInt(atk.dmg * effective);
      atk.wasEffective = true;
      atk.effectiveRate = effective;
    } else if (atk.isCritical) {
      atk.dmg = Mathf.CeilToInt(atk.dmg * atk.criDmgRate);
    }

    if (!atk.isTrueDmg) {
      atk.dmg = GameMgr.calcDmg(atk.dmg, this.def, 1);
    }
    chp = Mathf.Clamp(chp - atk.dmg, 0, mhp);

    return atk;
  }

  public int getAtk() {
    return atk;
  }

  // Buff
  public void applyBuff(BuffAttr ba) {
    // A buff of an existing type adds its value to that entry and keeps the entry's duration, so
    // the list holds one entry per BuffType.
    var tempBuf = buffList.Find(x => x.buffType == ba.buffType);
    if (tempBuf != null) {
      // 既に同じバフがある場合は加算
      tempBuf.buffVal += ba.buffVal;
      return;
    }
    // リストに追加
    buffList.Add(ba);
  }

  /// <summary>
  /// Floors at zero, so the enemy stays aggressive until resetWaitTime refills the timer.
  /// </summary>
  public void nextTurn() {
    cWaitTime--;
    if (cWaitTime <= 0) cWaitTime = 0;
  }

  /// <summary>
  /// For example, mWaitTime 3 with offset -1 gives 2.
  /// </summary>
  public void resetWaitTime(int offset = 0) {
    cWaitTime = mWaitTime + offset;
  }

  /// <summary>
  /// The marker appears only when cWaitTime is 1 or 0; otherwise the string is empty.
  /// </summary>
  public string getWaitTimeStr() {
    string waitTimeStr = string.Empty;
    if (cWaitTime <= 1) {
      waitTimeStr = "<#f00>!!";
    }
    return waitTimeStr;
  }
}

public class BuffAttr {
  public BuffType buffType;
  public int buffVal;
  public int duration;

  public BuffAttr() {
  }

  public void checkTrigger() {

  }
}

/// <summary>
/// Carries one attack's damage, area flags, mods and rates to a target. It returns with the was…
/// and hasNoEnemy outcome flags filled in.
/// </summary>
public class AtkAttr {
  public int dmg;
  public bool isTrueDmg;
  public bool isCritical;
  public bool vRange;
  public bool hRange;
  public bool xRange;
  public bool wasEffective;

  public bool wasGrass;
  public bool hasNoEnemy;
  public bool wasHit;
  public bool wasMissed;

  public List<ModType> modList = new List<ModType>();
  public float hitRate = 0.95f;
  public float criRate = 0.1f;
  public float criDmgRate = 1.5f;

  public float effectiveRate = 1f;

  public bool HasRange { get { return vRange || hRange || xRange; } }

  public AtkAttr() {
  }

  public void setDmg(int dmg, bool isTrueDmg) {
    this.isTrueDmg = isTrueDmg;
    this.dmg = dmg;
  }

  /// <summary>
  /// Cross sets both the vertical and horizontal flags. The flags are reset first, but mods are
  /// appended to modList, which keeps any earlier ones.
  /// </summary>
  public void setMod(List<ModType> mods) {
    vRange = false;
    hRange = false;
    xRange = false;

    if (mods.Contains(ModType.Virtical)) {
      vRange = true;
    }
    if (mods.Contains(ModType.Horizontal)) {
      hRange = true;
    }
    if (mods.Contains(ModType.Cross)) {
      vRange = true; hRange = true;
    }
    if (mods.Contains(ModType.Xmark)) {
      xRange = true;
    }

    modList.AddRange(mods);
  }

  public void setRates(float hitRate, float criRate, float criDmgRate) {
    this.hitRate = hitRate;
    this.criRate = criRate;
    this.criDmgRate = criDmgRate;
  }

  /// <summary>
  /// This is a shallow copy: the clone shares modList with the source, so adding mods through
  /// either one changes both.
  /// </summary>
  public AtkAttr Clone() {
    return (AtkAttr)MemberwiseClone();
  }
}

public class FloorAttr {
  public string floorName;
  public int floor;
  public List<string> enemyList = new List<string>();
  public List<float> enemyRate = new List<float>();
  public int weaponID;
  public int shieldID;
  public int itemRank;
  public string eliteID;
  public bool isMidBoss;
  public string midBossID;
  public bool isBoss;
  public string bossID;

  public float cursedRate;
  public float unknownRate;

  public List<string> itemIDs = new List<string>();
  public List<bool> isUnknown = new List<bool>();

  public bool IsBossOrMidBoss { get { return isMidBoss || isBoss; } }

  /// <summary>
  /// Enemy lists are appended to, not replaced. The item pool holds every ItemData row ranked at
  /// most itemRank, and each pooled item gets one roll against unknownRate. unknownRate must
  /// therefore be set before this call; while it is 0, no item is flagged.
  /// </summary>
  public void setFloorAttr(int floor, List<string> enemyList, List<float> enemyRate, int weaponID, int shieldID, int itemRank, string eliteEnm) {
    this.floor = floor;
    this.enemyList.AddRange(enemyList);
    this.enemyRate.AddRange(enemyRate);
    this.weaponID = weaponID;
    this.shieldID = shieldID;
    this.itemRank = itemRank;
    this.eliteID = eliteEnm;
    itemIDs.Clear();
    itemIDs.AddRange(Google2u.ItemData.Instance.Rows.Where(x => x._rank <= this.itemRank).Select(x => x._itemUID));
    isUnknown.Clear();
    for (int a = 0; a < itemIDs.Count; a++) {
      isUnknown.Add(UnityEngine.Random.value < unknownRate);
    }
  }

  public void setBoss(string bossID) {
    isBoss = true;
    this.bossID = bossID;
  }

  public void setMidBoss(string midBossID) {
    isMidBoss = true;
    this.midBossID = midBossID;
  }

  /// <summary>
  /// For 5 items this returns 0..4, because the integer upper bound is exclusive. An empty pool
  /// returns 0.
  /// </summary>
  public int getRandomItemIndex() {
    return UnityEngine.Random.Range(0, this.itemIDs.Count);
  }
}

public enum ItemType { none, csm, cast, eqp, cntn, meld, identify, dispel, cnst }

// Only these two: EqpData row names are built from these names.
public enum EqpType { Weapon, Shield }

public enum InvType { inv, cntn }

public enum ItemFx { Food, Heal, Scan, Dmg, Weed, Bomb, Cntn, ForgeWeapon, ForgeShield, Meld, Dispel, Identify }

// Every member needs a ModData row, since tGetRandomEnum<ModType> may pick any.
public enum ModType {
  /// <summary>
  /// The first four members set AtkAttr area flags. The x-prefixed members raise damage in takeDmg
  /// against a matching FamilyType.
  /// </summary>
  Virtical, Horizontal, Cross, Xmark,
  xPlant, xAnimal, xInsect, xReptile, xFloating, xAquatic, xElement, xUndead, xEvil,
  Hit, Critical, Evade, AntiRustW, AntiRustS
}

public enum ModTriggerType { Active, Passive }

public enum BuffType { Poison, Paralysis, Blind }

public enum EnemySkl { None, plantGrass, cutGrass, hideGrass, curseItem, rustEqp }

public enum EnemyType { Mob, Elite, MidBoss, Boss }

public enum FamilyType { Plant, Animal, Insect, Reptile, Floating, Aquatic, Element, Undead, Evil }

// TileAttr.gnd holds these values as int.
public enum GroundType { water = -1, ground = 0, stair = 1, door = 2, portal = 3 }

public enum SklTrigger { OnVisible, OnDeath }

public enum SfxType { Attack, Miss, Pickup, Cancel }

public enum StoneType { Free, Paid }

/// <summary>
/// A container item: holds up to maxCntnSize items, each in its own slot.
/// </summary>
[Serializable]
public class CntnAttr : ItemAttr {
  public int maxCntnSize;
  public List<ItemAttr> itemList = new List<ItemAttr>();

  public void setCntnSize(int size) {
    maxCntnSize = size;
  }

  /// <summary>
  /// slot -1 takes the first free slot. Refuses a full container, a taken or out-of-range slot
  /// and the container itself.
  /// </summary>
  public bool addItemToCntn(ItemAttr ia, int slot = -1) {
    if (ia == this || itemList.Count >= maxCntnSize) return false;

    if (slot < 0) {
      // Takes the lowest slot no held item occupies; for example, with slots 0 and 2 taken it
      // picks 1.
      slot = Enumerable.Range(0, maxCntnSize).First(x => !itemList.Exists(y => y.getInvSlot() == x));
    } else if (slot >= maxCntnSize || itemList.Exists(x => x.getInvSlot() == slot)) {
      return false;
    }

    // Marks the item as held in a container, overwriting its earlier slot and InvType.
    ia.setInvSlot(slot, InvType.cntn);
    itemList.Add(ia);
    return true;
  }
}
