/*
 * A UI point that adds itself to the shared line drawer when it is pressed or when the pointer
 * enters it; Awake caches its anchored position in coords.
 */
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.EventSystems;

namespace BluePrint
{
    public class BlueprintPoint : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler
    {
        public Vector2 coords;
        private void Awake()
        {
            coords = GetComponent<RectTransform>().anchoredPosition;
        }

        public async void OnPointerDown(PointerEventData eventData)
        {
            // Defers the add to a later continuation instead of running it inside the event
            // callback.
            await Task.Yield();
            LineDrawer.instance.AddPoint(this, false);
        }

        public async void OnPointerEnter(PointerEventData eventData)
        {
            await Task.Yield();
            LineDrawer.instance.AddPoint(this, false);
        }
    }
}
