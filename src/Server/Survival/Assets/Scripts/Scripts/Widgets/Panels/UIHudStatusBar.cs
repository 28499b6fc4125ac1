using System;
using System.Linq;
using Acme.Gui.Abstractions;
using DefaultNamespace.ModernShop;
using DefaultNamespace.ModernShop.Other;
using DG.Tweening;
using Save;
using Survival.Models;
using Survival.Scales.Interfaces;
using Survival.Views.UIPanels;
using Survival.Widgets.Enums;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Object = UnityEngine.Object;

namespace Survival.Views.Panels
{
    public class UIHudStatusBar
        : AbstractPanel
    {
        [SerializeField] private Image _expirience;
        [SerializeField] private Text _level;
        [SerializeField] private UIExpiriencePanel _expiriencePanel;
        [SerializeField] private UIStatus[] _uiStatus;
        [SerializeField] private UISimpleButton _restoreHunger;
        [SerializeField] private UISimpleButton _restoreThirst;
        [SerializeField] private UISimpleButton _restoreHealth;
        [SerializeField] private UISimpleButton[] _banks;
        [SerializeField] private Text _processesText;
        [SerializeField] private Text _dublons;
        [SerializeField] private Text _ratingValue;
        [SerializeField] private UISimpleButton _processesButton;
        [SerializeField] private RedMarkerShop _redMarkedShop;

        [SerializeField]
        private GameObject _processes;

        [SerializeField] 
        private GameObject _statuses;

        private Coroutine _routine;
        private bool _onListen;
        private float _prevSize;
        private bool _isPlayerScreen;
        
        private Text _valueRestoreHunger;
        private Text _valueRestoreThirst;
        private Text _valueRestoreHealth;
        private int _refreshPause;

        private void Awake()
        {
            transform.Find("Statusbar/Money/ModernShopButton").gameObject.SetActive(false);
            transform.Find("Statusbar/Money/Status/Background/ButtonIcon").gameObject.SetActive(false);
#if UNITY_WEBGL
            _statuses.SetActive(false);
            return;
#endif
            if (SaveGameManager.SandboxEnabled)
            {
                _statuses.SetActive(false);
                return;
            }

            _statuses.SetActive(true);
            
            ShowStatus("Thirst");
            ShowStatus("Hunger");
        }

        public void ListenButtonProcesses(Action onShowProcesses, Action onBank, Action onBankMoney)
        {
            if (_onListen)
                return;
            _processesButton.Listen(onShowProcesses);
            _banks[0].Listen(onBankMoney);
            _banks[0].enabled = false;
            _banks[1].Listen(onBank);
            _onListen = true;
        }

        public void Refresh(PlayerStatus status, int rating, bool isPause, bool isPlayerScreen)
        {
            _refreshPause++;
            if (_refreshPause < 5)
                return;
            
            _refreshPause = 0;
            _isPlayerScreen = isPlayerScreen;
            ShowHealthBonus(isPause, status.Health.Value, status.Health.Maximum, status.Health.Regenerate);
            SetStatus(status.Health);
            SetStatus(status.Thirst);
            SetStatus(status.Hunger);
            SetRegenerateValue(status);
            SetRating(rating);
            ShowShopRedMark(RedMarkerForModernShopManager.ScoreMarked);
        }
        
        private void ShowShopRedMark(int marked)
            =>_redMarkedShop.Show(-1);

        
        private void SetRegenerateValue(PlayerStatus status)
        {
            if(_valueRestoreThirst == null)
                _valueRestoreThirst = _restoreThirst.GetComponentInChildren<Text>(true);
            _valueRestoreThirst.text = "+" + status.Thirst.Regenerate;
            
            if(_valueRestoreHunger == null)
                _valueRestoreHunger = _restoreHunger.GetComponentInChildren<Text>(true);
            _valueRestoreHunger.text = "+" + status.Hunger.Regenerate;
            
            if(_valueRestoreHealth == null)
                _valueRestoreHealth = _restoreHealth.GetComponentInChildren<Text>(true);
            _valueRestoreHealth.text = "+" + status.Health.Regenerate;
        }

        public void ShowHealthBonus(bool isPause, int value, int max, int amountHealthBonus)
        {
            float size = value;
            size /= max;
            _restoreHealth.gameObject.SetActive(size < 0.75f && amountHealthBonus > 0 && !isPause);
            _restoreHealth.gameObject.SetActive(false);
        }

        private void SetStatus(IStatus status)
        {
            UIStatus uiStatus = _uiStatus.SingleOrDefault(f => f.Uid == status.Uid);
            if (uiStatus != null)
                uiStatus.SetValue(status.Value, status.Maximum, _isPlayerScreen);
        }

        private void SetRating(int rating)
        {
            _ratingValue.text = rating.ToString();
        }

        public void Listen(Action<RestoringType, UISimpleButton> onButton)
        {
            _restoreHunger.Listen(() => onButton(RestoringType.Hunger, _restoreHunger));
            _restoreThirst.Listen(() => onButton(RestoringType.Thirst, _restoreThirst));
            _restoreHealth.Listen(() => onButton(RestoringType.Health, _restoreHealth));
            _expiriencePanel.Listen();
        }
        public override void Unlisten()
        {
            _restoreHunger.Unlisten();
            _restoreThirst.Unlisten();
            if (_routine != null && gameObject != null)
                StopCoroutine(_routine);
            _expiriencePanel.Unlisten();
        }

        public void HungerRestoringActive(bool active)
        {
            active = false;
            if (_restoreHunger.gameObject.activeInHierarchy == active)
                return;
            _restoreHunger.gameObject.SetActive(active);
        }
        public void ThirstRestoringActive(bool active)
        {
            active = false;
            if (_restoreThirst.gameObject.activeInHierarchy == active)
                return;
            _restoreThirst.gameObject.SetActive(active);
        }

        public void HealthRestoringActive(bool active)
        {
            active = false;
            if (_restoreHealth.gameObject.activeInHierarchy == active)
                return;
            _restoreHealth.gameObject.SetActive(active);
        }


        public void ThirstRestoringLocked()
        {
            if (_restoreThirst == null) return;
            var parrent = _restoreThirst.transform.parent;
            if (parrent == null) 
            { Debug.LogErrorFormat("[{0}] ThirstRestoringLocked| parrent == null", GetType()); return; }
            parrent.DOKill(true);
            parrent.DOShakePosition(2, 10, 10, 90, false, true);
        }

        public void HungerRestoringLocked()
        {
            _restoreHunger.transform.parent.DOKill(true);
            _restoreHunger.transform.parent.DOShakePosition(2, 10, 10, 90, false, true);
        }
        
        public void ShowExpirience(string amount)
        {
            _expiriencePanel.Show(amount);
        }

        public void SetLevel(int level)
        {
            _level.text = level.ToString();
        }

        public void SetProgress(float value)
        {
            _expirience.fillAmount = value;
        }

        public void SetProcesses(int current, int max)
        {
            if (_processesText == null)
                return;
            _processesText.text = $"{current}/{max}";
        }

        public void SetDublons(int count)
        {
            _dublons.text = count.ToString();
        }

        public void ShowStatus(string uid)
        {
            UIStatus status = _uiStatus.SingleOrDefault(f => f.Uid == uid);
            if (status == null)
                return;
            status.Show();
        }

        public void HideStatus(string uid)
        {
            UIStatus status = _uiStatus.SingleOrDefault(f => f.Uid == uid);
            if (status == null)
                return;
            status.Hide();
        }
    }
}
