/*
 * A serializable story step that holds an id and an icon value set in the inspector.
 */
using System;
using UnityEngine;


namespace Stories.Models
{
	[Serializable]
	public class Step
	{
		[SerializeField] private string _uid;
		[SerializeField] private string _icon;

		public string Icon => _icon;
		public string Uid => _uid;
	}
}
