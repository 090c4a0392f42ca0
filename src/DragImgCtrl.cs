/*
 * Sets the sprite and text of the drag image.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DragImgCtrl : MonoBehaviour
{
    [Tooltip("ドラッグイメージ"), SerializeField]
    public Image dragImg;
    [Tooltip("ドラッグテキスト"), SerializeField]
    public TextMeshProUGUI dragTMP;

    public void setDragImg(Sprite spr, string str)
    {
        dragImg.sprite = spr;
        dragTMP.SetText(str);
    }
}
