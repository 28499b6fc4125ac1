/*
 * Bundles the two Zenject swim signals for injection: the start signal carries two ints and the
 * end signal one.
 */
using Zenject;

namespace Survival.GlobalMap
{
	public class GlobalMapSignals
	{
		public StartSwimSingal StartSwim;
		public EndSwimSignal EndSwim;

		public GlobalMapSignals(StartSwimSingal startSwim, EndSwimSignal endSwim)
		{
			StartSwim = startSwim;
			EndSwim = endSwim;
		}

		public class StartSwimSingal : Signal<int,int,StartSwimSingal>{}
		public class EndSwimSignal : Signal<int,EndSwimSignal>{}
	}
}
