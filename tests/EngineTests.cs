/*
 * xUnit tests that drive engine parts directly: tweens read value by value, stream helpers fed
 * short or one-byte-a-read streams, colours, collisions, vectors, actors and sprite motions.
 * Motion tests build a sprite with Place, attach a motion, advance it with Frames and then check
 * loc and the actions the recording observer received. The actor test zeroes the static
 * Movie.update_counter while it updates and restores it afterwards, because every test in the run
 * shares that static.
 */
using System;
using System.Collections.Generic;
using com.alremex.meat;
using com.alremex.meat.legacy;
using com.alremex.meat.motion;
using Xunit;

namespace FlappingBird.Tests
{
	/// <summary>Records what a sprite's motions report.</summary>
	class MotionRecorder : SpriteObserver
	{
		/// <summary>
		/// Every action reported through motionEvent is kept in order. answer is what motionEvent
		/// returns to the motion, and no test here changes it from true.
		/// </summary>
		public List<Actions> events = new List<Actions>();
		public bool answer = true;
		public void spriteDied(Sprite sprite) { }
		public void spriteChangedActor(Sprite sprite, Actor actor) { }
		public bool update(Sprite sprite) { return true; }
		public bool doCollisionDetection(Sprite sprite) { return true; }
		public bool motionEvent(Sprite sprite, Motion motion, Actions action) { events.Add(action); return answer; }
		public void timerEvent(Sprite sprite, int id) { }
		public bool pointerEvent(Sprite sprite, PointerEvent pe, int event_type, int x, int y) { return false; }
	}

	public class TweenTests
	{
		[Fact]
		public void TweenReachesStopInItsFramesAndReportsStop()
		{
			// The tween runs from 10 to 50 over four frames. The first three values lie strictly
			// between, the fourth is exactly 50 and reports Stop, and later reads stay at 50
			// without reporting again.
			Tween t = new Tween(10, 50, 4, Tween.SmoothEaseOut);
			t.Action = Actions.Stop;
			List<Actions> reported = new List<Actions>();
			t.ActionsDelegate = a => reported.Add(a);
			double v = 0;
			for (int i = 0; i < 3; i++)
			{
				v = t.NextValue;
				Assert.True(v > 10 && v < 50);
			}
			Assert.Empty(reported);
			Assert.Equal(50, t.NextValue, 6);
			Assert.Equal(new[] { Actions.Stop }, reported);
			Assert.Equal(50, t.NextValue, 6);
			Assert.Single(reported);
		}

		[Fact]
		public void WrapStartsOverAndMaxIterationsStopsIt()
		{
			// With no easing given, each two-frame pass gives 180 then 360. MaxIterations 2 allows
			// one wrap, so the fifth read holds at 360 and the reports are Wrap, then Stop.
			Tween t = new Tween(0, 360, 2);
			t.Action = Actions.Wrap;
			t.MaxIterations = 2;
			List<Actions> reported = new List<Actions>();
			t.ActionsDelegate = a => reported.Add(a);
			Assert.Equal(180, t.NextValue, 6);
			Assert.Equal(360, t.NextValue, 6);
			Assert.Equal(180, t.NextValue, 6);
			Assert.Equal(360, t.NextValue, 6);
			Assert.Equal(360, t.NextValue, 6);
			Assert.Equal(new[] { Actions.Wrap, Actions.Stop }, reported);
		}

		[Fact]
		public void AverageSpeedSetsTheDurationAndReverseSwapsTheEnds()
		{
			Tween t = new Tween(0, 100, 1);
			// A span of 100 at 30 a frame is about 3.33 frames, expected as a duration of 4. A
			// speed of 0 leaves the duration unchanged.
			t.AverageSpeed = 30;
			Assert.Equal(4, t.Duration);
			t.AverageSpeed = 0;
			Assert.Equal(4, t.Duration);
			t.Action = Actions.Reverse;
			for (int i = 0; i < 4; i++) { double unused = t.NextValue; }
			Assert.Equal(100, t.Start);
			Assert.Equal(0, t.Stop);
		}

		[Fact]
		public void ColorTweenReachesItsStopColourThenHandsOnToTheNext()
		{
			// Linear over 5 frames, so red after 4 updates is 200 * 4 / 5 = 160.
			ColorTween first = new ColorTween(new MEATColor(0, 0, 0), new MEATColor(200, 100, 50, 0), 5, Tween.Linear);
			ColorTween second = new ColorTween(new MEATColor(10, 20, 30), new MEATColor(10, 20, 30), 5, Tween.Linear);
			first.NextTween = second;
			for (int i = 0; i < 4; i++) { first.Update(); }
			Assert.Equal(160, first.CurrentRedValue);
			first.Update();
			// The last frame hands on to the next tween, which now answers for the head.
			MEATColor c = first.CurrentColor;
			Assert.Equal(new[] { 10, 20, 30, 255 }, new[] { c[0], c[1], c[2], c[3] });
		}
	}

	/// <summary>A stream that hands out one byte a read, as a slow source may.</summary>
	class TrickleStream : System.IO.MemoryStream
	{
		public TrickleStream(byte[] data) : base(data) { }
		/// <summary>
		/// Read returns at most one byte, so a reader must loop until its count is met.
		/// </summary>
		public override int Read(byte[] buffer, int offset, int count) { return base.Read(buffer, offset, Math.Min(count, 1)); }
	}

	public class StreamTests
	{
		[Fact]
		public void ShortStreamsEndTheReadsAndATruncatedPackFails()
		{
			byte[] bytes = new byte[5];
			// Only 3 of the 5 bytes exist. readSafely stops at the end and leaves the last two at
			// 0, and loadDataBlock returns 3.
			Movie.readSafely(new System.IO.MemoryStream(new byte[] { 1, 2, 3 }), bytes, 0, 5);
			Assert.Equal(new byte[] { 1, 2, 3, 0, 0 }, bytes);
			Assert.Equal(3, Movie.loadDataBlock(new System.IO.MemoryStream(new byte[] { 1, 2, 3 }), bytes, 5));
			// The entry "a" announces 10 bytes and holds 4.
			byte[] pack = { 0, 1, (byte)'a', 0, 0, 0, 0, 0, 0, 0, 10, 1, 2, 3, 4 };
			Assert.Throws<System.IO.EndOfStreamException>(() => Movie.unpack(new System.IO.MemoryStream(pack), "a"));
		}

		[Fact]
		public void DataInputStreamReadsWholeValuesAndLongStringsFromASlowSource()
		{
			// The data is a 4-byte big-endian int 7, then a 2-byte length of 40000 with the high
			// byte first, then 40000 x characters. 40000 is above 32767, so the length has to be
			// read unsigned.
			byte[] data = new byte[4 + 2 + 40000];
			data[3] = 7;
			data[4] = 40000 >> 8;
			data[5] = 40000 & 0xFF;
			for (int i = 6; i < data.Length; i++) { data[i] = (byte)'x'; }
			com.alremex.meat.java.DataInputStream input = new com.alremex.meat.java.DataInputStream(new TrickleStream(data));
			Assert.Equal(7, input.ReadInt());
			Assert.Equal(new string('x', 40000), input.ReadUTF());
		}
	}

	public class ColourAndCollisionTests
	{
		[Fact]
		public void FromIntArrayAndIndexerRoundTripIncludingNoColour()
		{
			// Three components get alpha 255, and components of -1 mark no colour and read back as
			// -1.
			MEATColor c = MEATColor.FromIntArray(new[] { 243, 172, 0 });
			Assert.Equal(new[] { 243, 172, 0, 255 }, new[] { c[0], c[1], c[2], c[3] });
			Assert.Equal(243, c.RedValue);
			MEATColor none = MEATColor.FromIntArray(new[] { -1, -1, -1 });
			Assert.Equal(-1, none[0]);
			c[3] = 128;
			Assert.Equal(128, c.AlphaValue);
			// Shared colours are handed out fresh, so changing one leaves the next untouched.
			MEATColor.White.RedValue = 0;
			Assert.Equal(255, MEATColor.White.RedValue);
		}

		[Fact]
		public void CirclesCollideOnlyWhenCloserThanTheirRadiiAndPushApart()
		{
			// Radius 10 at the origin and radius 5 at (12, 0) give reach 15, distance 12 and
			// overlap 3, pushing a towards negative x and b towards positive x. At (15, 0) the
			// distance equals the reach, so there is no collision. Scale 2 makes b's radius 10 and
			// the reach 20.
			MEATCircle a = new MEATCircle(10);
			MEATCircle b = new MEATCircle(5);
			b.SetLocation(12, 0);
			Collision c = a.CollidesWith(b);
			Assert.NotNull(c);
			Assert.Equal(3, c.OverlapDistance, 4);
			Assert.True(c.GetAxisForObject(a).Vector[0] < 0);
			Assert.True(c.GetAxisForObject(b).Vector[0] > 0);
			b.SetLocation(15, 0);
			Assert.Null(a.CollidesWith(b));
			b.Scale = 2;
			Assert.NotNull(a.CollidesWith(b));
		}

		[Fact]
		public void PolygonsPushApartAlongTheLeastOverlap()
		{
			// Two 100 by 10 boxes, the second moved to (90, 5), overlap 10 along x but only 5
			// along y. The push is therefore along y, and its x component is 0.
			MEATPolygon wide = new MEATPolygon(0, 0, 100, 10);
			MEATPolygon other = new MEATPolygon(0, 0, 100, 10);
			other.SetLocation(90, 5);
			Collision c = wide.CollidesWith(other);
			Assert.Equal(5, c.OverlapDistance, 3);
			Assert.Equal(0, c.GetAxisForObject(wide).Vector[0], 3);
		}

		[Fact]
		public void VectorKeepsItsEndPointAndCachesThroughItsChanges()
		{
			// (3, 4) has length 5. Inverted it is (-3, -4), and normalised it is (-0.6, -0.8).
			// Scale(-1) flips the sign, and Normalized must follow that change.
			MEATVector v = new MEATVector(3, 4);
			v.Invert();
			Assert.Equal(new[] { -3f, -4f }, v.EndPoint);
			v.Normalize();
			Assert.Equal(-0.6f, v.EndPoint[0], 4);
			Assert.Equal(1, v.Length, 4);
			float[] unit = v.Normalized;
			Assert.Equal(-0.6f, unit[0], 4);
			v.Scale(-1);
			Assert.Equal(0.6f, v.Normalized[0], 4);
			// Normalising a zero vector must keep length 0, not give NaN.
			MEATVector zero = new MEATVector(0, 0);
			zero.Normalize();
			Assert.Equal(0, zero.Length);
			MEATVector fresh = new MEATVector(3, 4);
			fresh.reverse(true, true);
			Assert.Equal(5, fresh.Length, 4);
			// Setting the length again after SetVector(1, 0) must scale the new direction to (10,
			// 0).
			MEATVector sized = new MEATVector(3, 4);
			sized.Length = 10;
			sized.SetVector(1, 0);
			sized.Length = 10;
			Assert.Equal(10, sized.Vector[0], 4);
		}

		[Fact]
		public void ActorScalesItsCollisionBoxBouncesAtItsLastFrameAndCopiesKeepTheirFrames()
		{
			Actor a = new Actor(new DrawableRect(0, 0, 10, 10));
			a.Scale = 2;
			Assert.Equal(20, a.CollisionBounds[2]);
			Actor bounce = new Actor(new DrawableRect(0, 0, 10, 10));
			for (int i = 0; i < 4; i++) { bounce.addDrawable(new DrawableRect(0, 0, 10, 10)); }
			bounce.Mode = Actor.BOUNCE;
			// There are five frames, 0 to 4, with LastFrame 2. After three updates frame 1 is
			// expected, so the animation turns back at 2 instead of running on to 4.
			bounce.LastFrame = 2;
			bounce.FrameRate = 1;
			// The movie's update pass, in which actors animate.
			int counter = Movie.update_counter;
			Movie.update_counter = 0;
			for (int i = 1; i <= 3; i++) { bounce.update(i); }
			Movie.update_counter = counter;
			Assert.Equal(1, bounce.Frame);
			Actor copy = bounce.duplicate();
			bounce.clear();
			Assert.NotNull(copy.Anim[0]);
		}

		[Fact]
		public void CircleAgainstPolygonAndPointTests()
		{
			// The square is 20 by 20 at the origin. A radius 4 circle at (22, 10) reaches x 18, 2
			// inside the right edge, while at (30, 10) its nearest point is x 26. From (30, 10), x
			// 33 lies 3 away and inside, and x 35 lies 5 away and outside.
			MEATPolygon square = new MEATPolygon(0, 0, 20, 20);
			MEATCircle c = new MEATCircle(4);
			c.SetLocation(22, 10);
			Assert.NotNull(c.CollidesWith(square));
			Assert.NotNull(square.CollidesWith(c));
			c.SetLocation(30, 10);
			Assert.Null(c.CollidesWith(square));
			Assert.True(c.ContainsPoint(33, 10));
			Assert.False(c.ContainsPoint(35, 10));
			// (4, 4) lies inside the hypotenuse x + y = 20, and (16, 16) lies past it.
			MEATPolygon triangle = new MEATPolygon(new float[][] { new float[] { 0, 0 }, new float[] { 20, 0 }, new float[] { 0, 20 } });
			Assert.True(triangle.ContainsPoint(4, 4));
			Assert.False(triangle.ContainsPoint(16, 16));
		}
	}

	public class MotionTests
	{
		static Sprite Place(float x, float y, MotionRecorder observer)
		{
			Sprite s = new Sprite(x, y);
			s.observer = observer;
			return s;
		}

		static void Frames(Sprite s, int n)
		{
			// The byte passed to forceUpdate counts from 1 and restarts at 1 on every call.
			for (int i = 0; i < n; i++) { s.forceUpdate((byte)(i + 1)); }
		}

		[Fact]
		public void BounceSetUpAsStaticMenuStopsAtItsExpireLocationAndReportsIt()
		{
			MotionRecorder observer = new MotionRecorder();
			Sprite s = Place(0, 300, observer);
			// The Bounce is built as vertical, then set to horizontal and attached as HMotion, and
			// it still moves loc[1]. At speed -7 from y 300, seven frames give 251. The eighth
			// would give 244 but stops at the limit 250, reports Stop once and sets the speed to
			// 0.
			LegacyMotion motion = new Bounce(s, Directions.Vertical);
			motion.setProperty(LegacyMotion.EXPIRE_LOC_MODE, LegacyMotion.EXPIRE_LOC_MODE_LIMIT);
			motion.setProperty(Motion.P_HV, LegacyMotion.HV_HORIZONTAL);
			motion.setProperty(LegacyMotion.SPEED, -7);
			motion.setProperty(LegacyMotion.EXPIRE_LOC_NEG, 250);
			s.HMotion = motion;
			motion.Initialize(s, Directions.Vertical);
			Frames(s, 7);
			Assert.Equal(251, s.loc[1]);
			Assert.Empty(observer.events);
			Frames(s, 1);
			Assert.Equal(250, s.loc[1]);
			Assert.Equal(new[] { Actions.Stop }, observer.events);
			Frames(s, 5);
			Assert.Equal(250, s.loc[1]);
			Assert.Single(observer.events);
			Assert.Equal(0, motion.getProperty(LegacyMotion.SPEED));
			// A legacy motion knows its direction from construction.
			Assert.Equal(LegacyMotion.VERTICAL, new Drop(s).getProperty(LegacyMotion.DIRECTION));
		}

		[Fact]
		public void DropCountsFramesToTheGroundAndNeverWithoutGravity()
		{
			// Without a ground the count must still end as a positive number. Gravity 0 means the
			// ground is never reached, given as int.MaxValue.
			Drop drop = new Drop(Place(0, 0, new MotionRecorder()));
			// No ground set: the count ends rather than wrapping round.
			Assert.True(drop.calculateFramesToGround() > 0);
			drop.setProperty(Drop.FP_GROUND, FP.toFP(10));
			Assert.Equal(7, drop.calculateFramesToGround());
			drop.setProperty(Drop.FP_GRAVITY, 0);
			Assert.Equal(int.MaxValue, drop.calculateFramesToGround());
		}

		[Fact]
		public void FixedPointInverseTrigAndPowers()
		{
			// real turns a fixed-point value into a double by dividing by FP.ONE. atan2 takes y
			// first and must place each quadrant: (1, -1) at 3π/4, (-1, -1) at -3π/4 and (-1, 0)
			// at -π/2.
			Func<int, double> real = fp => fp / (double)FP.ONE;
			Assert.Equal(Math.PI / 4, real(FP.atan(FP.ONE)), 2);
			Assert.Equal(0, real(FP.atan(0)), 2);
			Assert.Equal(3 * Math.PI / 4, real(FP.atan2(FP.ONE, -FP.ONE)), 2);
			Assert.Equal(-3 * Math.PI / 4, real(FP.atan2(-FP.ONE, -FP.ONE)), 2);
			Assert.Equal(-Math.PI / 2, real(FP.atan2(-FP.ONE, 0)), 2);
			Assert.Equal(Math.PI / 6, real(FP.asin(FP.HALF)), 2);
			Assert.Equal(FP.toFP(8), FP.pow(FP.TWO, 3));
			Assert.Equal(FP.TWO, FP.pow(FP.TWO, 1));
		}

		[Fact]
		public void BounceTurnsAtItsLimitsUntilItsTurnsAreUsedThenWraps()
		{
			MotionRecorder observer = new MotionRecorder();
			Sprite s = Place(50, 0, observer);
			// From x 50 between limits 40 and 60 at speed 5, two frames reach 60 and report
			// MaxRange, and three more go back to 45. The next step reaches 40 with the one
			// allowed turn already used, so the sprite wraps to 60 and moves on leftwards.
			Bounce b = new Bounce(s, Directions.Horizontal);
			b.setProperty(LegacyMotion.LEFT, 40);
			b.setProperty(LegacyMotion.RIGHT, 60);
			b.setProperty(Bounce.MAX_BOUNCES, 1);
			b.setProperty(LegacyMotion.MSECS, LegacyMotion.WRAP);
			b.setProperty(LegacyMotion.SPEED, 5);
			s.HMotion = b;
			Frames(s, 2);
			Assert.Equal(60, s.loc[0]);
			Assert.Equal(new[] { Actions.MaxRange }, observer.events);
			Frames(s, 3);
			Assert.Equal(45, s.loc[0]);
			// The second limit uses up the turns: the sprite wraps round to the other limit.
			Frames(s, 1);
			Assert.Equal(Actions.Wrap, observer.events[1]);
			Assert.Equal(60, s.loc[0]);
			Frames(s, 1);
			Assert.Equal(55, s.loc[0]);
		}

		[Fact]
		public void AReinitialisedSpriteIsMovedByItsNewMotions()
		{
			Sprite s = Place(0, 0, new MotionRecorder());
			s.initialise();
			MoveBy m = new MoveBy();
			m.Velocity = 3;
			s.HMotion = m;
			Frames(s, 2);
			Assert.Equal(6, s.loc[0], 3);
		}

		[Fact]
		public void MoveToEasesToItsTargetAndStopsWithAnEvent()
		{
			MotionRecorder observer = new MotionRecorder();
			Sprite s = Place(0, 0, observer);
			MoveTo m = new MoveTo();
			// Linear from 0 to 100 over 4 frames moves 25 a frame. That gives 75 after three
			// frames, then 100 with Stop on the fourth, then no further movement.
			m.Move(100, 0, 4, Tween.Linear);
			s.HMotion = m;
			Frames(s, 3);
			Assert.Equal(75, s.loc[0], 3);
			Assert.Empty(observer.events);
			Frames(s, 1);
			Assert.Equal(100, s.loc[0], 3);
			Assert.Equal(new[] { Actions.Stop }, observer.events);
			Frames(s, 2);
			Assert.Equal(100, s.loc[0], 3);

			// Both axes reach their targets, and a vertical one takes its single target as y.
			Sprite both = Place(0, 20, observer);
			MoveTo m2 = new MoveTo();
			m2.Move(100, 50, 4, Tween.Linear);
			// Motion sets both axes. m3's two-argument Move on a vertical motion takes 60 as the y
			// target.
			both.Motion = m2;
			Frames(both, 4);
			Assert.Equal(new[] { 100f, 50f }, new[] { both.loc[0], both.loc[1] });
			Sprite vertical = Place(0, 20, observer);
			MoveTo m3 = new MoveTo();
			vertical.VMotion = m3;
			m3.Move(60, 4);
			Frames(vertical, 4);
			Assert.Equal(60, vertical.loc[1], 3);
		}

		[Fact]
		public void ElipticalMotionStepsItsDegreesByItsVelocityAndReportsTheTop()
		{
			MotionRecorder observer = new MotionRecorder();
			Sprite s = Place(100, 0, observer);
			ElipticalMotion e = new ElipticalMotion();
			s.HMotion = e;
			// Radius 10 at 30 degrees a frame: three frames turn 90 degrees, taking x from the
			// centre at 100 to 110 and reporting MaxRange.
			e.Radius = 10;
			e.Velocity = 30;
			Frames(s, 3);
			Assert.Equal(110, s.loc[0], 3);
			Assert.Equal(new[] { Actions.MaxRange }, observer.events);

			// Vertically the sprite starts at the top, passes the centre, then reaches the bottom.
			MotionRecorder vertical_observer = new MotionRecorder();
			Sprite v = Place(0, 100, vertical_observer);
			ElipticalMotion ve = new ElipticalMotion();
			v.VMotion = ve;
			ve.Radius = 10;
			ve.Velocity = 30;
			// Six frames turn 180 degrees, from the top through the centre to the bottom at 110.
			Frames(v, 6);
			Assert.Equal(110, v.loc[1], 3);
			Assert.Equal(new[] { Actions.Center, Actions.MaxRange }, vertical_observer.events);

			// A backward step from 10 degrees to -20 passes the centre.
			MotionRecorder back_observer = new MotionRecorder();
			Sprite b = Place(0, 0, back_observer);
			ElipticalMotion be = new ElipticalMotion();
			be.Degrees = 10;
			b.HMotion = be;
			be.Velocity = -30;
			Frames(b, 1);
			Assert.Equal(new[] { Actions.Center }, back_observer.events);
		}

		[Fact]
		public void MoveByAndVectorMotionMovePerFrame()
		{
			MotionRecorder observer = new MotionRecorder();
			Sprite s = Place(0, 0, observer);
			MoveBy m = new MoveBy();
			m.Velocity = 3;
			s.HMotion = m;
			Frames(s, 4);
			Assert.Equal(12, s.loc[0], 3);

			// With its turns used up, a wrap past the min limit lands as far inside the max limit.
			Sprite w = Place(2, 0, observer);
			MoveBy wrap = new MoveBy();
			wrap.MinRange = 0;
			wrap.MaxRange = 100;
			wrap.MaxBounces = 0;
			wrap.Action = Actions.Wrap;
			wrap.Velocity = -5;
			w.HMotion = wrap;
			Frames(w, 1);
			// From x 2 at -5 the sprite would reach -3, 3 past 0, so it lands 3 inside 100, at 97.
			Assert.Equal(97, w.loc[0], 3);

			Sprite v = Place(0, 0, observer);
			VectorMotion vm = new VectorMotion();
			vm.Vector = new float[] { 0, 1 };
			vm.Velocity = 2;
			v.Motion = vm;
			Frames(v, 5);
			Assert.Equal(0, v.loc[0], 3);
			Assert.Equal(10, v.loc[1], 3);

			// Straight along one axis, the target is reached and the motion stops there.
			MotionRecorder target_observer = new MotionRecorder();
			Sprite t = Place(0, 0, target_observer);
			VectorMotion tm = new VectorMotion();
			t.Motion = tm;
			tm.Action = Actions.Stop;
			tm.Velocity = 2;
			tm.SetTarget(10, 0);
			// Ten units at 2 a frame take five frames. The two extra frames show that the motion
			// stays at the target and reports Stop only once.
			Frames(t, 7);
			Assert.Equal(10, t.loc[0], 3);
			Assert.Equal(new[] { Actions.Stop }, target_observer.events);

			// Acceleration stops at MaxVelocity.
			Sprite a = Place(0, 0, observer);
			VectorMotion am = new VectorMotion();
			a.Motion = am;
			am.Velocity = 1;
			am.MaxVelocity = 3;
			am.Acceleration = 1;
			Frames(a, 4);
			// 11 = 2 + 3 + 3 + 3: the velocity rises by 1 before each move and is held at 3.
			Assert.Equal(11, a.loc[0], 3);
		}
	}
}
