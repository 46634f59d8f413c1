// Stand-in for Android's Android.OS.Bundle, the saved state handed to OnCreate (none here).
namespace Android.OS
{
	public class Bundle
	{
	}
}
