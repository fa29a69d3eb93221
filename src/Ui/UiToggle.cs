/*
 * Keeps an on/off flag in step with a button: each click flips the flag, swaps the image's sprite
 * and passes the new state to the bound callback, while Start wires the click and draws the first
 * sprite.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace NordeTix.Ui {
    [RequireComponent(typeof(UiButton))]
    public class UiToggle : MonoBehaviour {
        [SerializeField] private UiButton button;
        [SerializeField] private Image image;
        [SerializeField] private Sprite toggleOnSprite;
        [SerializeField] private Sprite toggleOffSprite;
        
        [SerializeField] private bool isOn = true;
        
        public bool IsOn {
            get => isOn;
            // A different value goes through OnToggle, so the callback fires for code-driven
            // changes too; an equal value does nothing.
            set {
                if (value != isOn)
                    OnToggle();
            }
        }
        
        private Action<bool> onToggleCallback;
        /// <summary>
        /// Only one callback is held, so a later bind replaces the earlier one.
        /// </summary>
        public void BindEvent(Action<bool> onToggleCallback) => this.onToggleCallback = onToggleCallback;

        private void Start() {
            button.BindEvent(OnToggle);
            Refresh();
        }

        private void OnToggle() {
            isOn = !isOn;
            Refresh();
            onToggleCallback?.Invoke(isOn);
        }

        private void Refresh() => image.sprite = isOn ? toggleOnSprite : toggleOffSprite;
    }
}
