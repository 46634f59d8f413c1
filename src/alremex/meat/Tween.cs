using System;

namespace com.alremex.meat
{
	/// <summary>
	/// Steps a value from Start to Stop over Duration frames along an easing algorithm. Each
	/// NextValue advances one frame; on the last frame the Action applies (Stop holds the stop
	/// value, Wrap and Reset start over, Reverse swaps the ends) and is reported to
	/// ActionsDelegate. After MaxIterations runs the tween stops.
	/// </summary>
	public class Tween
	{
		/// <summary>
		/// Maps progress 0..1 through the run to eased progress 0..1.
		/// </summary>
		public delegate double TweenAlgorithm(double progress);

		public delegate void TweenActionsDelegate(Actions action);

		public static readonly TweenAlgorithm Linear = p => p;
		public static readonly TweenAlgorithm SmoothEaseIn = p => p * p;
		public static readonly TweenAlgorithm SmoothEaseOut = p => 1 - (1 - p) * (1 - p);
		public static readonly TweenAlgorithm Smooth2EaseIn = p => p * p * p;
		public static readonly TweenAlgorithm Smooth2EaseOut = p => 1 - (1 - p) * (1 - p) * (1 - p);

		private double start;
		private double stop;
		private int duration;
		private int frame;
		private int iterations;
		private bool stopped;
		private int max_iterations = int.MaxValue;
		private Actions action = Actions.None;
		private TweenAlgorithm algorithm;
		private TweenActionsDelegate actions_delegate;

		public Tween(double start, double stop, int n_frames) : this(start, stop, n_frames, Linear)
		{
		}

		public Tween(double start, double stop, int n_frames, TweenAlgorithm algorithm)
		{
			this.start = start;
			this.stop = stop;
			this.duration = n_frames;
			Algorithm = algorithm;
		}

		public double Start
		{
			get { return start; }
			set { start = value; }
		}

		public double Stop
		{
			get { return stop; }
			set { stop = value; }
		}

		public double CurrentValue
		{
			get
			{
				if (duration <= 0 || frame >= duration)
				{
					return stop;
				}
				return start + (stop - start) * algorithm((double)frame / duration);
			}
		}

		/// <summary>
		/// Advances one frame and returns the value there.
		/// </summary>
		public double NextValue
		{
			get
			{
				if (frame < duration)
				{
					frame++;
				}
				double value = CurrentValue;
				if (frame >= duration && !stopped)
				{
					EndOfRun();
				}
				return value;
			}
		}

		private void EndOfRun()
		{
			iterations++;
			Actions reported = action;
			if (iterations >= max_iterations || action == Actions.None || action == Actions.Stop || action == Actions.Die)
			{
				stopped = true;
				if (iterations >= max_iterations && action != Actions.Die)
				{
					reported = Actions.Stop;
				}
			}
			else
			{
				if (action == Actions.Reverse)
				{
					double s = start;
					start = stop;
					stop = s;
				}
				frame = 0;
			}
			if (actions_delegate != null && reported != Actions.None)
			{
				actions_delegate(reported);
			}
		}

		public int CurrentFrame
		{
			get { return frame; }
			set { frame = value; }
		}

		public int MaxIterations
		{
			get { return max_iterations; }
			set { max_iterations = value; }
		}

		public int Duration
		{
			get { return duration; }
			set { duration = value; }
		}

		/// <summary>
		/// Distance per frame. Setting a non-zero speed sets the duration that covers the distance
		/// at that speed; zero leaves the duration as it is.
		/// </summary>
		public double AverageSpeed
		{
			get { return duration > 0 ? (stop - start) / duration : 0; }
			set
			{
				if (value != 0)
				{
					duration = Math.Max(1, (int)Math.Ceiling(Math.Abs(stop - start) / Math.Abs(value)));
				}
			}
		}

		public Actions Action
		{
			get { return action; }
			set { action = value; }
		}

		public TweenAlgorithm Algorithm
		{
			get { return algorithm; }
			set { algorithm = value ?? Linear; }
		}

		public TweenActionsDelegate ActionsDelegate
		{
			get { return actions_delegate; }
			set { actions_delegate = value; }
		}

		public void Reset()
		{
			frame = 0;
			iterations = 0;
			stopped = false;
		}

		public Tween Clone()
		{
			return (Tween)MemberwiseClone();
		}
	}
}
