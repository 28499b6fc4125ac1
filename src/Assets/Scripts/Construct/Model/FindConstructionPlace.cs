/*
 * Zenject signal that carries a construction uid string to its listeners.
 */
using Zenject;

namespace Construct.Model
{
	public class FindConstructionPlace : Signal<string, FindConstructionPlace>
	{
	}
}
