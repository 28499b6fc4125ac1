/*
 * Consumes one unit from an inventory cell when its item is food, water or a consumable. It fires
 * the Consume signal and plays the consume sound. If the item's OnConsume settings ask for
 * removal, it also counts a use statistic, takes one unit from the cell and puts any replacement
 * item into the stack container.
 */
using Containers.Controllers;
using Containers.Models;
using Other;
using Statistics.Signals;
using Things.Enums;
using Things.Models;
using Survival.Signals;

namespace Survival.Windows
{
    public class Consumator
    {
        private readonly AudioPlayer _audioPlayer;
        private readonly StackContainer _container;
        private readonly Consume _consume;
        private readonly StatisticsInc _statisticsInc;

        public Consumator(StackContainer container, Consume consume, StatisticsInc statisticsInc, AudioPlayer audioPlayer)
        {
            _container = container;
            _consume = consume;
            _statisticsInc = statisticsInc;
            _audioPlayer = audioPlayer;
        }

        public bool Consumable(Item item)
        {
            return item != null && (item.Kind == ThingClass.Food || item.Kind == ThingClass.Consumable || item.Kind == ThingClass.Water);
        }

        public void Consume(Cell cell)
        {
            if (cell == null)
            {
                return;
            }

            Item item = cell.Thing;
            if (item == null)
            {
                return;
            }

            // Apply runs first and has already fired the signal and sound; Remove only gates the
            // statistic, the decrement and the replacement, so an item with Remove set to false is
            // consumed but stays in the cell.
            if (Apply(item) && item.OnConsume.Remove)
            {
                _statisticsInc.Fire("item.use." + item.Uid.Uid);

                cell.Remove(1);
                if (!string.IsNullOrEmpty(item.OnConsume.Replacement))
                {
                    // The replacement goes into the container, not back into the same cell.
                    _container.Put(new ThingType(item.OnConsume.Replacement), 1);
                }
            }
        }

        private bool Apply(Item item)
        {
            if (!Consumable(item))
            {
                return false;
            }

            _consume.Fire(item);
            _audioPlayer.PlayConsume();

            return true;
        }
    }
}
