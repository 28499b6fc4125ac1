/*
 * Schedules local notifications whose title is the application's product name and whose text is a
 * localized string from the LocalPush table, keyed by a push index that is either given or chosen
 * at random below Settings.PushCount. Some paths only schedule when the current hour falls inside
 * the Settings window from MinHour to MaxHour inclusive. Ids and delays pass through to
 * LocalPushController.
 */
using System;
using Acme.Localization.Controllers;
using UnityEngine;
using Random = System.Random;

namespace Push.Local
{
    public class LocalPushManager
    {
        /// <summary>
        /// Inspector-edited values bound by LocalPushSettingsInstaller; MinHour and MaxHour bound
        /// the allowed hours inclusively, and PushCount is the number of localized push texts to
        /// pick from.
        /// </summary>
        [Serializable]
        public class Settings
        {
            [Header("Прайм-тайм")]
            [SerializeField] public int MaxHour;
            [SerializeField] public int MinHour;
            [Header("Количество случайных пушей")]
            [SerializeField] public int PushCount;
            [Header("Индекс пуша для путешествия на остров")]
            [SerializeField] public int JourneyPushIndex;
        }
        
        private readonly LocalPushController _controller;
        private readonly LocalizationManager _localizationManager;
        private readonly Settings _settings;
        
        public LocalPushManager(Settings settings, LocalPushController controller, LocalizationManager localizationManager)
        {
            _controller = controller;
            _localizationManager = localizationManager;
            _settings = settings;
        }
        
        public void CreatePushByIndex(int id, int pushIndex, long delay)
        {
            // Cancelling the id first means a new push replaces any earlier one scheduled under
            // the same id.
            _controller.CancelPush(id);
            _controller.SendPush(id, Application.productName, _localizationManager.Get("LocalPush", pushIndex.ToString()), delay);
        }

        public void CreateRandomPush(int id, long delay)
        {
            Random rng = new Random();
            // Random.Next gives an index from 0 to PushCount - 1; PushCount 0 gives 0, and a
            // negative value throws.
            var pushIndex = rng.Next(_settings.PushCount);
            CreatePushByIndex(id, pushIndex, delay);
        }

        public void CreateRandomPushInHour(int id, int hour)
        {
            // The prime-time check uses the current hour, not the target hour.
            if (CheckPrimeTimeInHour())
            {
                Random rng = new Random();
                var pushIndex = rng.Next(_settings.PushCount);
                _controller.SendPushInHour(id, Application.productName, _localizationManager.Get("LocalPush", pushIndex.ToString()), hour);
            }
        }

        public void SendPushOnceDay()
        {
            if(!CheckPrimeTimeInHour()) return;
            
            Random rng = new Random();
            var pushIndex = rng.Next(_settings.PushCount);
            Debug.Log("[Raft] create push " + pushIndex);
            // Uses id 500 and a delay of 86400, which is 60 * 60 * 24, so repeated calls keep only
            // one daily push.
            CreatePushByIndex(500, pushIndex, 1 * 60 * 60 * 24);
        }

        public void CancelPush(int id)
        {
            _controller.CancelPush(id);
        }

        public void CancelAllPush()
        {
            _controller.CancelAllPush();
        }

        private bool CheckPrimeTime(long delay)
        {
            // Treats delay as minutes and tests the hour of now plus that delay against the same
            // inclusive window.
            var fireTime = DateTime.Now.AddMinutes(delay);
            return fireTime.Hour <= _settings.MaxHour && fireTime.Hour >= _settings.MinHour;
        }

        private bool CheckPrimeTimeInHour()
        {
            var currentTime = DateTime.Now.Hour;
            return currentTime <= _settings.MaxHour && currentTime >= _settings.MinHour;
        }
    }
}
