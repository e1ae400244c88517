/// <summary>
/// Game constants.
/// </summary>
public static class Define
{
	/// <summary>
	/// Folder (under persistentDataPath) of the files cached from the game's server, e.g. notice
	/// images: {persistentDataPath}/{server_prefix}EN/{file}.
	/// </summary>
	public static string server_prefix = "server/";
}
