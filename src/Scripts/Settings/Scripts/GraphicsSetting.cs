/*
 * Switches a fixed set of shared materials between a default shader and a cell shader, and sets
 * black outline parameters when cell shading is turned on.
 */
using UnityEngine;

namespace Setting.ScriptableObject
{
	[CreateAssetMenu(menuName = "Settings", fileName = "Graphics")]
	public class GraphicsSetting : UnityEngine.ScriptableObject
	{
		[Header("Game")]
		[SerializeField] private Material[] _mainMaterials;
		[SerializeField] private Material _armsMaterial;

		[Header("Shaders")] [SerializeField] private Shader _default;
		[SerializeField] private Shader _cell;
		
		private bool _isThin;

		public void SetGraphics(bool cellShader)
		{
			if (cellShader)
			{
				foreach (var material in _mainMaterials)
				{
					material.shader = _cell;
					material.SetColor("_OutlineColor", Color.black);
					// Outline width is 0.3, except 0.02 for the material named "Axe2"; the arms
					// material gets 0.1.
					float t = 0.3f;
					if (material.name.Equals("Axe2"))
					{
						t = 0.02f;
					}
					material.SetFloat("_Outline", t);
				}
				_armsMaterial.shader = _cell;
				_armsMaterial.SetColor("_OutlineColor", Color.black);
				_armsMaterial.SetFloat("_Outline", 0.1f);
			}
			else
			{
				// Only the shader is swapped back, so outline values set earlier stay on the
				// materials.
				foreach (var material in _mainMaterials)
				{
					material.shader = _default;
				}
				_armsMaterial.shader = _default;
			}
		}
	}
}
