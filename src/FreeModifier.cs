using UnityEngine;
using UnityEngine.UI.ProceduralImage;

[ModifierID("Free")]
public class FreeModifier : ProceduralImageModifier
{
	/// <summary>
	/// Clockwise starting from top-left corner.
	/// E.g. Vector4(10, 30, 40, 20) creates corners in these radii:
	///  10--30
	///  |    |
	///  20--40
	/// </summary>
	[SerializeField]
	private Vector4 radius;

	public Vector4 Radius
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

	/// <summary>
	/// The stored radii are returned as is; the image rect plays no part.
	/// </summary>
	public override Vector4 CalculateRadius(Rect imageRect)
	{
		return radius;
	}

	/// <summary>
	/// Inspector edits can't leave a negative corner; each component is floored at zero.
	/// </summary>
	protected void OnValidate()
	{
		radius.x = Mathf.Max(0, radius.x);
		radius.y = Mathf.Max(0, radius.y);
		radius.z = Mathf.Max(0, radius.z);
		radius.w = Mathf.Max(0, radius.w);
	}
}
