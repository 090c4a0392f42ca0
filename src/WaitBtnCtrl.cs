using System;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Wait button: a press waits one turn, and while it is held one more turn is waited each
/// interval. OnLongPressed gives the number of turns waited so far in this press.
/// </summary>
public class WaitBtnCtrl : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    [Tooltip("長押し中に1ターン待機する間隔(秒)"), SerializeField]
    public float interval = 0.5f;

    private Subject<int> onLongPressedSbj = new Subject<int>();
    private bool isPressed;
    private int waitNum;
    private float crntTime;

    public IObservable<int> OnLongPressed { get { return onLongPressedSbj; } }

    public void OnPointerDown(PointerEventData ped)
    {
        isPressed = true;
        waitNum = 1;
        crntTime = 0;
        onLongPressedSbj.OnNext(waitNum);
    }

    public void OnPointerUp(PointerEventData ped)
    {
        isPressed = false;
    }

    void Update()
    {
        if (!isPressed) return;

        crntTime += Time.deltaTime;
        while (crntTime >= interval)
        {
            crntTime -= interval;
            waitNum++;
            onLongPressedSbj.OnNext(waitNum);
        }
    }
}
