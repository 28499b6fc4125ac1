using System;
using Survival.Scales.Interfaces;

namespace Survival.Scales
{
    /// <summary>
    /// Implements ICharacteristicManager with every member throwing NotImplementedException, so any
    /// call fails; it only fits a binding whose manager is never actually used.
    /// </summary>
    public class CharacteristicsManagerMock : ICharacteristicManager
    {
        public string GetAllInfo()
        {
            throw new NotImplementedException();
        }

        public ICharacteristic GetCharacteristic(string uid)
        {
            throw new NotImplementedException();
        }

        public void Change(string uid, ChangesData data)
        {
            throw new NotImplementedException();
        }

        public void AddCharacteristic(string uid, int value)
        {
            throw new NotImplementedException();
        }

        public void Save()
        {
            throw new NotImplementedException();
        }

        public void Load()
        {
            throw new NotImplementedException();
        }

        public void New()
        {
            throw new NotImplementedException();
        }
    }
}
