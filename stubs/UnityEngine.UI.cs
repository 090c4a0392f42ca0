// Stand-in for the engine's UI module (namespace UnityEngine.UI): the Image, Button and Slider
// components that the scripts use, holding their state without drawing it.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Button : MonoBehaviour, IPointerClickHandler
    {
        public event Action clicked;

        public void OnPointerClick(PointerEventData ped)
        {
            if (clicked != null) clicked();
        }
    }

    public class Slider : MonoBehaviour
    {
        public float value;
        public float maxValue = 1f;
    }
}
