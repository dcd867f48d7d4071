// -----------------------------------------------------------------------------------------
//	Globals.cs
// -----------------------------------------------------------------------------------------

namespace ObneVio.Graphics3D
{
	/// <summary>
	/// These are the kinds of scene element; numbering starts at 1, so DirectionalLight is 2 and
	/// Mesh 5.
	/// </summary>
	public enum ElementType { Camera = 1, DirectionalLight, PointLight, SpotLight, Mesh }
}
