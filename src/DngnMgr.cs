/*
 * Runs the dungeon part of the game as a Unity singleton: it builds each floor's tiles from table
 * rows and turns a tap on a tile into cutting grass, attacking, picking up an item or moving on,
 * then advances enemy timers. All tile state lives in tileAttrs, indexed row by row with clm
 * columns, and each change is pushed to the screen through tilePnl. setTilePnl loads crntFloorData
 * first, and getStage, createRandomItem and createEnemy then read it. Identification state in
 * isUnknownItem and unknownName is rebuilt per run in startDngn, while dngnUnlockFlgs carries over
 * between runs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using System;
using System.Linq;
using UniRx;
using Google2u;

/*===========================================
 	ダンジョン管理クラス
===========================================*/
public class DngnMgr : SingletonMonoBehaviour<DngnMgr>{
	/// <summary>
	/// One entry per tile button, rebuilt by setTilePnl; index i sits at row i/clm, column i%clm,
	/// which every neighbour helper below relies on.
	/// </summary>
	public List<TileAttr> tileAttrs = new List<TileAttr>();
	/// <summary>
	/// Set in Start from the panel; every up/down offset is ±clm, so range lookups and grass chains
	/// need it set first.
	/// </summary>
	[HideInInspector]public int clm;//列数
	[HideInInspector] public GameObject DngnTiles;
	[HideInInspector] public GameObject DngnUIs;
	[HideInInspector] public TilePnlCtrl tilePnl;
	[HideInInspector] public TextMeshProUGUI floorTMP;
	[HideInInspector] public TextMeshProUGUI turnTMP;
	[HideInInspector] public TextMeshProUGUI grassTMP;

	/// <summary>
	/// Fires before an enemy attack resolves and when the player dies; OnAttacked exposes it only
	/// as an observable, so outside code can subscribe but not push events.
	/// </summary>
	Subject<Unit> isAttackedSbj = new Subject<Unit>();
	public IObservable<Unit> OnAttacked { get { return isAttackedSbj; } }


	#region フィールド情報
	[HideInInspector] public int crntDngnID = 1;
	[HideInInspector] public string crntDngnName;
	[HideInInspector] public int crntFloorNum = 1;//現在の階(変動)
	[HideInInspector] public int bossfloorNum;//ボスのいる階(固定)
	[HideInInspector] public float scoreBonus;
	/// <summary>
	/// 0 on the main layout of a floor, raised by one for each hidden door taken; it scales door,
	/// enemy and elite odds and switches on the water border in getStage.
	/// </summary>
	[HideInInspector] public int crntDoorNum = 0;//-面番号
	[HideInInspector] public int turnNum = 0;//累計ターン数
	public FloorAttr crntFloorData;//現在の階層情報
	/// <summary>
	/// Filled in startDngn with one entry per ItemData row, indexed by an item's uidNum.
	/// </summary>
	public List<int> isUnknownItem = new List<int>();//各アイテムの正体不明状態番号(0=不明/1=観察済/2=鑑定済)
	List<string> unknownName;//各アイテムの正体不明時の名前
	[HideInInspector] public int enemyTotal = 0;//敵討伐数
	[HideInInspector] public int eliteTotal = 0;//強敵討伐数
	[HideInInspector] public int bossTotal = 0;//ボス討伐数
	//読み込み終了に戻さないダンジョン情報
	public int[] dngnUnlockFlgs;//ダンジョン解禁フラグ(0=ロック中/1-=到達済の層数)
	#endregion

	#region ステータス
	/// <summary>
	/// Raised by scanField and cleared by resetFieldFlags on floor changes, death and giving up.
	/// </summary>
	[HideInInspector] public bool ItemIsVisible;//アイテムがマップに見えてるか
	[HideInInspector] public bool EnemyIsVisible;//敵がマップに見えてるか
	[HideInInspector] public bool StairIsVisible;//階段がマップに見えてるか
	[HideInInspector] public bool DoorIsVisible;//隠し通路がマップに見えてるか
	#endregion

	#region ダンジョンシード値
	public bool useSeed;
	public int dngnSeed1;
	public int dngnSeed2;
	#endregion
	

	/// <summary>
	/// Unity runs this constructor when it creates the component, before Start; because
	/// dngnUnlockFlgs and the seed fields are public and serialized, values saved in the inspector
	/// replace these defaults afterwards. The six unlock slots match the dungeon IDs 0 to 5 handled
	/// in updateCrntFloorData, and slot 1 starts at 1, so dungeon 1 is open from the start.
	/// </summary>
	public DngnMgr(){
		//各ダンジョンのアンロック情報
		dngnUnlockFlgs = new int[]{1,0,0,0,0,0};

		//未鑑定時のアイテム名一覧。初期化時にシャッフルされる。
		unknownName = new List<string>{
			"あまい",
			"いたい",
			"うまい",
			"えぐい",
			"おもい",
			"かたい",
			"きもい",
			"くさい",
			"けむい",
			"こわい",
			"さむい",
			"しぶい",
			"すごい",
			"せこい",
			"たかい",
			"ちいさい",
			"つよい",
			"でかい",
			"ながい",
			"にがい",
			"ぬるい",
			"ねばる",
			"はかない",
			"ひくい",
			"ふとい",
			"へぼい",
			"ほそい",
			"まずい",
			"みにくい",
			"めでたい",
			"もろい",
			"やばい",
			"ゆるい",
			"よわい",
			"りりしい",
			"わかい",
		};

		//ダンジョンの生成シード値
		dngnSeed1=123456;
		dngnSeed2=234567;
	}

	void Start(){
		// tilePnl must already be assigned when Start runs, since the column count comes from it.
		clm=tilePnl.tGetClmNum();
	}

	//ダンジョンのUIの表示をON/OFF
	public void showDngnUIs(bool isOn=true){
		DngnTiles.SetActive( isOn );
		DngnUIs.SetActive( isOn );
		// Without a purchase the banner is shown only while the dungeon UI is hidden; after a
		// purchase it stays hidden either way.
		if( !SingletonMonoBehaviour<IAPMgr>.Instance.hasPurchased ){
			SingletonMonoBehaviour<AdMgr>.Instance.showAdmobBanner( !isOn );
		}
		else{
			SingletonMonoBehaviour<AdMgr>.Instance.showAdmobBanner( false );
		}
	}

	//ID指定でダンジョンを開始
	public void startDngn( int dngnID ){
		// A playTime of zero opens the how-to-play screen before the dungeon is set up.
		if( SingletonMonoBehaviour<PlayerMgr>.Instance.playTime==0 ){
			SingletonMonoBehaviour<ViewMgr>.Instance.showHowToPlay();
		}

		// The table row key is "dngn" plus the ID, so ID 2 reads row "dngn2".
		var crntData = DngnData.Instance.GetRow( "dngn"+dngnID );
		isUnknownItem.Clear();
		// Each item row gets its own roll: with an _unknownRate of 0.3, a roll of 0.25 stores 0
		// (unknown) and 0.6 stores 2 (identified). The list ends with exactly Rows.Count entries.
		for( int i = 0; i < ItemData.Instance.Rows.Count; i++ ){
			if( UnityEngine.Random.value<=crntData._unknownRate ){
				isUnknownItem.Add(0);
			}
			else{
				isUnknownItem.Add(2);
			}
		}

		// Reshuffled for every new run, so each unidentified item gets a different nickname per
		// run. getUnknownItemName indexes this list by uidNum, so it needs at least as many names
		// as item rows.
		unknownName=unknownName.OrderBy( x=>Guid.NewGuid() ).ToList();//ランダムにシャッフル

		// A locked ID skips stat reset, counters and floor building, but the identification table
		// above and the calls below still run, with crntDngnID left unchanged.
		if( dngnUnlockFlgs[dngnID]>0 ) {
			SingletonMonoBehaviour<PlayerMgr>.Instance.initPlayerStats();

			crntDngnName=crntData._name[SingletonMonoBehaviour<GameMgr>.Instance.getLangIndex()];
			crntDngnID=dngnID;
			crntFloorNum=1;
			bossfloorNum=crntData._bossFloor;
			scoreBonus=crntData._scoreBonus;
			crntDoorNum=0;

			enemyTotal=0;
			eliteTotal=0;
			bossTotal=0;

			// Must come after crntDngnID, crntFloorNum and crntDoorNum are set, because it loads
			// floor data from them.
			setTilePnl();
			showDngnUIs( true );
		}
		// turnNum is not cleared here; backToMainMenu sets it back to 0.
		updateGrassNum();
		updateTurnNum();
		SingletonMonoBehaviour<SaveMgr>.Instance.saveIAPdata();
		resetFieldFlags( );
		SingletonMonoBehaviour<ViewMgr>.Instance.clearLog();
		SingletonMonoBehaviour<ViewMgr>.Instance.updateItemInfo( string.Empty );
		SingletonMonoBehaviour<AudioMgr>.Instance.playBGM( crntDngnID, false );
	}

	//IDを指定せずダンジョンを再開(セーブデータを元に)
	public void continueDngn(){
		// Resumes from whatever crntDngnID, crntFloorNum, crntDoorNum and turnNum already hold,
		// reloading only the name, boss floor and score bonus from the table. isUnknownItem and
		// unknownName are left as they are.
		if( dngnUnlockFlgs[crntDngnID]>0 ){
			SingletonMonoBehaviour<PlayerMgr>.Instance.continuePlayerStats();

			var crntData = DngnData.Instance.GetRow("dngn"+crntDngnID);
			crntDngnName = crntData._name[SingletonMonoBehaviour<GameMgr>.Instance.getLangIndex()];
			bossfloorNum = crntData._bossFloor;
			scoreBonus=crntData._scoreBonus;
		   	
			// A fresh random layout is generated for the resumed floor; no tile contents are
			// restored here.
			setTilePnl();
			showDngnUIs( true );
		}
		updateGrassNum();
		updateTurnNum();
		SingletonMonoBehaviour<PlayerMgr>.Instance.updateInvBtns();

		SingletonMonoBehaviour<ViewMgr>.Instance.clearLog();
		SingletonMonoBehaviour<SaveMgr>.Instance.saveContinueData();
	}

	//ターンの終了処理と次ターンの開始処理
	public void nextTurn(){
		// Tiles are visited in index order, and a tile's nextTurn returns true when its enemy
		// acts; an alive, aggressive enemy then attacks and its wait is reset to 0, and the tile
		// is redrawn either way.
		for( int i=0; i<tileAttrs.Count; i++ ){
			if( tileAttrs[i].nextTurn() ){//敵が行動する場合
				if( tileAttrs[i].EnemyIsAlive && tileAttrs[i].EnemyIsAggressive ){
					enemyAttackPlayer(i);
					// After a normal turn the wait restarts at 0, while a counterattack in
					// tileClicked restarts it at 1.
					tileAttrs[i].getEnemy().resetWaitTime(0);
				}
				updateTileByID( i );
			}
		}

		// Player status effects tick only after every enemy has acted, then the turn counter
		// rises.
		SingletonMonoBehaviour<PlayerMgr>.Instance.nextTurn();//状態異常効果のターン経過処理
		turnNum++;
		updateTurnNum();
	}

	//タイルを初期化
	public void setTilePnl(){
		// Floor data is loaded before getStage and before the item and enemy rolls, since all of
		// them read crntFloorData.
		tilePnl.initPnl();
		tileAttrs.Clear();
		updateCrntFloorData( crntDngnID, crntFloorNum );

		var stage = getStage();//フィールドの地形状態
		for( int i=0; i<stage.Length; i++ ){
			var crntTileAttrs = new TileAttr();

			//草の種類を決める
			// Weights 10,10,0.5 with offset 1 give grassID mostly 1 or 2, rarely 3.
			int grassID=GameMgr.tWeightedIndex(new List<float>(){10, 10, 0.5f},1);
			ItemAttr crntItemAttrs=null;
			EnemyAttr crntEnemyAttrs=null;

			//ドアが出現しやすいよう調整
			float doorAppearCoef=1f-Mathf.Pow(0.87f,crntDoorNum);
			if(UnityEngine.Random.value<=doorAppearCoef){
				grassID=0;
			}

			// Water gets nothing; ground and door tiles roll an item and a mob; stairs and portals
			// get neither.
			switch( stage[i] ){
				case GroundType.water:
					break;

				case GroundType.ground:
					crntItemAttrs=createRandomItem();
					crntEnemyAttrs=createEnemy( EnemyType.Mob );
					break;

				case GroundType.stair:
					if( crntFloorData.isBoss ){
						// On a boss floor the stair becomes plain ground holding the boss;
						// enemyDied later turns that tile into a portal.
						stage[i]=GroundType.ground;
						crntEnemyAttrs=createEnemy( EnemyType.Boss );
					}
					else if( crntFloorData.isMidBoss ){
						// A mid-boss stands on the stair tile itself, and its death calls
						// createStairs on that tile.
						crntEnemyAttrs=createEnemy( EnemyType.MidBoss );
					}
					grassID=1;
					break;

				case GroundType.door:
					crntItemAttrs=createRandomItem();
					crntEnemyAttrs=createEnemy( EnemyType.Mob );
					grassID=1;
					break;

				case GroundType.portal:
					grassID=1;
					break;
			}

			crntTileAttrs.setTile( (int)stage[i], crntItemAttrs, crntEnemyAttrs, grassID );
			tileAttrs.Add(crntTileAttrs);
		}
		// All tiles are handed to the panel in one call after the list is complete.
		tilePnl.setPnl( tileAttrs );

		//現在の階層情報を表示
		string msgStr = string.Format("{0} {1}F", crntDngnName,crntFloorNum);
		if( crntDoorNum>0 ){
			// The colour tag is TextMeshPro markup; for example "name 3F" becomes "name 3F -
			// Side2" after two doors.
			msgStr+="<#2bd> - Side"+crntDoorNum;
		}
		if( crntFloorData.isMidBoss ){
			SingletonMonoBehaviour<ViewMgr>.Instance.showAlertMsg( "Mid Boss Warning!!", 1.4f );
		}
		if( crntFloorData.isBoss ){
			SingletonMonoBehaviour<ViewMgr>.Instance.showAlertMsg( "Boss Warning!!", 1.4f );
		}
		SingletonMonoBehaviour<ViewMgr>.Instance.showFloorMsg( msgStr, 0.8f );
	}


	//現在の層の地形(水・地面・ドア・階段)を生成
	public GroundType[] getStage( ){
		var stage = new GroundType[ tilePnl.tileBtns.Count ];

		//通常層
		float waterRatio = 0.12244898f;
		for( int i=0; i<stage.Length; i++ ){
			// Each tile is water when its roll is at most waterRatio, otherwise ground.
			if( UnityEngine.Random.value<=waterRatio ){
				stage[i] = GroundType.water;//水
			}
			else{
				stage[i] = GroundType.ground;//地面
			}

			//本来の空間の外周の地形をwaterにして、ダンジョンの大きさがちぐはくなように見せる
			if( crntDoorNum>0 && i<7 ){
				stage[i] = GroundType.water;
			}
			if( crntDoorNum>0 && i>=42 ){
				stage[i] = GroundType.water;
			}
			if( crntDoorNum>0 && i%7==0 ){
				stage[i] = GroundType.water;
			}
			if( crntDoorNum>0 && i%7==6 ){
				stage[i] = GroundType.water;
			}
		}

		// Ground indices are collected before the door and stair are placed, so both draw from the
		// same list and may land on the same index.
		var indexList = stage.Select( (gt,i)=>new {GT=gt,Index=i}).Where( x=>x.GT== GroundType.ground).Select( x=>x.Index).ToList();

		//ドアが出現しやすいよう調整
		float doorAppearCoef=Mathf.Pow(0.87f,crntDoorNum);
		if( crntDoorNum>=4 ){
			doorAppearCoef*=0.5f;
		}

		//ドア
		int doorIndex = indexList[UnityEngine.Random.Range(0,indexList.Count)];
		if( UnityEngine.Random.value<doorAppearCoef && !crntFloorData.IsBossOrMidBoss ){
			stage[doorIndex] = GroundType.door;
		}

		//階段
		int stairIndex = indexList[UnityEngine.Random.Range(0,indexList.Count)];
		stage[stairIndex] = GroundType.stair;

		return stage;
	}

	//草の表示を更新
	public void updateGrassNum(){
		// The sprite tags are TextMeshPro markup that put an icon after the number.
		grassTMP.SetText( SingletonMonoBehaviour<PlayerMgr>.Instance.cGrassNum+"<sprite=73>" );
	}
	public void updateTurnNum(){
		turnTMP.SetText( turnNum+"<sprite=5>" );
	}

	//フィールドの状況に応じたランダム性があるアイテムを作る
	public ItemAttr createRandomItem(float itemDropRate=0.14285715f){
		// Curse and unknown flags are rolled before knowing whether anything drops. A null return
		// means the tile gets no item. When something drops, a roll below eqpProb (75%) makes a
		// table item and the rest make equipment.
		ItemAttr ia=new ItemAttr();
		float eqpProb=0.75f;

		//呪い・不明化確率
		if( UnityEngine.Random.value<crntFloorData.cursedRate ){
			ia.IsCursed=true;
		}
		if( UnityEngine.Random.value<crntFloorData.unknownRate ){
			ia.IsUnknown=true;
		}

		if( UnityEngine.Random.value<=itemDropRate ){//道具を入手する場合
			if( UnityEngine.Random.value<eqpProb ){//ランダムで道具を作る場合			
				int itemIndex=crntFloorData.getRandomItemIndex();
				var itemData=ItemData.Instance.GetRow(crntFloorData.itemIDs[itemIndex]);
				// The floor-rate unknown roll above is replaced by the per-run state for this item
				// row; only containers get one more floor-rate roll below.
				ia.IsUnknown=checkItemIsUnknown(itemData._uidNum);
				
				if(itemData._itemType=="cntn"){
					// Containers become a CntnAttr sized between fxVal[0] and fxVal[1]; the curse
					// and unknown flags are copied over because ia is replaced by the new object.
					var cntnIa=new CntnAttr();
					cntnIa.setItemAttr(itemData, 1);
					cntnIa.setCntnSize( UnityEngine.Random.Range( cntnIa.fxVal[0], cntnIa.fxVal[1] ) );

					//不明化確率
					if( UnityEngine.Random.value<crntFloorData.unknownRate ){
						ia.IsUnknown=true;
					}
					cntnIa.IsCursed=ia.IsCursed;
					cntnIa.IsUnknown=ia.IsUnknown;
					ia=cntnIa;
				}
				else{
					ia.setItemAttr(itemData, 1);
				}

			}
			else{//武器防具を作る場合
				// A random EqpType name picks the EqpData row; Weapon and Shield get a number
				// appended, so drawing 2 for a weapon reads row "Weapon2".
				var eqpTypeName=GameMgr.tGetRandomEnum<EqpType>().ToString();
				if( eqpTypeName == "Weapon" ){
					eqpTypeName += UnityEngine.Random.Range(0, crntFloorData.weaponID);
				}
				if( eqpTypeName == "Shield" ){
					eqpTypeName += UnityEngine.Random.Range(0, crntFloorData.shieldID);
				}
				var eqpData=EqpData.Instance.GetRow( eqpTypeName );
				ia.setEqp( eqpData );
				// On a _modRate hit, a weapon gets an Active mod and a shield a Passive one, and
				// then every kind also gets one fully random ModType, so a modded weapon or shield
				// carries two mods.
				if( UnityEngine.Random.value<=eqpData._modRate ) {
					if( eqpTypeName.StartsWith( "Weapon" ) ){
						ia.addMod( tGetMod(ModTriggerType.Active) );
					}
					if( eqpTypeName.StartsWith( "Shield" ) ){
						ia.addMod( tGetMod(ModTriggerType.Passive) );
					}
					ia.addMod( GameMgr.tGetRandomEnum<ModType>() );	
				}
			}

		}
		else {//何も入手しない場合
			ia = null;
		}

		return ia;
	}

	//ダンジョン層情報から敵を作る
	public EnemyAttr createEnemy( EnemyType enmType ){
		var ret = new EnemyAttr();

		//ドア数が多いほど敵発生量アップ
		float enemyEnterRate=Mathf.Clamp( 0.25f + 0.05f * crntDoorNum, 0.25f, 0.9f );

		//ランダムで敵を出現させる
		if( enmType == EnemyType.Boss ){//ボス
			ret.setEnemy( EnemyData.Instance.GetRow(crntFloorData.bossID) );
			ret.enmType=EnemyType.Boss;
		}
		else if( enmType == EnemyType.MidBoss){//裏ボス
			ret.setEnemy( EnemyData.Instance.GetRow(crntFloorData.midBossID) );
			ret.enmType=EnemyType.MidBoss;
		}
		else if( UnityEngine.Random.value<enemyEnterRate){//通常敵
			// enemyRate weights pick an index into enemyList, with offset 0.
			int enemyIndex = GameMgr.tWeightedIndex( crntFloorData.enemyRate, 0 );
			string enemyID = crntFloorData.enemyList[enemyIndex];

			if( crntDoorNum>0 ){//ドアを出現させている場合
				// Only after a door is taken can a mob become the floor's elite: n=1 gives 0.1,
				// n=5 gives 0.5, capped at 0.9.
				float eliteRatio = Mathf.Clamp( crntDoorNum*0.1f, 0.1f, 0.9f );
				if( UnityEngine.Random.value<=eliteRatio) {
					enemyID = crntFloorData.eliteID;
					ret.enmType=EnemyType.Elite;
				}
			}
			ret.setEnemy( EnemyData.Instance.GetRow(enemyID) );
		}
		else{
			// A null result leaves the tile without an enemy.
			ret = null;
		}

		return ret;
	}

	//指定した層の情報を読み込む
	public void updateCrntFloorData( int dngnID, int floor ){
		// The label shows, for example, floor 3 after two doors as "3F - 2".
		string floorTxt = floor+"F";
		if( crntDoorNum>0 ){
			floorTxt += " - "+crntDoorNum;
		}
		floorTMP.SetText( floorTxt );

		FloorAttr ret = new FloorAttr();
		var dngnData = DngnData.Instance.GetRow( "dngn"+dngnID );
		// Curse and unknown rates come from the dungeon row; everything else comes from row
		// "f"+floor of the table for dngnID.
		ret.cursedRate=dngnData._cursedRate;
		ret.unknownRate=dngnData._unknownRate;

		// The six cases differ only in their table. An ID outside 0–5 keeps only the two rates,
		// and a row naming a boss ignores its mid-boss.
		switch( dngnID ) {
			case 0:
				var floorData0 = DngnData0.Instance.GetRow("f"+floor);
				ret.setFloorAttr(floorData0._floor, floorData0._enmList, floorData0._rate, floorData0._weaponID, floorData0._shieldID, floorData0._itemRank, floorData0._eliteEnm);
				if( floorData0._boss!=string.Empty ){
					ret.setBoss( floorData0._boss );
				}
				else if( floorData0._midBoss!=string.Empty ){
					ret.setMidBoss( floorData0._midBoss );
				}
				break;
			case 1:
				var floorData1 = DngnData1.Instance.GetRow("f"+floor);
				ret.setFloorAttr(floorData1._floor, floorData1._enmList, floorData1._rate, floorData1._weaponID, floorData1._shieldID, floorData1._itemRank, floorData1._eliteEnm);
				if( floorData1._boss!=string.Empty ){
					ret.setBoss( floorData1._boss );
				}
				else if( floorData1._midBoss!=string.Empty ){
					ret.setMidBoss( floorData1._midBoss );
				}
				break;
			case 2:
				var floorData2 = DngnData2.Instance.GetRow("f"+floor);
				ret.setFloorAttr(floorData2._floor, floorData2._enmList, floorData2._rate, floorData2._weaponID, floorData2._shieldID, floorData2._itemRank, floorData2._eliteEnm);
				if( floorData2._boss!=string.Empty ){
					ret.setBoss( floorData2._boss );
				}
				else if( floorData2._midBoss!=string.Empty ){
					ret.setMidBoss( floorData2._midBoss );
				}
				break;
			case 3:
				var floorData3 = DngnData3.Instance.GetRow("f"+floor);
				ret.setFloorAttr(floorData3._floor, floorData3._enmList, floorData3._rate, floorData3._weaponID, floorData3._shieldID, floorData3._itemRank, floorData3._eliteEnm);
				if( floorData3._boss!=string.Empty ){
					ret.setBoss( floorData3._boss );
				}
				else if( floorData3._midBoss!=string.Empty ){
					ret.setMidBoss( floorData3._midBoss );
				}
				break;
			case 4:
				var floorData4 = DngnData4.Instance.GetRow("f"+floor);
				ret.setFloorAttr(floorData4._floor, floorData4._enmList, floorData4._rate, floorData4._weaponID, floorData4._shieldID, floorData4._itemRank, floorData4._eliteEnm);
				if( floorData4._boss!=string.Empty ){
					ret.setBoss( floorData4._boss );
				}
				else if( floorData4._midBoss!=string.Empty ){
					ret.setMidBoss( floorData4._midBoss );
				}
				break;
			case 5:
				var floorData5 = DngnData5.Instance.GetRow("f"+floor);
				ret.setFloorAttr(floorData5._floor, floorData5._enmList, floorData5._rate, floorData5._weaponID, floorData5._shieldID, floorData5._itemRank, floorData5._eliteEnm);
				if( floorData5._boss!=string.Empty ){
					ret.setBoss( floorData5._boss );
				}
				else if( floorData5._midBoss!=string.Empty ){
					ret.setMidBoss( floorData5._midBoss );
				}
				break;
		}
		crntFloorData = ret;
	}

	//敵がプレイヤーを攻撃する
	public void enemyAttackPlayer( int tileID ){
		// A dead player is neither attacked nor signalled.
		if( !SingletonMonoBehaviour<PlayerMgr>.Instance.IsAlive ) return;
		isAttackedSbj.OnNext( Unit.Default );
		var crntEnemy = tileAttrs[tileID].getEnemy();

		float atkProb=0.75f;
		// Enemies with a skill use it when the 0.75 roll fails, which is 25% of attacks; enemies
		// without one always strike normally.
		if(UnityEngine.Random.value<atkProb || crntEnemy.btlSkl==EnemySkl.None){//通常攻撃
			var aa = new AtkAttr();
			aa.setDmg( crntEnemy.getAtk(), false );
			aa=SingletonMonoBehaviour<PlayerMgr>.Instance.giveDmgToPlayer( aa );

			if( aa.wasMissed ){
				SingletonMonoBehaviour<ViewMgr>.Instance.showLog( "<#f40>攻撃を回避した</color>",false );
			}
			else{
				SingletonMonoBehaviour<ViewMgr>.Instance.showLog( string.Format("<#f40>{0}から{1}ダメージを受けた</color>", crntEnemy.enemyName, aa.dmg ),false );
			}
		}
		else{//特殊攻撃
			SingletonMonoBehaviour<ViewMgr>.Instance.showLog( string.Format("<#f40>{0}の{1}</color>", crntEnemy.enemyName, crntEnemy.btlSkl ),false );
			switch( crntEnemy.btlSkl ){
				case EnemySkl.curseItem:
					// The curse lands 25% of the time, and only if getRandomItemInInv returns an
					// item.
					if(UnityEngine.Random.value<0.25f){
						var cr=SingletonMonoBehaviour<PlayerMgr>.Instance.getRandomItemInInv();
						if( cr!=null ){
							cr.IsCursed=true;
							SingletonMonoBehaviour<ViewMgr>.Instance.showLog( string.Format("<#f4f>{0}が呪われた!</color>", cr.getItemName() ),false );
						}
						else{
							SingletonMonoBehaviour<ViewMgr>.Instance.showLog( "呪われるアイテムを持っていなかった",false );
						}
					}
					else{
						SingletonMonoBehaviour<ViewMgr>.Instance.showLog( "なにも呪われなかった",false );
					}
					SingletonMonoBehaviour<PlayerMgr>.Instance.updateInvBtns();
					break;

				case EnemySkl.rustEqp:
					if(UnityEngine.Random.value<0.75f){
						var cr=SingletonMonoBehaviour<PlayerMgr>.Instance.getRandomCrntEqp();
						if( cr!= null ){
							// Rust lands 75% of the time; AntiRustW protects weapons and AntiRustS
							// protects shields, otherwise forgeNum drops by one.
							if( cr.eqpType==EqpType.Weapon && cr.hasMod(ModType.AntiRustW) ){
								SingletonMonoBehaviour<ViewMgr>.Instance.showLog( "防錆効果により武器はサビなかった",false );
							}
							else if( cr.eqpType==EqpType.Shield && cr.hasMod(ModType.AntiRustS) ){
								SingletonMonoBehaviour<ViewMgr>.Instance.showLog( "防錆効果により防具はサビなかった",false );
							}
							else{
								cr.forgeNum--;
								SingletonMonoBehaviour<ViewMgr>.Instance.showLog( string.Format("<#f4f>{0}がサビた!</color>", cr.getItemName() ),false );
							}
						}
						else{
							SingletonMonoBehaviour<ViewMgr>.Instance.showLog( "なにもサビなかった",false );							
						}
					}
					else{
						SingletonMonoBehaviour<ViewMgr>.Instance.showLog( "なにもサビなかった",false );
					}
					SingletonMonoBehaviour<PlayerMgr>.Instance.updateInvBtns();
					break;
			}
		}
		// The enemy animation plays whichever branch ran.
		tilePnl.animEnemyOnTileByID( tileID );
	}

	//フィールドを見渡す
	public void scanField(int scanLv){
		// Levels add up: 1 shows items, 2 adds enemies, 3 adds stairs and doors. Other values
		// change no flag, but the tiles are still redrawn.
		switch( scanLv ){
			case 3:
				StairIsVisible=true;
				DoorIsVisible=true;
				EnemyIsVisible=true;
				ItemIsVisible=true;
				break;

			case 2:
				EnemyIsVisible=true;
				ItemIsVisible=true;
				break;

			case 1:
				ItemIsVisible=true;
				break;
		}
		tilePnl.updateAllTiles( tileAttrs );
	}

	//次フィールドに移動した際にフィールドフラグをリセット
	public void resetFieldFlags( ){
		ItemIsVisible = false;
		EnemyIsVisible = false;
		StairIsVisible = false;
		DoorIsVisible = false;
	}

	//指定したタイルの敵に攻撃を与える(戻り値:攻撃結果情報)
	public AtkAttr giveDmgToEnemy( int tileID, AtkAttr aa ){
		// The tile resolves the hit and is redrawn before the popup shows.
		AtkAttr ret = tileAttrs[tileID].giveDmgToEnemy( aa );
		updateTileByID( tileID );

		if( ret.wasHit ){//命中の場合
			// Effective is checked before critical, so only one multiplier label appears.
			if( ret.wasEffective ){//弱点倍付の場合
				SingletonMonoBehaviour<ViewMgr>.Instance.showPopupOnDngnTile(tileID, string.Format("<#f80>Effective x{0}\n{1}",ret.effectiveRate.ToString("N1"),ret.dmg) );
			}
			else if( ret.isCritical ){//クリティカルの場合
				SingletonMonoBehaviour<ViewMgr>.Instance.showPopupOnDngnTile(tileID, string.Format ("<#f80>Critical x{0}\n{1}", ret.criDmgRate.ToString("N1"), ret.dmg) );
			}
			else{//通常ヒットの場合
				SingletonMonoBehaviour<ViewMgr>.Instance.showPopupOnDngnTile(tileID, ret.dmg.ToString() );
			}
			SingletonMonoBehaviour<AudioMgr>.Instance.requestSfx(SfxType.Attack , true);
		}
		else if( ret.wasMissed ){//外れの場合
			SingletonMonoBehaviour<ViewMgr>.Instance.showPopupOnDngnTile(tileID, "Miss" );
		}
		else if( ret.hasNoEnemy ){//空振りの場合
			SingletonMonoBehaviour<ViewMgr>.Instance.showPopupOnDngnTile(tileID, "<alpha=#44>スカッ" );
		}

		return ret;
	}

	//主人公が死んだ場合の処理
	public void playerDied(){
		// Death fires OnAttacked as well, and the log queue is cleared before the final message.
		isAttackedSbj.OnNext( Unit.Default );
		resetFieldFlags();
		SingletonMonoBehaviour<ViewMgr>.Instance.clearLogQueue();
		SingletonMonoBehaviour<ViewMgr>.Instance.showLog( "力尽きた",true );
		SingletonMonoBehaviour<ViewMgr>.Instance.showResultPnl();
	}
	public void playerGiveUp(){
		resetFieldFlags();
		SingletonMonoBehaviour<ViewMgr>.Instance.clearLogQueue();
		SingletonMonoBehaviour<ViewMgr>.Instance.showLog( "冒険を諦め退却した",true );
		SingletonMonoBehaviour<ViewMgr>.Instance.showResultPnl();
	}

	//ダンジョンからメインメニューに戻る処理
	public void backToMainMenu(){
		showDngnUIs( false );
		// crntFloorData is cleared here, so startDngn or continueDngn must rebuild the floor
		// before anything reads it. Players without a purchase get an interstitial ad.
		tilePnl.initPnl();
		SingletonMonoBehaviour<PlayerMgr>.Instance.initInv();
		crntDngnID = 1;
		crntFloorNum = 1;
		crntFloorData = null;//現在の階層情報
		crntDoorNum = 1;//-面番号
		turnNum = 0;//累計ターン数
		SingletonMonoBehaviour<ViewMgr>.Instance.setMainMenu();
		SingletonMonoBehaviour<ViewMgr>.Instance.showMainMenu( true );
		if(!SingletonMonoBehaviour<IAPMgr>.Instance.hasPurchased){
			SingletonMonoBehaviour<AdMgr>.Instance.showAdmobInterstitial();
		}
	}

	//指定したダンジョンが解除されているか
	public bool dngnIsUnlocked( int dngnID ){
		// Out-of-range IDs are logged and count as locked.
		if( dngnID<0 || dngnUnlockFlgs.Length <= dngnID ){
			Debug.Log("wrong index:"+dngnID);
			return false;
		}
		else{
			return dngnUnlockFlgs[dngnID]>0;
		}
	}

	//指定したアイテムの名前が不明かどうか
	public bool checkItemIsUnknown( int uidNum ){
		if( uidNum<0 || isUnknownItem.Count <= uidNum ){
			return false;
		}
		// States 0 and 1 both count as unknown; only 2 is identified, and an out-of-range uid
		// counts as known.
		if( isUnknownItem[uidNum]<=1 ){
			return true;
		}
		else{
			return false;
		}
	}

	//未鑑定色アイテムを使用した場合
	public void usedUnknownItem( ItemAttr ia ){
		// Only 0 moves to 1; an identified 2 is left alone.
		if( isUnknownItem[ia.uidNum]==0 ){
			isUnknownItem[ia.uidNum]=1;//見たに変更
		}
		SingletonMonoBehaviour<ViewMgr>.Instance.updateItemInfo( ia.getItemInfoStr() );//鑑定ウィンドウの表示を更新
	}

	//アイテムを鑑定する
	public void identifyItem( int uidNum ){
		if( uidNum<0 || isUnknownItem.Count <= uidNum ){
			return;
		}
		isUnknownItem[uidNum]=2;
	}

	//対応する不明アイテムの名前を返す
	public string getUnknownItemName( int uidNum ){
		if( uidNum<0 || isUnknownItem.Count <= uidNum ){
			Debug.Log("wrong uidNum:"+uidNum);
			return string.Empty;
		}
		return unknownName[uidNum];
	}

	//タイルの状態を更新
	public void updateTileByID( int tileID ){
		tilePnl.updateTileByID( tileID, tileAttrs[tileID] );
	}

	//プレイヤーによる草刈りを行う
	public void cutGrassByPlayer( int tileID, bool doEnemySkl=false ){
		// Tiles with grass and a live enemy are recorded before the chain cut. Those left bare
		// afterwards trigger their OnVisible skill; a chain of 5 or more tiles shows the combo
		// message.
		if( tileAttrs[tileID].grs>0 ){
			//草に隠れていた敵
			var hiddenList=Enumerable.Range( 0, tileAttrs.Count ).Where( x => tileAttrs[x].HasGrass && tileAttrs[x].EnemyIsAlive ).ToList();
			int combo=cutConnectedGrass( tileID );
			if( combo>4 ){
				SingletonMonoBehaviour<ViewMgr>.Instance.showComboMsg( combo, 0.4f );
			}
			//現れた敵の開始スキル
			if( doEnemySkl ){
				hiddenList.Where( x => !tileAttrs[x].HasGrass ).ToList().ForEach( x => useEnemySkl( x, SklTrigger.OnVisible ) );
			}
		}
	}

	//草刈りを行う
	public void cutGrass( int tileID, bool count ){
		// With count false, as enemy skills use it, the grass total is not credited; the tile is
		// redrawn even if it had no grass.
		if( tileAttrs[tileID].grs>0 ){
			tileAttrs[tileID].grs=0;
			if(count){
				SingletonMonoBehaviour<PlayerMgr>.Instance.addGrassNum(1);
			}
			SingletonMonoBehaviour<ViewMgr>.Instance.showGrassFxOnDngnTile(tileID);
		}
		updateTileByID(tileID);
	}
	/// <summary>
	/// Recursive flood fill over the four neighbours whose grs equals the start tile's value; each
	/// tile is set to 0 before recursing so it no longer matches. Clicking the middle of three
	/// same-type tiles in a row returns 1+1+1=3. Callers must pass a tile whose grs is above 0, as
	/// cutGrassByPlayer checks.
	/// </summary>
	public int cutConnectedGrass( int tileID ){
		int combo=1;
		int xID=tileAttrs[tileID].grs;
		tileAttrs[tileID].grs=0;
		SingletonMonoBehaviour<PlayerMgr>.Instance.addGrassNum(1);
		SingletonMonoBehaviour<ViewMgr>.Instance.showGrassFxOnDngnTile(tileID);
		updateTileByID(tileID);
		
		for(int i=0;i<4;i++){
			int neighborTileID=checkConnectedGrass( tileID, xID, i );
			if(neighborTileID>=0){
				combo+=cutConnectedGrass(neighborTileID);
			}
		}
		return combo;
	}

	//隣接するマスの草マスをチェックし、同じ種類ならそのID、違えば-1を返す
	private int checkConnectedGrass( int tileID, int grassID, int dirType ){
		// The edge check stops the search from wrapping to the other end of a row.
		if( checkTileDir( tileID, dirType ) ){
			int neighborTileID=getTileID( tileID, dirType );
			if( tileAttrs[neighborTileID].grs==grassID ){
				return neighborTileID;
			}
		}
		return -1;
	}

	//草を植える
	public void plantGrass( int tileID, int grassID=1 ){
		// Tiles that are not ground are ignored.
		if( !tileAttrs[tileID].HasGround ) return;
		tileAttrs[tileID].grs=grassID;
		updateTileByID( tileID );
	}

	//敵の特殊行動を発動
	public void useEnemySkl( int tileID, SklTrigger trg ){
		// startSkl runs when the enemy is revealed and endSkl on death; plant and cut act on the
		// four orthogonal neighbours, not the enemy's own tile.
		EnemySkl enemySkl = EnemySkl.None;
		switch( trg ) {
			case SklTrigger.OnVisible: enemySkl=tileAttrs[tileID].getEnemy().startSkl; break;
			case SklTrigger.OnDeath: enemySkl=tileAttrs[tileID].getEnemy().endSkl; break;
		}

		switch( enemySkl) {
			case EnemySkl.plantGrass:
				var plantGrassList=getTileIDListByRange( tileID, true, true, false, false );
				for(int i=0;i<plantGrassList.Count;i++){
					plantGrass( plantGrassList[i], 1 );
				}
				break;

			case EnemySkl.cutGrass:
				var cutGrassList=getTileIDListByRange( tileID, true, true, false, false );
				for(int i=0;i<cutGrassList.Count;i++){
					cutGrass(cutGrassList[i], false);
				}
				break;

			case EnemySkl.hideGrass:
				
				break;
		}
	}

	//階段を作る
	public void createStairs( int tileID ){
		tileAttrs[tileID].setTile( (int)GroundType.stair );
		updateTileByID(tileID);
	}

	//ポータルを作る
	public void createPortal( int tileID ){
		tileAttrs[tileID].setTile( (int)GroundType.portal );
		updateTileByID(tileID);
	}

	//タイルがクリックされた時の動作
	public void tileClicked( int tileID ){
		// Checks go grass, then enemy, then item, then terrain, and one click performs one action.
		string logMsg=string.Empty;
		bool hasNextTurn=true;//ターンを進めるか判定

		if( tileAttrs[tileID].HasGrass ){//草刈り場合
			cutGrassByPlayer( tileID, true );
		}
		else if( tileAttrs[tileID].EnemyIsAlive ){//敵がいる場合
			var enemyInfo = tileAttrs[tileID].getEnemy();
			var aa = new AtkAttr();
			// The attack is built from player stats, and each target, including range targets,
			// gets aa.Clone() rather than aa itself.
			aa.setDmg( SingletonMonoBehaviour<PlayerMgr>.Instance.getPlayerAtk(), false );
			aa.setMod(  SingletonMonoBehaviour<PlayerMgr>.Instance.getPlayerActiveMod() );//アビリティ情報を添付
			aa.setRates(SingletonMonoBehaviour<PlayerMgr>.Instance.getPlayerHitRate(),SingletonMonoBehaviour<PlayerMgr>.Instance.getPlayerCriRate(),SingletonMonoBehaviour<PlayerMgr>.Instance.getPlayerCriDmgRate() );//命中率、クリティ発声率等を取得

			AtkAttr aa2 = giveDmgToEnemy( tileID, aa.Clone() );
			if( aa2.wasHit ){
				SingletonMonoBehaviour<ViewMgr>.Instance.showLog( string.Format("{0}に{1}ダメージを与えた"
					,enemyInfo.enemyName
					,aa2.dmg)
				, false );
			}
			else if( aa2.wasMissed ){
				SingletonMonoBehaviour<ViewMgr>.Instance.showLog( "攻撃が外れた",false );
				SingletonMonoBehaviour<AudioMgr>.Instance.requestSfx(SfxType.Miss , true);
			}

			if( !tileAttrs[tileID].EnemyIsAlive ){//敵が死亡した場合
				enemyDied( tileID );
			}
			else{//敵が生存した場合
				// A surviving enemy strikes back at once and its wait restarts at 1.
				enemyAttackPlayer(tileID);//敵に反撃される
				tileAttrs[tileID].getEnemy().resetWaitTime(1);
			}
	
			if( aa.HasRange ){//範囲攻撃がある場合
				// Range targets exclude the clicked tile; grass hit there is cut and credited.
				var xTileIDs = getTileIDListByRange( tileID, aa.vRange, aa.hRange, aa.xRange, false );
				for( int i=0;i<xTileIDs.Count;i++){
					AtkAttr aa3 = giveDmgToEnemy( xTileIDs[i], aa.Clone() );
					if( aa3.wasGrass ){
						SingletonMonoBehaviour<DngnMgr>.Instance.cutGrass( xTileIDs[i], true ); //草を刈る
					}
					if( aa3.wasHit && !tileAttrs[xTileIDs[i]].EnemyIsAlive ){//敵が死亡した場合
						enemyDied(xTileIDs[i]);
					}
				}
			}

		}
		else if( tileAttrs[tileID].HasObj ){//アイテムがある場合
			ItemAttr getObj = tileAttrs[tileID].getObj();
			bool addResult = SingletonMonoBehaviour<PlayerMgr>.Instance.addItemToInv( getObj, -1 );

			if( addResult ){//拾えた場合
				SingletonMonoBehaviour<ViewMgr>.Instance.updateItemInfo( getObj.getItemInfoStr() );
				tileAttrs[tileID].removeObj();
				SingletonMonoBehaviour<ViewMgr>.Instance.showLog(getObj.getItemName()+"を拾った",false);
				SingletonMonoBehaviour<AudioMgr>.Instance.requestSfx(SfxType.Pickup , true);
			}
			else{//ポーチがいっぱいで拾えない場合
				SingletonMonoBehaviour<ViewMgr>.Instance.showAlertMsg("Full Inventory",1.4f);
				SingletonMonoBehaviour<AudioMgr>.Instance.requestSfx(SfxType.Cancel , true);
				// A full inventory costs no turn.
				hasNextTurn=false;
			}
		}
		else{//行動を起こさない場合
			// Stairs, doors and portals cost no turn. Only the first branch that fits runs, so the
			// tile that setTilePnl rebuilds on the new floor is not read again.
			hasNextTurn=false;
			if( tileAttrs[tileID].HasStair ){//階段の場合
				// Stairs raise the floor and clear the door count, doors keep the floor and raise
				// the count; both rebuild and then save. A portal unlocks the next dungeon and
				// opens the result panel without rebuilding.
				crntFloorNum++;
				crntDoorNum=0;
				resetFieldFlags();
				setTilePnl();
				SingletonMonoBehaviour<SaveMgr>.Instance.saveContinueData();
			}
			else if( tileAttrs[tileID].HasDoor ){//隠し通路の場合
				crntDoorNum++;
				resetFieldFlags();
				setTilePnl();
				SingletonMonoBehaviour<SaveMgr>.Instance.saveContinueData();
			}
			else if( tileAttrs[tileID].HasPortal ){//ポータルの場合
				unlockNextDngn();
				SingletonMonoBehaviour<ViewMgr>.Instance.showResultPnl();
			}
		}

		//ターンの更新
		if( hasNextTurn ){
			nextTurn();
		}
		// The clicked tile is redrawn last, after any turn processing.
		updateTileByID(tileID);
	}

	//アイテム使用やワープでアイテムをフィールドに設置しようとした場合の処理(戻り値:置いたかどうか)
	public bool itemDropped( ItemAttr ia, int tileID ){
		// Uncursed casts take effect in place and return itemUsed's result. Onto grass or an enemy
		// the item is used as thrown; an occupied tile returns false; an empty tile receives the
		// item. A turn passes on every path.
		bool ret=true;

		//キャストをその場で使う場合
		if( ia.itemType==ItemType.cast && !ia.IsCursed) {
			bool isUsed=itemUsed(ia, tileID);
			nextTurn();
			return isUsed;
		}

		if( tileAttrs[tileID].HasGrass ){//草がある場合
			itemUsed( ia, tileID);
		}
		else if( tileAttrs[tileID].EnemyIsAlive ){//敵がいる場合
			itemUsed( ia, tileID);
		}
		else if( tileAttrs[tileID].HasObj ){//すでにアイテムがある場合
			ret=false;
		}
		else{//アイテム設置可能な場合
			tileAttrs[tileID].setObj( ia );
		}

		nextTurn();
		updateTileByID(tileID);
		return ret;
	}

	//アイテムを使用する際の処理(戻り値:使用したかどうか)
	public bool itemUsed( ItemAttr ia, int tileID ){
		bool ret=true;
		AtkAttr aa = new AtkAttr();

		// Using a cast marks its row as seen first. Bomb hits the tile and its four neighbours for
		// fxVal[0] and kills without death skills; Weed plants grass type fxVal[0].
		if( ia.itemType==ItemType.cast && !ia.IsCursed ) {
			usedUnknownItem( ia );
			switch( ia.fxType[0] ) {
				case ItemFx.Bomb://爆弾
					aa.setDmg( ia.fxVal[0], true );

					var tilesWithDmg = getTileIDListByRange( tileID, true, true, false, true );
					for( int i = 0; i < tilesWithDmg.Count; i++ ){
						AtkAttr aa3 = giveDmgToEnemy( tilesWithDmg[i], aa.Clone() );
						if( aa3.wasGrass ){
							SingletonMonoBehaviour<DngnMgr>.Instance.cutGrass( tilesWithDmg[i], true ); 
						}
						// enemyDied returns at once when getEnemy yields null.
						if( !tileAttrs[ tilesWithDmg[i] ].EnemyIsAlive ){//敵が死亡した場合
							enemyDied( tilesWithDmg[i] ,false );
						}
					}
					break;

				case ItemFx.Weed://種
					plantGrass( tileID, ia.fxVal[0] );
					break;
			}
		}
		else if( tileAttrs[tileID].HasGrass ){//草を刈る場合
			cutGrass( tileID, true );
		}
		else if( tileAttrs[tileID].EnemyIsAlive ){//敵にぶつける場合
			// A thrown item deals its ranged attack value.
			aa.setDmg( ia.getRangedAtk(), true );
			AtkAttr aa3 = giveDmgToEnemy( tileID, aa );
			if( aa3.wasGrass ){
				SingletonMonoBehaviour<DngnMgr>.Instance.cutGrass( tileID, true ); 
			}
			if( !tileAttrs[tileID].EnemyIsAlive ){//敵が死亡した場合
				enemyDied( tileID ,false);
			}
		}

		return ret;
	}

	//敵が死亡した場合の処理
	public void enemyDied(int tileID, bool useSkl=true){
		var enemyInfo = tileAttrs[tileID].getEnemy();
		if( enemyInfo == null ){//敵がいない場合
			return;
		}

		SingletonMonoBehaviour<ViewMgr>.Instance.showLog( string.Format("{0}を倒した",enemyInfo.enemyName),false);

		//死亡時スキルを発動させる
		if( useSkl ){
			useEnemySkl( tileID,SklTrigger.OnDeath );
		}

		//経験値を主人公に加算
		SingletonMonoBehaviour<PlayerMgr>.Instance.addExp(enemyInfo.exp);
		SingletonMonoBehaviour<ViewMgr>.Instance.showLog( string.Format("{0}経験値を入手した",enemyInfo.exp),false);

		//敵種別ごとの処理
		if( tileAttrs[tileID].EnemyIsBoss ){//ボスならポータル作成
			createPortal( tileID );
			bossTotal++;
		}
		else if( tileAttrs[tileID].EnemyIsMidBoss ){//裏ボスなら階段作成
			createStairs( tileID );
			eliteTotal++;
		}
		else if( tileAttrs[tileID].EnemyIsElite ){//敵も退治数増加
			eliteTotal++;
		}
		else{//敵も退治数増加
			enemyTotal++;
		}

		//敵を削除
		tileAttrs[tileID].removeEnemy();
	}

	#region セーブデータ

	public void unlockNextDngn(){
		// Clearing dungeon 2 sets slot 3 to 1; from dungeon 5 there is no next slot and nothing
		// changes.
		int nextDngnID=crntDngnID+1;
		if( nextDngnID>=6 ){
			return;
		}
		
		var nextDngnData = DngnData.Instance.GetRow( "dngn"+nextDngnID );
		SingletonMonoBehaviour<ViewMgr>.Instance.showAlertMsg( nextDngnData._name[SingletonMonoBehaviour<GameMgr>.Instance.getLangIndex()]+ "が解放されました" ,1.4f);

		dngnUnlockFlgs[nextDngnID]=1;
	}
	#endregion

	//指定位置から一定距離にあるタイルのインデックスを取得
	//v:縦方向/h:横方向/x:斜め方向の結果を含む/withCenter:基点を結果に含む
	public List<int> getTileIDListByRange( int tileID, bool v=false, bool h=false ,bool x=false ,bool withCenter=true){
		// Results come in this order: centre, up, down, right, left, then the four diagonals. With
		// clm 7, tile 8 and all flags set, that gives 8,1,15,9,7,0,2,14,16.
		List<int> ret = new List<int>();
		if( withCenter ){
			ret.Add( tileID );
		}
		if( v ){//縦方向の結果を含む場合
			if( hasUp(tileID) ){
				ret.Add( tileID-clm );
			}
			if( hasDown(tileID) ){
				ret.Add( tileID+clm );
			}
		}
		if( h ){//横方向の結果を含む場合
			if( hasRight(tileID) ){
				ret.Add( tileID+1 );
			}
			if( hasLeft(tileID) ){
				ret.Add( tileID-1 );
			}
		}
		if( x ){//斜め方向の結果を含む場合
			if( hasLeft(tileID) && hasUp(tileID)){
				ret.Add( tileID-clm-1 );
			}
			if( hasRight(tileID) && hasUp(tileID)){
				ret.Add( tileID-clm+1 );
			}
			if( hasLeft(tileID) && hasDown(tileID)){
				ret.Add( tileID+clm-1 );
			}
			if( hasRight(tileID) && hasDown(tileID)){
				ret.Add( tileID+clm+1 );
			}
		}
		return ret;
	}
	
	//条件に応じたランダムなMod種を返す
	public ModType tGetMod( ModTriggerType trg ){
		// Picks uniformly among ModData rows whose _modType matches the trigger name; at least one
		// such row must exist.
		var pickupList = ModData.Instance.Rows.Where( x=>x._modType==trg.ToString() ).Select( x=>x._modUID ).ToList();
		string pickupModStr = pickupList[ UnityEngine.Random.Range(0,pickupList.Count) ];
		return GameMgr.tStrToEnum<ModType>( pickupModStr );
	}

	//隣接するマスが存在するか
	private bool hasUp( int tileID ){
		return checkTileDir(tileID, 0);
	}
	private bool hasRight( int tileID ){
		return checkTileDir(tileID, 1);
	}
	private bool hasDown( int tileID ){
		return checkTileDir(tileID, 2);
	}
	private bool hasLeft( int tileID ){
		return checkTileDir(tileID, 3);
	}
	//果たしてその方向にタイルはあるか？
	private bool checkTileDir( int tileID, int dirType ){//dirType:0=上、1=右、2=↓、3=←
		bool ret=false;
		switch( dirType ){
			case 0:
				ret = ( tileID-clm >=0 );
				break;

			case 1:
				ret = ( tileID%clm < (clm-1) ); 
				break;
			
			case 2:
				ret = ( tileID+clm < tileAttrs.Count );
				break;

			case 3:
				ret = ( tileID%clm >0 ); 
				break;
		}
		return ret;
	}
	//指定方向のタイルのIDを取得
	private int getTileID(int tileID, int dirType){
		// No bounds check is done here; callers test checkTileDir first, and an unknown direction
		// returns -1.
		int ret=-1;
		switch( dirType ){
			case 0:
				ret = tileID-clm;
				break;

			case 1:
				ret = tileID+1; 
				break;
			
			case 2:
				ret = tileID+clm;
				break;

			case 3:
				ret = tileID-1; 
				break;
		}
		return ret;
	}

	//上のマスが地面マスか
	public bool upHasGround( int tileID ){
		// Returns false when there is no tile above or that tile is not ground.
		if( hasUp(tileID) ){
			if( !tileAttrs[tileID-clm].HasGround ){
				return false;
			}
		}
		else{
			return false;
		}
		return true;
	}
}
