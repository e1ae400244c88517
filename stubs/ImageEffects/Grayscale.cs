// Stand-in for Unity Standard Assets' image effects (UnityStandardAssets.ImageEffects.ImageEffectBase, Grayscale): camera effects that change nothing here, as nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class ImageEffectBase : MonoBehaviour
	{
	}

	public class Grayscale : ImageEffectBase
	{
	}
}
