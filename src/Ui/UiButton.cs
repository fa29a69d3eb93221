using System;
using UnityEngine.UI;

namespace NordeTix.Ui {
    /// <summary>
    /// A Button whose click calls the one callback bound last.
    /// </summary>
    public class UiButton : Button {
        private Action onClickCallback;

        public void BindEvent(Action onClickCallback) => this.onClickCallback = onClickCallback;

        protected override void Awake() {
            base.Awake();
            onClick.AddListener(() => onClickCallback?.Invoke());
        }
    }
}
