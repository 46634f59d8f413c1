namespace com.alremex.meat
{
	/// <summary>
	/// Entry point to the running platform. The platform registers itself here when it is built,
	/// and the engine reaches the device only through MEAT.Platform.
	/// </summary>
	public static class MEAT
	{
		public static MEATPlatform Platform;
	}
}
