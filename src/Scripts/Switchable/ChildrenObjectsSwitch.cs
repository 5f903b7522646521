/*
 * Shows or hides a fixed list of child objects together, with ActiveState toggled only by
 * SwitchActiveState and DisableOnSelect set on in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GeneralSystems.Switchable
{
    public class ChildrenObjectsSwitch : MonoBehaviour, ISwitchable
    {
        [SerializeField] private List<GameObject> childrenObjects;

        public bool ActiveState { get; set; }
        public bool DisableOnSelect { get; set; }

        private void Awake()
        {
            DisableOnSelect = true;
        }

        public void SwitchActiveState()
        {
            ActiveState = !ActiveState;

            ChangePanelsState(ActiveState);
        }

        /// <summary>
        /// TurnOff and TurnOn change visibility but leave ActiveState unchanged.
        /// </summary>
        public void TurnOff()
        {
            ChangePanelsState(false);
        }

        public void TurnOn()
        {
            ChangePanelsState(true);
        }

        private void ChangePanelsState(bool activeState)
        {
            foreach (GameObject child in childrenObjects)
            {
                child.SetActive(activeState);
            }
        }
    }
}
