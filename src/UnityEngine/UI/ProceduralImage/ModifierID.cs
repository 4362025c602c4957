/*
 * Attribute that attaches a display name to a modifier class; only classes can carry it, and Name
 * reads it back.
 */
using System;

namespace UnityEngine.UI.ProceduralImage
{
	[AttributeUsage(AttributeTargets.Class)]
	public class ModifierID : Attribute
	{
		private string name;

		public ModifierID(string name)
		{
			this.name = name;
		}

		public string Name
		{
			get
			{
				return name;
			}
		}
	}
}
