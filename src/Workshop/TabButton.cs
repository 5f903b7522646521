/*
 * A tab button that, on click, raises OnTabButtonSelected with itself and its view. It never
 * restyles itself; the listener calls SetButtonColor and SetViewActive.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Steam.Workshop
{
    public class TabButton : MonoBehaviour
    {
        [SerializeField] private Button button;
        [SerializeField] private TextMeshProUGUI text;
        [SerializeField] private GameObject view;
        public event Action<TabButton, GameObject> OnTabButtonSelected;

        private void Awake()
        {
            button.onClick.AddListener(SelectButton);
        }

        private void SelectButton()
        {
            OnTabButtonSelected?.Invoke(this, view);
        }

        public void SetButtonColor(Color color)
        {
            text.color = color;
        }

        public void SetViewActive(bool activeState)
        {
            view.SetActive(activeState);
        }
    }
}
