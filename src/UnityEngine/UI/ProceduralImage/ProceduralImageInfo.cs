using UnityEngine;

namespace UnityEngine.UI.ProceduralImage
{
	/// <summary>
	/// Values passed on to the material, so the constructor normalizes them first.
	/// </summary>
	public struct ProceduralImageInfo
	{
		/// <summary>
		/// The width in pixels of the Image
		/// </summary>
		public float width;

		/// <summary>
		/// The height in pixels of the Image
		/// </summary>
		public float height;

		/// <summary>
		/// The distance from border into the center of the mesh where the falloff of the border
		/// reaches 100 percent
		/// </summary>
		public float fallOffDistance;

		/// <summary>
		/// The radius in pixels of the corners
		/// The values are ordered as "Top Left, Top Right, Bottom Right, Bottom Left".
		/// </summary>
		public Vector4 radius;

		/// <summary>
		/// The Outline/Border width that is added to the image in pixels (can not be negative)
		/// </summary>
		public float borderWidth;

		/// <summary>
		/// The pixel size of the unity pixel when rendering the image (used for antialiasing)
		/// </summary>
		public float pixelSize;

		/// <summary>
		/// A container for the properties that are passed to the material
		/// it is also used as a container to make the antialiasing calculation independend
		/// </summary>
		/// <param name="width">Width of the vertex helper in pixels</param>
		/// <param name="height">Height of the vertex helper in pixels</param>
		/// <param name="fallOffDistance">Falloff of the border in relation to the reference pixel size</param>
		/// <param name="radius">Radius in pixels</param>
		/// <param name="borderWidth">Border width in pixels</param>
		public ProceduralImageInfo(float width, float height, float fallOffDistance, float pixelSize, Vector4 radius, float borderWidth)
		{
			// Sizes are made positive, so a width of -120 stores 120; falloff, border and pixel
			// size are floored at zero. Radius is kept unchanged, negatives included. Note
			// pixelSize comes before radius in the parameter list.
			this.width = Mathf.Abs(width);
			this.height = Mathf.Abs(height);
			this.fallOffDistance = Mathf.Max(0, fallOffDistance);
			this.radius = radius;
			this.borderWidth = Mathf.Max(borderWidth, 0);
			this.pixelSize = Mathf.Max(0, pixelSize);
		}
	}
}
