using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Content.PM;

namespace com.alremex.meat.platform.android
{
    using Android;
    using Android.Gms.Ads;
}
