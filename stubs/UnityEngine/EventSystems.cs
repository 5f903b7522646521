// Stand-in for UnityEngine.EventSystems: EventSystem, pointer event data and handler interfaces, plus
// PointerInput, the player's way to move the pointer onto UI objects and press/click them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
        private void OnEnable() => current = this;
        private void OnDisable() { if (current == this) current = null; }
        public bool IsPointerOverGameObject() => PointerInput.Hittable(PointerInput.Over);
    }

    public class PointerEventData
    {
        public enum InputButton { Left, Right, Middle }
        public PointerEventData(EventSystem eventSystem) { }
        public InputButton button { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    // Not a Unity type: delivers pointer events the way the EventSystem's raycast would, for the player.
    public static class PointerInput
    {
        private static List<GameObject> _hovered = new List<GameObject>();

        // The UI object under the pointer (null when the pointer is over the world).
        public static GameObject Over { get; private set; }

        // Whether a UI raycast can hit the object: active, not scaled to nothing, its canvases enabled, no parent group blocking
        // raycasts, and a raycast-target graphic in it (objects with no graphic at all count as hit).
        public static bool Hittable(GameObject go)
        {
            if (go == null || !go.activeInHierarchy || go.transform.lossyScale.x == 0 || go.transform.lossyScale.y == 0) return false;
            for (var t = go.transform; t != null; t = t.parent)
            {
                if (t.GetComponents<CanvasGroup>().Any(g => g.enabled && !g.blocksRaycasts)) return false;
                if (t.GetComponents<Canvas>().Any(c => !c.enabled)) return false;
            }
            var gs = go.GetComponentsInChildren<UI.Graphic>();
            return gs.Length == 0 || gs.Any(g => g.enabled && g.raycastTarget);
        }

        // Moves the pointer onto go (exit/enter as the hierarchy changes); false when go can't be hit.
        public static bool Enter(GameObject go)
        {
            var hit = Hittable(go);
            Move(hit ? go : null);
            return hit;
        }

        public static void Exit() => Move(null);

        public static bool Down(GameObject go, PointerEventData.InputButton button = PointerEventData.InputButton.Left)
        {
            if (!Enter(go)) return false;
            Hierarchy<IPointerDownHandler>(go, h => h.OnPointerDown(Data(button)));
            return true;
        }

        // The click after the release: pointer onto go, then click on the first object up the hierarchy that handles it.
        public static bool Click(GameObject go, PointerEventData.InputButton button)
        {
            if (!Enter(go)) return false;
            Hierarchy<IPointerClickHandler>(go, h => h.OnPointerClick(Data(button)));
            return true;
        }

        private static PointerEventData Data(PointerEventData.InputButton button) =>
            new PointerEventData(EventSystem.current) { button = button };

        private static void Move(GameObject go)
        {
            var chain = new List<GameObject>();
            for (var t = go == null ? null : go.transform; t != null; t = t.parent) chain.Add(t.gameObject);
            var data = Data(PointerEventData.InputButton.Left);
            foreach (var g in _hovered.Where(h => h != null && !chain.Contains(h)).ToList()) Send<IPointerExitHandler>(g, h => h.OnPointerExit(data));
            var entered = chain.Where(c => !_hovered.Contains(c)).ToList();
            _hovered = chain;
            Over = go;
            foreach (var g in entered) Send<IPointerEnterHandler>(g, h => h.OnPointerEnter(data));
        }

        private static bool Send<T>(GameObject go, Action<T> call)
        {
            var targets = go.GetComponents<T>().Where(c => !(c is Behaviour b) || b.isActiveAndEnabled).ToList();
            foreach (var t in targets) call(t);
            return targets.Count > 0;
        }

        private static void Hierarchy<T>(GameObject go, Action<T> call)
        {
            for (var t = go.transform; t != null; t = t.parent)
                if (Send(t.gameObject, call)) return;
        }
    }
}
