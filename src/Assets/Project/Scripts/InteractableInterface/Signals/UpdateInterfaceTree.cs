/*
 * Zenject signals: one rebuilds the interface tree, and two carry a window path and component uid.
 */
using Zenject;

namespace InteractableInterface.Signals
{
	public class UpdateInterfaceTree : Signal<UpdateInterfaceTree>
	{
	}

	public class UnregisterInteractable : Signal<string, string, UnregisterInteractable>
	{
	}

	public class RegisterInteractable : Signal<string, string, RegisterInteractable>
	{
	}
}
