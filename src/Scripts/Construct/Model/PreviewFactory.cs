/*
 * Creates and caches one preview object per construction uid from its level-0 prefab. The
 * preview's root colliders become triggers, its scale is multiplied by the construction's Scale,
 * any LadderController on the root is disabled, and it is tagged BuildPreview on the Default
 * layer. Repeat calls return the same instance, so every caller shares one preview per uid.
 */
using System.Collections.Generic;
using ModestTree;
using Survival.Controllers;
using UnityEngine;
using Zenject;

namespace Construct.Model
{
	public class PreviewFactory
	{
		private readonly Dictionary<string, GameObject> _meshes = new Dictionary<string, GameObject>();

		public GameObject Get(Construction construction)
		{
			if (_meshes.ContainsKey(construction.Uid))
			{
				return _meshes[construction.Uid];
			}

			// Only reached on the first request for a uid, so scaling and the other changes below
			// are applied once per cached object.
			var model = Object.Instantiate(construction.Prefab(0));
			var colliders = model.GetComponents<Collider>();
			// GetComponents reads the root object only, so colliders on child objects keep their
			// original setting.
			colliders.ForEach(c => c.isTrigger = true);
			model.transform.localScale *= construction.Scale;
			model.transform.localPosition = new Vector3();
			var ladder = model.GetComponent<LadderController>();
			if (ladder != null)
			{
				ladder.enabled = false;
			}
			model.tag = "BuildPreview";
			model.layer = LayerMask.NameToLayer("Default");
			_meshes[construction.Uid] = model;
			
			return _meshes[construction.Uid];
		}
	}
}
