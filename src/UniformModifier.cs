/*
 * Modifier that gives all four corners one serialized radius. Setting Radius marks the graphic's
 * vertices dirty so its mesh is rebuilt.
 */
using UnityEngine;
using UnityEngine.UI.ProceduralImage;

[ModifierID("Uniform")]
public class UniformModifier : ProceduralImageModifier
{
	/// <summary>
	/// Corner radius
	/// </summary>
	[SerializeField]
	private float radius;

	public float Radius
	{
		get
		{
			return radius;
		}

		set
		{
			radius = value;

			_Graphic.SetVerticesDirty();
		}
	}

	public override Vector4 CalculateRadius(Rect imageRect)
	{
		return new Vector4(radius, radius, radius, radius);
	}
}
