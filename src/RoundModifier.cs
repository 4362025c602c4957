/*
 * Modifier whose corner radius follows the image size, so any rectangle gets fully rounded ends.
 */
using UnityEngine;
using UnityEngine.UI.ProceduralImage;

[ModifierID("Round")]
public class RoundModifier : ProceduralImageModifier
{
	public override Vector4 CalculateRadius(Rect imageRect)
	{
		// Half the shorter side, so a 200 by 80 rect gives 40 on all four corners.
		float radius = Mathf.Min(imageRect.width, imageRect.height) * 0.5f;
		return new Vector4(radius, radius, radius, radius);
	}
}
