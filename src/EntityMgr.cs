using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Shows the image of the item being dragged and moves it with the pointer.
/// </summary>
public class EntityMgr : SingletonMonoBehaviour<EntityMgr>
{
    [Tooltip("ドラッグイメージ"), SerializeField]
    public DragImgCtrl drgImg;

    public void createDrgItem(int sprID, string name, PointerEventData ped)
    {
        drgImg.setDragImg(DBMgr.Instance.getAssetSpr(sprID), name);
        drgImg.gameObject.SetActive(true);
        moveDrgItem(ped);
    }

    public void moveDrgItem(PointerEventData ped)
    {
        drgImg.transform.position = ped.position;
    }

    public void destroyDrgItem()
    {
        drgImg.gameObject.SetActive(false);
    }
}
