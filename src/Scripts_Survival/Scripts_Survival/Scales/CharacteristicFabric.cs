/*
 * Builds a characteristic from its data: a plain value when NotRange is set, otherwise a scale.
 * Only the scale receives the OnChanged callback; the plain value gets just the uid and the
 * starting value.
 */
using System;

using Survival.Scales.Characteristics;
using Survival.Scales.DataBase;
using Survival.Scales.Interfaces;


namespace Survival.Scales
{
    public class CharacteristicFabric
    {
        public ICharacteristic Create(CharacteristicData data, Action<string> OnChanged)
        {
            ICharacteristic characteristic;
            if (data.NotRange)
            {
                characteristic = new CharacteristicValue(data.Uid, data.Value);
            }
            else
            {
                characteristic = new CharacteristicScale(data, OnChanged);
            }

            return characteristic;
        }
    }
}
