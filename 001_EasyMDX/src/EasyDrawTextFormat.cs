/*
 * Bit flags for text layout; TopLeft shares zero with None, so it adds nothing.
 */
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace EasyMDX
{
	public enum EasyDrawTextFormat
	{
		None = 0,
		TopLeft = 0,
		RightToLeftReading = 1,
		Center = 2,
		VerticalCenter = 4,
		WordBreak = 8,
	}
}
