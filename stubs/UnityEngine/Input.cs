// Stand-in for UnityEngine.Input: the device's acceleration, set by the host.
namespace UnityEngine
{
	public class Input
	{
		/// <summary>The device's tilt; the host sets it (the "tilt X Y Z" command). Default: lying flat.</summary>
		public static Vector3 acceleration { get; set; } = new Vector3(0f, 0f, -1f);
	}
}
