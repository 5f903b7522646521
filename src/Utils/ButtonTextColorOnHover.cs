/*
 * Fades a text label to the hover colour when the pointer enters and back to the default colour
 * when it leaves, over a quarter second each time. DOKill first stops any half-finished fade, so
 * the new fade starts from the colour currently shown.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Utils
{
    public class ButtonTextColorOnHover : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        private const float TWEEN_TIME = .25f;
        
        [SerializeField]
        private Color hoverColor;
        [SerializeField]
        private Color defaultColor;
    
        [SerializeField]
        private TextMeshProUGUI text;

        public void OnPointerEnter(PointerEventData eventData)
        {
            text.DOKill();
            text.DOColor(hoverColor, TWEEN_TIME);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            text.DOKill();
            text.DOColor(defaultColor, TWEEN_TIME);
        }
    }
}
