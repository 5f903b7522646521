/*
 * Makes the Workshop tabs exclusive. Any tab's selection event recolours every listed tab, white
 * for the chosen one and inactiveColor for the rest, and shows only the chosen tab's view.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Steam.Workshop
{
    public class WorkshopUI : MonoBehaviour
    {
        [SerializeField] private List<TabButton> allButtons = new List<TabButton>();
        [SerializeField] private Color inactiveColor;

        private void Awake()
        {
            foreach (var button in allButtons)
                button.OnTabButtonSelected += SelectButton;
        }

        private void SelectButton(TabButton selectedButton, GameObject selectedView)
        {
            foreach (var button in allButtons)
            {
                var isSelected = selectedButton == button;
                button.SetButtonColor(isSelected ? Color.white : inactiveColor);
                button.SetViewActive(isSelected);
            }
        }
    }
}
