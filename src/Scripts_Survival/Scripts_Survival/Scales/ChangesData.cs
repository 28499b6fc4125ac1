/*
 * Carries one characteristic change: an effect type, a goal, an integer amount and an optional
 * source label that defaults to empty. CharacteristicValue.Change reads only the amount.
 */
using Acme.Gui.Signals;
using Survival.Scales.DataBase;


namespace Survival.Scales
{
    public class ChangesData
    {
        public string Source;
        public Survival.Scales.DataBase.EffectType Type;
        public int Goal;
        public int Value;

        public ChangesData( Survival.Scales.DataBase.EffectType type, int goal, int value, string source = "")
        {
            Source = source;
            Type = type;
            Goal = goal;
            Value = value;
        }
    }
}
