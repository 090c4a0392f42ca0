using System.Collections.Generic;
using UniRx;
using UnityEngine;

/// <summary>
/// The dungeon's 7x7 tiles: shows each TileAttr and hands clicks and dropped items to DngnMgr.
/// </summary>
public class TilePnlCtrl : MonoBehaviour
{
    [Tooltip("タイルボタンの親transform"), SerializeField]
    public Transform tileBtnParent;
    [Tooltip("タイルボタンリスト"), SerializeField]
    public List<TileBtnCtrl> tileBtns = new List<TileBtnCtrl>();
    [Tooltip("地形スプライト(水・地面・階段・ドア・ポータル)"), SerializeField]
    public List<Sprite> gndSprs = new List<Sprite>();
    [Tooltip("草スプライト(草の種類順)"), SerializeField]
    public List<Sprite> grassSprs = new List<Sprite>();
    [Tooltip("敵の攻撃エフェクトの表示時間"), SerializeField]
    public float atkFxTime = 0.3f;

    private int clmNum = 7;

    void Start()
    {
        for (int i = 0; i < tileBtns.Count; i++)
        {
            tileBtns[i].tileID = i;
            tileBtns[i].OnClick.Subscribe(x => DngnMgr.Instance.tileClicked(x));
            tileBtns[i].OnDropRx.Subscribe(x =>
            {
                if (!PlayerMgr.Instance.HasDragItem) return;

                var tItem = PlayerMgr.Instance.getDragItem();
                // An item that was used or placed leaves the inventory or the container.
                if (DngnMgr.Instance.itemDropped(tItem, x))
                {
                    // A container that leaves is no longer shown in the container panel.
                    if (PlayerMgr.Instance.cntnPnl.checkCntnItem(tItem))
                    {
                        PlayerMgr.Instance.cntnPnl.closePnl();
                    }
                    switch (tItem.invType)
                    {
                        case InvType.inv:
                            PlayerMgr.Instance.removeItemFromInv(tItem);
                            break;
                        case InvType.cntn:
                            PlayerMgr.Instance.cntnPnl.removeItemFromCntn(tItem);
                            break;
                    }
                }
                PlayerMgr.Instance.dragDone();
                PlayerMgr.Instance.updateInvBtns();
            });
        }
    }

    public int tGetClmNum()
    {
        return clmNum;
    }

    public void initPnl()
    {
        for (int i = 0; i < tileBtns.Count; i++)
        {
            tileBtns[i].initBtn();
        }
    }

    // updateTileByID sets every part of a tile, so nothing of the last floor stays.
    public void setPnl(List<TileAttr> tiles)
    {
        updateAllTiles(tiles);
    }

    public void updateAllTiles(List<TileAttr> tiles)
    {
        for (int i = 0; i < tiles.Count; i++)
        {
            updateTileByID(i, tiles[i]);
        }
    }

    /// <summary>
    /// Grass hides the item, the enemy, a stair and a door under it, unless a scan has made that
    /// kind visible.
    /// </summary>
    public void updateTileByID(int tileID, TileAttr tile)
    {
        var tBtn = tileBtns[tileID];
        var tDngn = DngnMgr.Instance;

        int tGnd = tile.gnd;
        if (tile.HasGrass && ((tile.HasStair && !tDngn.StairIsVisible) || (tile.HasDoor && !tDngn.DoorIsVisible)))
        {
            tGnd = (int)GroundType.ground;
        }
        tBtn.gndImg.sprite = gndSprs[tGnd - (int)GroundType.water];

        tBtn.grassImg.gameObject.SetActive(tile.HasGrass);
        if (tile.HasGrass)
        {
            tBtn.grassImg.sprite = grassSprs[Mathf.Clamp(tile.grs, 1, grassSprs.Count) - 1];
        }

        bool tShowItem = tile.HasObj && (!tile.HasGrass || tDngn.ItemIsVisible);
        tBtn.itemImg.gameObject.SetActive(tShowItem);
        if (tShowItem)
        {
            tBtn.itemImg.sprite = DBMgr.Instance.getAssetSpr(tile.getObj().SprID);
        }

        bool tShowEnemy = tile.EnemyIsAlive && (!tile.HasGrass || tDngn.EnemyIsVisible);
        tBtn.enemyImg.gameObject.SetActive(tShowEnemy);
        tBtn.enemyTMP.SetText(tShowEnemy ? tile.getEnemy().getWaitTimeStr() : string.Empty);
        if (tShowEnemy)
        {
            tBtn.enemyImg.sprite = DBMgr.Instance.getAssetSpr(tile.getEnemy().sprID);
        }
    }

    public void animEnemyOnTileByID(int tileID)
    {
        ViewMgr.Instance.tShowForTime(tileBtns[tileID].atkFxImg.gameObject, atkFxTime);
    }

    [ContextMenu("ResetInspector")]
    public void resetInspector()
    {
        GameMgr.tSetAllChildToList(tileBtnParent, tileBtns);
    }
}
