using System;
using InteractableInterface.Interfaces;
using UnityEngine;

namespace InteractableInterface.Models
{
	/// <summary>
	/// Pairs a component with its transform. Constructing it sets the component's Path and replaces
	/// its press callback.
	/// </summary>
	public class ComponentData
	{
		/// <summary>
		/// Interactable Component.
		/// </summary>
		public readonly IInteractableComponent IComponent;

		/// <summary>
		/// Component Transform.
		/// </summary>
		public readonly RectTransform Transform;

		/// <summary>
		/// Create <see cref="ComponentData"/>.
		/// </summary>
		/// <param name="iComponent">Interactable Component.</param>
		/// <param name="thisTransform"><see cref="ComponentData.Transform"/>.</param>
		/// <param name="parentPath">Example - <example>MainWindow</example>.</param>
		/// <param name="onPress">Default call.</param>
		public ComponentData(IInteractableComponent iComponent, RectTransform thisTransform, string parentPath, Action<string, string> onPress)
		{
			IComponent = iComponent;
			Transform = thisTransform;
			iComponent.Path = parentPath;
			iComponent.Listen(onPress);
		}
	}
}
