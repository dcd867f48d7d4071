/*
 * Animates a 2D transform by keeping four parallel splines for X, Y, rotation and scale, all
 * written and read at the same keyframe index. Keyframes arrive as AnimKeyframe objects or as
 * loose arguments, and each one is split across the four splines. Evaluation samples all four
 * splines at one time and writes the results into an AnimKeyframe that the caller passes in.
 * KeyframeAnimation owns a running time that EvaluateTimeStep advances only while the state is not
 * Stop. Play, PlayLoop, Stop and Reset switch both that state and the mode of every spline.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ObneVio.Base;

namespace ObneVio.Graphics2D
{
	/// <summary>
	/// The four splines must hold the same number of keyframes in the same order, because Count and
	/// every index check read curve_x alone and then apply the index to all four.
	/// </summary>
	public sealed class KeyframeAnimation
	{
		// time stamp
		private float time;
		
		/// <summary>
		/// Starts as Stop, so EvaluateTimeStep does not advance time until Play or PlayLoop is
		/// called.
		/// </summary>
		private AnimState state = AnimState.Stop;

		private Spline curve_x;
		private Spline curve_y;
		private Spline curve_rotation;
		private Spline curve_scale;

		public float Time
		{ 
			get { return time; }
			// Negative values are clamped to zero, so setting -0.5 gives 0, while values past
			// Length are kept as given.
			set 
			{ 
				time = value;
				if (time < 0f) time = 0f;
			}
		}
		public AnimState States
		{
			get { return state; }
		}
		public int Count
		{
			get { return curve_x.Count; }
		}
		/// <summary>
		/// Holds the largest time passed to any AddKeyFrame overload; only Clear and RemoveAt can
		/// lower it.
		/// </summary>
		float length = 0f;
		public float Length
		{
			get { return length; }
		}

		public KeyframeAnimation()
		{
			time = 0f;
			state = AnimState.Stop;
			
			curve_x = new Spline();
			curve_y = new Spline();
			curve_rotation = new Spline();
			curve_scale = new Spline();
		}
		
		public void Clear()
		{
			time = 0f;
			length = 0f;
			state = AnimState.Stop;
			curve_x.Clear();
			curve_y.Clear();
			curve_rotation.Clear();
			curve_scale.Clear();
		}
		/// <summary>
		/// Each channel gets the same time, tangents and continuity, so one AnimKeyframe cannot
		/// give X and rotation different tangents.
		/// </summary>
		public void AddKeyFrame(AnimKeyframe _keyframe)
		{
			curve_x.AddKeyFrame(new KeyFrame(_keyframe.Time, _keyframe.X, _keyframe.TangentIn, _keyframe.TangentOut, _keyframe.Continuity));
			curve_y.AddKeyFrame(new KeyFrame(_keyframe.Time, _keyframe.Y, _keyframe.TangentIn, _keyframe.TangentOut, _keyframe.Continuity));
			curve_rotation.AddKeyFrame(new KeyFrame(_keyframe.Time, _keyframe.Rotation, _keyframe.TangentIn, _keyframe.TangentOut, _keyframe.Continuity));
			curve_scale.AddKeyFrame(new KeyFrame(_keyframe.Time, _keyframe.Scale, _keyframe.TangentIn, _keyframe.TangentOut, _keyframe.Continuity));

			if (_keyframe.Time > length) length = _keyframe.Time;
		}
		/// <summary>
		/// Every channel gets zero tangents and Smooth continuity.
		/// </summary>
		public void AddKeyFrame(float _time, Vector2 _position, float _rotation, float _scale)
		{
			curve_x.AddKeyFrame(new KeyFrame(_time, _position.X, 0, 0, CurveContinuity.Smooth));
			curve_y.AddKeyFrame(new KeyFrame(_time, _position.Y, 0, 0, CurveContinuity.Smooth));
			curve_rotation.AddKeyFrame(new KeyFrame(_time, _rotation, 0, 0, CurveContinuity.Smooth));
			curve_scale.AddKeyFrame(new KeyFrame(_time, _scale, 0, 0, CurveContinuity.Smooth));

			if (_time > length) length = _time;
		}
		public void AddKeyFrame(float _time, Vector2 _position, float _rotation, float _scale, float _tanIn, float _tanOut, CurveContinuity _continuity)
		{
			curve_x.AddKeyFrame(new KeyFrame(_time, _position.X, _tanIn, _tanOut, _continuity));
			curve_y.AddKeyFrame(new KeyFrame(_time, _position.Y, _tanIn, _tanOut, _continuity));
			curve_rotation.AddKeyFrame(new KeyFrame(_time, _rotation, _tanIn, _tanOut, _continuity));
			curve_scale.AddKeyFrame(new KeyFrame(_time, _scale, _tanIn, _tanOut, _continuity));

			if (_time > length) length = _time;
		}

		/// <summary>
		/// Unless stopped, adds the step before sampling, so a stopped animation keeps returning
		/// the pose at its current time. Only X, Y, Rotation and Scale of the target are written;
		/// its Time and tangents keep their old values. The step is added without the clamp that
		/// the Time setter applies.
		/// </summary>
		public void EvaluateTimeStep(float _timeStep, AnimKeyframe _keyframe)
		{
			if (state != AnimState.Stop)
				time += _timeStep;

			_keyframe.X = curve_x.EvaluateAt(time);
			_keyframe.Y = curve_y.EvaluateAt(time);
			_keyframe.Rotation = curve_rotation.EvaluateAt(time);
			_keyframe.Scale = curve_scale.EvaluateAt(time);
		}
		/// <summary>
		/// Samples at an explicit time without reading or changing the running time or the state.
		/// </summary>
		public void EvaluateAt(float _at, AnimKeyframe _keyframe)
		{
			_keyframe.X = curve_x.EvaluateAt(_at);
			_keyframe.Y = curve_y.EvaluateAt(_at);
			_keyframe.Rotation = curve_rotation.EvaluateAt(_at);
			_keyframe.Scale = curve_scale.EvaluateAt(_at);
		}
		/// <summary>
		/// Passes the value unchanged to each spline's normalized evaluation.
		/// </summary>
		public void EvaluateAtNormalized(float _at, AnimKeyframe _keyframe)
		{
			_keyframe.X = curve_x.EvaluateAtNormalized(_at);
			_keyframe.Y = curve_y.EvaluateAtNormalized(_at);
			_keyframe.Rotation = curve_rotation.EvaluateAtNormalized(_at);
			_keyframe.Scale = curve_scale.EvaluateAtNormalized(_at);
		}

		/// <summary>
		/// Time, tangents and continuity are read from the X spline only; the other three splines
		/// supply just their values.
		/// </summary>
		public void Get(int _index, AnimKeyframe _keyframe)
		{
			if (_keyframe == null)
				throw new ArgumentNullException("_keyframe = null");

			if (_index < 0 || _index >= curve_x.Count)
				throw new ArgumentOutOfRangeException("_index", "index out of range");

			_keyframe.Time = curve_x.GetTime(_index);
			_keyframe.X = curve_x.GetValue(_index);
			_keyframe.Y = curve_y.GetValue(_index);
			_keyframe.Rotation = curve_rotation.GetValue(_index);
			_keyframe.Scale = curve_scale.GetValue(_index);
			_keyframe.TangentIn = curve_x.GetTangentIn(_index);
			_keyframe.TangentOut = curve_x.GetTangentOut(_index);
			_keyframe.Continuity = curve_x.GetContinuity(_index);
		}
		/// <summary>
		/// Overwrites the value, tangents and continuity at an existing index but never its time,
		/// so _keyframe.Time is ignored and Length is unchanged.
		/// </summary>
		public void Set(int _keyframeIndex, AnimKeyframe _keyframe)
		{
			if (_keyframe == null)
				throw new ArgumentNullException("_keyframe = null");

			if (_keyframeIndex < 0 || _keyframeIndex >= curve_x.Count)
				throw new ArgumentOutOfRangeException("_keyframeIndex", "index out of range");

			curve_x.Set(_keyframeIndex, _keyframe.X, _keyframe.TangentIn, _keyframe.TangentOut, _keyframe.Continuity);
			curve_y.Set(_keyframeIndex, _keyframe.Y, _keyframe.TangentIn, _keyframe.TangentOut, _keyframe.Continuity);
			curve_rotation.Set(_keyframeIndex, _keyframe.Rotation, _keyframe.TangentIn, _keyframe.TangentOut, _keyframe.Continuity);
			curve_scale.Set(_keyframeIndex, _keyframe.Scale, _keyframe.TangentIn, _keyframe.TangentOut, _keyframe.Continuity);
		}

		/// <summary>
		/// Removes the same index from all four splines so that they stay aligned.
		/// </summary>
		public void RemoveAt(int _index)
		{
			if (_index < 0 || _index >= curve_x.Count)
				throw new ArgumentOutOfRangeException("_index", "index out of range");

			curve_x.RemoveAt(_index);
			curve_y.RemoveAt(_index);
			curve_rotation.RemoveAt(_index);
			curve_scale.RemoveAt(_index);

			// the length is the time of the last keyframe left, as AddKeyFrame keeps it
			length = curve_x.Count > 0 ? Math.Max(0f, curve_x.GetTime(curve_x.Count - 1)) : 0f;
		}

		/// <summary>
		/// Keeps the running time, so Play after Stop resumes from where the animation stopped,
		/// while Play after Reset starts again from zero.
		/// </summary>
		public void Play()
		{
			state = AnimState.Play;

			curve_x.SplineStates = SplineStates.CycleOnce;
			curve_x.Loop = false;

			curve_y.SplineStates = SplineStates.CycleOnce;
			curve_y.Loop = false;

			curve_rotation.SplineStates = SplineStates.CycleOnce;
			curve_rotation.Loop = false;

			curve_scale.SplineStates = SplineStates.CycleOnce;
			curve_scale.Loop = false;
		}
		/// <summary>
		/// Same as Play, but sets Loop on every spline.
		/// </summary>
		public void PlayLoop()
		{
			state = AnimState.PlayLoop;

			curve_x.SplineStates = SplineStates.CycleOnce;
			curve_x.Loop = true;

			curve_y.SplineStates = SplineStates.CycleOnce;
			curve_y.Loop = true;

			curve_rotation.SplineStates = SplineStates.CycleOnce;
			curve_rotation.Loop = true;

			curve_scale.SplineStates = SplineStates.CycleOnce;
			curve_scale.Loop = true;
		}
		/// <summary>
		/// Puts every spline on Hold and freezes the time at its current value. The Loop flags keep
		/// whatever the last Play or PlayLoop set.
		/// </summary>
		public void Stop()
		{
			state = AnimState.Stop;

			curve_x.SplineStates = SplineStates.Hold;
			curve_y.SplineStates = SplineStates.Hold;
			curve_rotation.SplineStates = SplineStates.Hold;
			curve_scale.SplineStates = SplineStates.Hold;
		}
		/// <summary>
		/// Stop plus rewinding the time to zero.
		/// </summary>
		public void Reset()
		{
			time = 0f;
			state = AnimState.Stop;

			curve_x.SplineStates = SplineStates.Hold;
			curve_y.SplineStates = SplineStates.Hold;
			curve_rotation.SplineStates = SplineStates.Hold;
			curve_scale.SplineStates = SplineStates.Hold;
		}

		/// <summary>
		/// Applies one tangent type to each of the four splines in turn.
		/// </summary>
		public void ComputeTangent(CurveTangent _tangentType)
		{
			curve_x.ComputeTangent(_tangentType);
			curve_y.ComputeTangent(_tangentType);
			curve_rotation.ComputeTangent(_tangentType);
			curve_scale.ComputeTangent(_tangentType);
		}

		public void ComputeTangent(int _keyframeIndex, CurveTangent _tangentInType, CurveTangent _tangentOutType)
		{
			curve_x.ComputeTangent(_keyframeIndex, _tangentInType, _tangentOutType);
			curve_y.ComputeTangent(_keyframeIndex, _tangentInType, _tangentOutType);
			curve_rotation.ComputeTangent(_keyframeIndex, _tangentInType, _tangentOutType);
			curve_scale.ComputeTangent(_keyframeIndex, _tangentInType, _tangentOutType);
		}
	}
	
	/// <summary>
	/// Holds one pose and its shared tangent settings. It serves as input to AddKeyFrame and Set
	/// and as the output buffer for evaluation and Get.
	/// </summary>
	public class AnimKeyframe
	{
		public float Time { get; set; }
		
		public float X { get; set; }
		public float Y { get; set; }
		public float Rotation { get; set; }
		public float Scale { get; set; }
		
		public float TangentIn { get; set; }
		public float TangentOut { get; set; }
		
		public CurveContinuity Continuity { get; set; }
		
		public AnimKeyframe()
		{
			Time = 0f;
			X = 0f;
			Y = 0f;
			Rotation = 0f;
			// Scale defaults to 1 while the other fields default to 0, so a default keyframe is an
			// unscaled pose at the origin.
			Scale = 1f;
			TangentIn = 0f;
			TangentOut = 0f;
			Continuity = CurveContinuity.Smooth;
		}
		public AnimKeyframe(float _time, Vector2 _position, float _rotation, float _scale)
		{
			Time = _time;
			X = _position.X;
			Y = _position.Y;
			Rotation = _rotation;
			Scale = _scale;
			TangentIn = 0f;
			TangentOut = 0f;
			Continuity = CurveContinuity.Smooth;
		}
		public AnimKeyframe(float _time, Vector2 _position, float _rotation, float _scale, float _tangentIn, float _tangentOut, CurveContinuity _continuity)
		{
			Time = _time;
			X = _position.X;
			Y = _position.Y;
			Rotation = _rotation;
			Scale = _scale;
			TangentIn = _tangentIn;
			TangentOut = _tangentOut;
			Continuity = _continuity;
		}
		public AnimKeyframe(float _time, float _x, float _y, float _rotation, float _scale)
		{
			Time = _time;
			X = _x;
			Y = _y;
			Rotation = _rotation;
			Scale = _scale;
			TangentIn = 0f;
			TangentOut = 0f;
			Continuity = CurveContinuity.Smooth;
		}
		public AnimKeyframe(float _time, float _x, float _y, float _rotation, float _scale, float _tangentIn, float _tangentOut, CurveContinuity _continuity)
		{
			Time = _time;
			X = _x;
			Y = _y;
			Rotation = _rotation;
			Scale = _scale;
			TangentIn = _tangentIn;
			TangentOut = _tangentOut;
			Continuity = _continuity;
		}
		/// <summary>
		/// Adds the channels and averages the times. The constructor it calls resets tangents to
		/// zero and continuity to Smooth. For example, times 1 and 3 with X values 2 and 5 give
		/// time 2 and X 7.
		/// </summary>
		public static AnimKeyframe operator + (AnimKeyframe k1, AnimKeyframe k2)
		{
			return new AnimKeyframe( (k1.Time + k2.Time) / 2f, k1.X + k2.X, k1.Y + k2.Y, k1.Rotation + k2.Rotation, k1.Scale + k2.Scale );
		}
		/// <summary>
		/// Subtracts the channels but still averages the times rather than subtracting them.
		/// </summary>
		public static AnimKeyframe operator - (AnimKeyframe k1, AnimKeyframe k2)
		{
			return new AnimKeyframe( (k1.Time + k2.Time) / 2f, k1.X - k2.X, k1.Y - k2.Y, k1.Rotation - k2.Rotation, k1.Scale - k2.Scale );
		}
		/// <summary>
		/// Ordering compares only Time.
		/// </summary>
		public static bool operator > (AnimKeyframe k1, AnimKeyframe k2)
		{
			if (k1.Time > k2.Time) return true;
			return false;
		}
		public static bool operator < (AnimKeyframe k1, AnimKeyframe k2)
		{
			if (k1.Time < k2.Time) return true;
			return false;
		}
		/// <summary>
		/// Equality compares only Time, so keyframes at the same time with different poses are
		/// equal. Two nulls are equal, and a null and a non-null are not.
		/// </summary>
		public static bool operator == (AnimKeyframe k1, AnimKeyframe k2)
		{
			if (ReferenceEquals(k1, k2)) return true;
			if (ReferenceEquals(k1, null) || ReferenceEquals(k2, null)) return false;
			if (k1.Time == k2.Time) return true;
			return false;
		}
		public static bool operator != (AnimKeyframe k1, AnimKeyframe k2)
		{
			return !(k1 == k2);
		}
	}
	
	/// <summary>
	/// KeyframeAnimation keeps this state; only Stop halts the time advance in EvaluateTimeStep.
	/// </summary>
	public enum AnimState
	{
		Stop = 0,
		Play = 1,
		PlayLoop = 2
	}

	public enum AnimationStatus
	{
		Play = 0,
		Pause,
		Stop
	}
	public enum AnimationType
	{
		Forware = 0,
		ForwareLoop,
		Reverce,
		ReverceLoop
	}
}
