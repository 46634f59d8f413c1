using System;

namespace com.alremex.meat
{
	/// <summary>
	/// Snapshot of one pointer (finger) event. The positions and times here are the inputs from
	/// which the vector and time-span properties below are derived.
	/// </summary>
	public class PointerEvent
	{
		internal DateTime time_pointer_pressed; // the time the screen was last pressed.
		internal DateTime time; // the time the last pointer event occurred
		internal DateTime time_last_event; // time stamp of second to last event

		public const int POINTER_RELEASED = 1;
		public const int POINTER_MOVED = 2;
		public const int POINTER_PRESSED = 4;
		public const int POINTER_ENTER = 8;
		public const int POINTER_EXIT = 16;

		// The same events under the names the sprites and menus use: a touch moves only while it
		// is down, so a move is a drag.
		public const int RELEASED = POINTER_RELEASED;
		public const int PRESSED = POINTER_PRESSED;
		public const int MOVED = POINTER_MOVED;
		public const int DRAGGED = POINTER_MOVED;
		public const int OVER = POINTER_ENTER;
		public const int POINTER_EVENT_RELEASE = POINTER_RELEASED;
		public const int POINTER_EVENT_DRAG = POINTER_MOVED;
		public const int POINTER_EVENT_PASSIVE_MOVE = POINTER_ENTER;
		public const int POINTER_EVENT_OUT = POINTER_EXIT;
		/// <summary>
		/// A move over a sprite with no button or finger down (hover), which a touch platform does
		/// not report.
		/// </summary>
		public const int POINTER_EVENT_MOVE = 32;

		public int X; // x-coordinate of the event
		public int Y; // y-coordinate of the event
		public int PointerDownX; // x-coordinate of where pointer was pressed last
		public int PointerDownY; // y-coordinate of where pointer was pressed last
		public int LastDragX; // x-coordinate of previous event
		public int LastDragY; // y-coordinate of previous event
		public int Id; // unique ID of the finger
		public int EventType; // the type of event recorded. POINTER_RELEASED, POINTER_MOVED, POINTER_PRESSED, POINTER_ENTER, POINTER_EXIT

		public PointerEvent()
		{
		}

		/// <returns> the time pointer (mouse) was pressed. </returns>
		public DateTime TimePointerPressed
		{
			get
			{
				return time_pointer_pressed;
			}
		}

		/// <returns> the time of the pointer event before the last one </returns>
		public DateTime LastEventTime
		{
			get
			{
				return time_last_event;
			}
		}

		/// <returns> the time the last pointer event occurred </returns>
		public DateTime Time
		{
			get
			{
				return time;
			}
		}

		/// <returns> the current time minus the last event time </returns>
		public TimeSpan TimeSinceLastEvent
		{
			get
			{
				// Time of this event minus the previous one; both fields default to
				// DateTime.MinValue until set.
				return time - time_last_event;
			}
		}

		/// <returns> the current time minus the time the pointer was last pressed (screen touch). </returns>
		public TimeSpan TimeSincePointerPressed
		{
			get
			{
				return time - time_pointer_pressed;
			}
		}

		/// <returns> the difference between the current position of the pointer, and the last place the pointer was pressed. </returns>
		public MEATVector VectorFromPointerPressed
		{
			get
			{
				// Drag since the press. For example, pressed at (10, 20) and now at (15, 12) gives
				// (5, -8).
				return new MEATVector(X - PointerDownX, Y - PointerDownY);
			}
		}

		/// <returns> the difference between the current position of the pointer, and the position of the last pointer event. </returns>
		public MEATVector VectorFromLastDrag
		{
			get
			{
				return new MEATVector(X - LastDragX, Y - LastDragY);
			}
		}
	}
}
