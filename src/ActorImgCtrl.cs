using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The character's image.
/// </summary>
public class ActorImgCtrl : MonoBehaviour
{
    [Tooltip("キャラクターイメージ"), SerializeField]
    public Image actorImg;

    // Element 0 of the character's sprites is the standing image.
    public void setSpr(List<Sprite> sprs)
    {
        actorImg.sprite = sprs[0];
    }
}
