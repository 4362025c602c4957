/*
 * Base class for corner-radius modifiers, limited to one per GameObject. Subclasses return four
 * radii, and _Graphic finds and caches the Graphic on the same object.
 */
using UnityEngine;

namespace UnityEngine.UI.ProceduralImage
{
	[DisallowMultipleComponent]
	public abstract class ProceduralImageModifier : MonoBehaviour
	{
		protected Graphic graphic;
		public abstract Vector4 CalculateRadius(Rect imageRect);

		protected Graphic _Graphic
		{
			get
			{
				if (graphic == null)
				{
					graphic = GetComponent<Graphic>();
				}
				return graphic;
			}
		}
	}
}
