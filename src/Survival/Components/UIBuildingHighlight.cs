/*
 * Highlights a building in one of two ways. One enables an Outline handed in by the caller. The
 * other swaps every material slot on the child mesh renderers for a single material.
 * ReturnMaterials puts back the arrays that SetMaterial saved, matching them to renderers by
 * index.
 */
using Construct.Replace.Signals;
using UnityEngine;

public class UIBuildingHighlight : MonoBehaviour
{
	private Outline _outline;
	private ReplaceSignals _replaceSignals;
	private MeshRenderer[] _renderer;
	private Material[][] _previousMaterials;

	private void Awake()
	{
	}

	public void SetMaterial(Outline outline)
	{
		_outline = outline;
		_outline.enabled = true;
	}

	private void OnInit()
	{
		_outline.enabled = true;
	}

	private void OnReset()
	{
		_outline.enabled = false;
	}

	private void OnReset(Construct.Model.ConstructionInstance instance)
	{
		OnReset();
	}

	public void SetMaterial(Material material)
	{
		if (_renderer == null)
		{
			_renderer = GetComponentsInChildren<MeshRenderer>();
		}

		if (_renderer == null)
		{
			return;
		}

		// One saved array is kept per renderer, in the same order that GetComponentsInChildren
		// returned them.
		_previousMaterials = new Material[_renderer.Length][];

		for (var i = 0; i < _renderer.Length; i++)
		{
			// Snapshot taken before overwriting; calling SetMaterial again before ReturnMaterials
			// replaces this snapshot with the highlight arrays.
			_previousMaterials[i] = _renderer[i].materials;
			// Keeps each renderer's slot count, so a renderer with three submeshes gets three
			// copies of the same material.
			var materials = new Material[_renderer[i].materials.Length];

			for (var j = 0; j < _renderer[i].materials.Length; j++)
			{
				materials[j] = material;
			}

			_renderer[i].materials = materials;
		}
	}

	public void ReturnMaterials()
	{
		if (_previousMaterials == null)
		{
			return;
		}

		if (_renderer == null)
		{
			_renderer = GetComponentsInChildren<MeshRenderer>();
		}

		if (_renderer == null)
		{
			return;
		}

		for (var i = 0; i < _renderer.Length; i++)
		{
			// Restores by position, so the child renderers must be the same set, in the same
			// order, as when SetMaterial ran.
			_renderer[i].materials = _previousMaterials[i];
		}
	}
}
