/*
 * A serializable pair of window path and component uid identifying one selection.
 */
using System;

namespace InteractableInterface
{
	[Serializable]
	public struct Select
	{
		public string Path; //windowPath
		public string ComponentUid;

		public Select(Models.ComponentData data)
		{
			Path = data.IComponent.Path;
			ComponentUid = data.IComponent.ComponentUid;
		}
	}
}
