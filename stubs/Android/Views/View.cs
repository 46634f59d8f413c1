// Stand-in for Android's Android.Views.View, ViewStates and GravityFlags: a view has the size its
// parent lays it out at, hears of each change through OnSizeChanged, and keeps its visibility and
// enabled state. A view that is Gone takes no room.
using System;
using Android.Content;
using Android.Graphics;

namespace Android.Views
{
	public enum ViewStates { Visible = 0, Gone = 8 }

	[Flags]
	public enum GravityFlags { Bottom = 80, Right = 5 }

	public class View
	{
		private ViewStates visibility = ViewStates.Visible;
		internal View parent;
		internal Context attached_to;

		public View(Context context)
		{
		}

		public int Width { get; private set; }
		public int Height { get; private set; }
		public int MeasuredWidth { get; protected set; }
		public int MeasuredHeight { get; protected set; }
		public bool Enabled { get; set; } = true;
		public Color BackgroundColor { get; private set; }

		public ViewStates Visibility
		{
			get { return visibility; }
			set
			{
				visibility = value;
				RequestLayout();
			}
		}

		public void SetBackgroundColor(Color color)
		{
			BackgroundColor = color;
		}

		/// <summary>
		/// The size the view wants inside the given room; a plain view fills it.
		/// </summary>
		internal virtual void Measure(int width, int height)
		{
			MeasuredWidth = width;
			MeasuredHeight = height;
		}

		internal virtual void Layout(int width, int height)
		{
			int old_width = Width;
			int old_height = Height;
			Width = width;
			Height = height;
			if (width != old_width || height != old_height)
			{
				OnSizeChanged(width, height, old_width, old_height);
			}
		}

		internal virtual void Attach(Context context)
		{
			attached_to = context;
		}

		/// <summary>
		/// Lays out again the tree this view is in, from its top, once it is shown by an activity.
		/// </summary>
		protected void RequestLayout()
		{
			View top = this;
			while (top.parent != null)
			{
				top = top.parent;
			}
			if (top.attached_to != null)
			{
				top.Layout(top.Width, top.Height);
			}
		}

		protected virtual void OnSizeChanged(int w, int h, int oldw, int oldh)
		{
		}
	}
}
