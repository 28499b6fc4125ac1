/*
 * Characteristic store keyed by string uid: an info dump, lookup, change and add, plus Save, Load
 * and New.
 */
namespace Survival.Scales.Interfaces
{
    public interface ICharacteristicManager
    {
        string GetAllInfo();
        ICharacteristic GetCharacteristic(string uid);
        void Change(string uid, ChangesData data);
        void AddCharacteristic(string uid, int value);
        void Save();
        void Load();
        void New();
    }
}
