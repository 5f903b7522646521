/*
 * A tab that also fades the open button's label to an active or a disabled colour over a quarter
 * second as its view is shown or hidden.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace UI.CustomElements.Tabs.SettingsTabs
{
    public class SettingsTab : BaseTab
    {
        [SerializeField] private Color activeTabColor;
        [SerializeField] private Color disabledTabColor;

        private const float TWEEN_TIME = 0.25f;
        
        private TextMeshProUGUI _textField;
        
        protected override void Awake()
        {
            base.Awake();
            _textField = openButton.GetComponentInChildren<TextMeshProUGUI>();
        }

        protected override void ShowView()
        {
            base.ShowView();
            // Stopping any running colour tween first keeps a quick open-then-close from leaving
            // two tweens fighting over the label.
            _textField.DOKill();
            _textField.DOColor(activeTabColor, TWEEN_TIME);
        }

        protected override void HideView()
        {
            base.HideView();
            _textField.DOKill();
            _textField.DOColor(disabledTabColor, TWEEN_TIME);
        }
        
    }
}
