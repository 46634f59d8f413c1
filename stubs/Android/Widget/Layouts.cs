// Stand-in for Android's Android.Widget.LinearLayout and FrameLayout (and Orientation): layouts
// that hold child views and lay them out. A frame gives each child its whole area; a linear layout
// places its children one after another, each at the size it measures.
using System.Collections.Generic;
using Android.Content;
using Android.Views;

namespace Android.Widget
{
	public enum Orientation { Horizontal = 0 }

	public class ViewGroup : View
	{
		protected List<View> children = new List<View>();

		public ViewGroup(Context context) : base(context)
		{
		}

		/// <summary>
		/// A null view is the game's own window on a desktop, which is not an Android view: it
		/// takes no place in the layout.
		/// </summary>
		public void AddView(View child)
		{
			if (child == null)
			{
				return;
			}
			children.Add(child);
			child.parent = this;
			RequestLayout();
		}

		internal override void Attach(Context context)
		{
			base.Attach(context);
			foreach (View child in children)
			{
				child.Attach(context);
			}
		}
	}

	public class FrameLayout : ViewGroup
	{
		public FrameLayout(Context context) : base(context)
		{
		}

		internal override void Layout(int width, int height)
		{
			base.Layout(width, height);
			foreach (View child in children)
			{
				bool gone = child.Visibility == ViewStates.Gone;
				child.Layout(gone ? 0 : width, gone ? 0 : height);
			}
		}
	}

	public class LinearLayout : ViewGroup
	{
		public LinearLayout(Context context) : base(context)
		{
		}

		public Orientation Orientation { get; set; }

		public GravityFlags Gravity { get; private set; }

		public void SetGravity(GravityFlags gravity)
		{
			Gravity = gravity;
		}

		/// <summary>
		/// As on Android, the children are measured before the layout reports its own size.
		/// </summary>
		internal override void Layout(int width, int height)
		{
			foreach (View child in children)
			{
				if (child.Visibility != ViewStates.Gone)
				{
					child.Measure(width, height);
				}
			}
			base.Layout(width, height);
			foreach (View child in children)
			{
				bool gone = child.Visibility == ViewStates.Gone;
				child.Layout(gone ? 0 : child.MeasuredWidth, gone ? 0 : child.MeasuredHeight);
			}
		}
	}
}
