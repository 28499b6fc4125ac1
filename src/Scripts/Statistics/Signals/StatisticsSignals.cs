/*
 * Declares the Zenject signal types that carry statistic keys, values and aggregated entries to
 * and from StatisticsManager.
 */
using Statistics.Models;
using Zenject;

namespace Statistics.Signals
{
	public class StatisticsAdd : Signal<string, double, StatisticsAdd>{}
	public class StatisticsInc : Signal<string, StatisticsInc>{}

	public class StatisticsChange : Signal<string, StatisticsChange>{}
	public class StatisticsHappened : Signal<string,int, StatisticsHappened>{}
	public class StatisticEvent : Signal<string, StatisticEntry, StatisticEvent>{}
}
