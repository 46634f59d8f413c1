// Stand-in for Xamarin.Android's Android.Runtime.PreserveAttribute, which tells the Android
// linker to keep a class's members. There is no linker here, so it only carries the flag.
using System;

namespace Android.Runtime
{
	[AttributeUsage(AttributeTargets.All)]
	public sealed class PreserveAttribute : Attribute
	{
		public bool AllMembers;
	}
}
