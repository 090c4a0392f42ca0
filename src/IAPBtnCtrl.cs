/*
 * Writes the given string into the button text.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class IAPBtnCtrl : MonoBehaviour
{
    [Tooltip("アイテムテキスト"), SerializeField]
    public TextMeshProUGUI iapTMP;

    public void setBtn(string iap)
    {
        iapTMP.SetText(iap);
    }
}
