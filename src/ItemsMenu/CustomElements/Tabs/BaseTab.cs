/*
 * Defines a tab made of an open button, a close button and a view object, plus a controller that
 * keeps only the most recently opened of its listed tabs open. Each tab shows or hides its view
 * and raises an event carrying itself. The controller listens to every tab it holds at Awake and,
 * when one opens, calls CloseTab on all the others. Subclasses change how a view appears by
 * overriding ShowView and HideView.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UI.CustomElements.Tabs
{
    public class BaseTab : MonoBehaviour
    {
        [SerializeField] protected Button openButton;
        [SerializeField] protected Button closeButton;
        [SerializeField] protected GameObject tabView;
        
        private bool _isTabOpened;

        public event Action<BaseTab> OnTabOpened;
        public event Action<BaseTab> OnTabClosed;
        
        protected virtual void Awake()
        {
            openButton?.onClick.AddListener(OpenTab);
            closeButton?.onClick.AddListener(CloseTab);
            // The view starts hidden, and this goes through tabView directly rather than HideView,
            // so overrides of HideView do not run during Awake.
            tabView.SetActive(false);
        }

        private void Update()
        {
        }

        public virtual void OpenTab()
        {
            _isTabOpened = true;
            ShowView();
            OnTabOpened?.Invoke(this);
        }

        public virtual void CloseTab()
        {
            _isTabOpened = false;
            HideView();
            OnTabClosed?.Invoke(this);
        }

        protected virtual void ShowView()
        {
            tabView.SetActive(true);
        }

        protected virtual void HideView()
        {
            tabView.SetActive(false);
        }
    }
    
    public class BaseTabController : MonoBehaviour
    {
        [SerializeField] protected List<BaseTab> tabs = new List<BaseTab>();
        
        protected virtual void Awake()
        {
            foreach (BaseTab tab in tabs)
            {
                // Only tabs in the list at Awake are subscribed, so tabs added later will not
                // close the others when opened.
                tab.OnTabOpened += OnTabOpened;
                tab.OnTabClosed += OnTabClosed;
            }
        }

        protected virtual void OnTabOpened(BaseTab selectedTab)
        {
            CloseOtherTabs(selectedTab);
        }

        protected virtual void OnTabClosed(BaseTab selectedTab)
        {
        }

        protected virtual void CloseAllTabs()
        {
            foreach (BaseTab tab in tabs)
            {
                tab.CloseTab();
            }
        }

        protected virtual void CloseOtherTabs(BaseTab selectedTab)
        {
            // CloseTab is called even on tabs that are already closed, so each of them raises
            // OnTabClosed again.
            foreach (BaseTab tab in tabs.Where(tab => tab != selectedTab))
            {
                tab.CloseTab();
            }
        }
        
        protected virtual void OnDestroy()
        {
            foreach (BaseTab tab in tabs)
            {
                tab.OnTabOpened -= OnTabOpened;
                tab.OnTabClosed -= OnTabClosed;
            }
        }
    }
}
