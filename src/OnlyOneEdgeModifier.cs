using UnityEngine;
using UnityEngine.UI.ProceduralImage;

[ModifierID("Only One Edge")]
public class OnlyOneEdgeModifier : ProceduralImageModifier
{
	/// <summary>
	/// Corner radius of rounded side corners
	/// </summary>

	[SerializeField]
	private float radius;

	/// <summary>
	/// The side of the image which has rounded corners (radial fill mode must be off to work properly)
	/// </summary>
	[SerializeField]
	private ProceduralImageEdge side;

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

	public ProceduralImageEdge Side
	{
		get
		{
			return side;
		}

		set
		{
			side = value;
			_Graphic.SetVerticesDirty();
		}
	}

	/// <summary>
	/// Components run top-left, top-right, bottom-right, bottom-left, so Top rounds x and y and
	/// Left rounds x and w.
	/// </summary>
	public override Vector4 CalculateRadius(Rect imageRect)
	{
		switch (side)
		{
			case ProceduralImageEdge.Top:
				return new Vector4(radius, radius, 0, 0);
			case ProceduralImageEdge.Right:
				return new Vector4(0, radius, radius, 0);
			case ProceduralImageEdge.Bottom:
				return new Vector4(0, 0, radius, radius);
			case ProceduralImageEdge.Left:
				return new Vector4(radius, 0, 0, radius);

			// Reached only for a value outside the four named edges, such as a cast integer; no
			// corner is rounded then.
			default:
				return new Vector4(0, 0, 0, 0);
		}
	}

	public enum ProceduralImageEdge
	{
		Top,
		Bottom,
		Left,
		Right
	}
}
