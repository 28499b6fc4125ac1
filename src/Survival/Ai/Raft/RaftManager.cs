/*
 * Raft-specific vehicle manager with no behaviour beyond what VehicleManager provides.
 */
using Survival.Ai.Vehicles;

namespace Survival.Ai.Raft
{
	public class RaftManager : VehicleManager
	{
	}
}
