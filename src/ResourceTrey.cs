namespace ResourceTrey
{
	/// <summary>
	/// The game's loader of assets from Resources/.
	/// </summary>
	public static class ResourceTrey
	{
		/// <summary>
		/// The asset at path (under Resources/, no extension), or null when there is none.
		/// </summary>
		public static T Load<T>(string path) where T : UnityEngine.Object
		{
			if (string.IsNullOrEmpty(path))
			{
				return null;
			}
			return UnityEngine.Resources.Load<T>(path);
		}
	}
}
