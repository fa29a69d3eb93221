/*
 * Hub of UI-facing events such as score, coin and lives changes and upgrade button clicks, held as
 * Action fields that are null until a listener subscribes.
 */
using System;
using UnityEngine;

namespace NordeTix
{
    public class GameUiEventManager : Logic.JuicyManager<GameUiEventManager>
    {
        public Action<int> OnScoreChanged;
        public Action<int> OnHighScoreChanged;
        public Action<int> OnCoinsChanged;
        public Action<int> OnCurrentMatchCoinsChanged;
        public Action<int, bool> OnLivesChanged;
        public Action OnHighScoreReached;

        public Action OnUpgradePaintballWeaponSpeedClicked;
        public Action OnUpgradePaintballWeaponBurstClicked;
    }
}
