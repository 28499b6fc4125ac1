/*
 * Serializable container holding a list of sections in one field.
 */
using System;
using System.Collections.Generic;

namespace Construct.Model
{
	[Serializable]
	public class BuilderJson
	{
		public List<Section> Sections = new List<Section>();
	}
}
