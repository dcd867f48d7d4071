/*
 * Defines two data types for particle effects. Particle is a plain mutable record of one
 * particle's state. For position, rotation, scale and color it keeps a start value and a current
 * value side by side. SplineColor animates a color over time with four Spline objects, one per
 * channel. Each of its members sends the same call to the red, green, blue and alpha curves, so
 * they share key times and settings as long as they are changed only through this class. Getters
 * that return a single value read it from the red curve.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using ObneVio.Base;

namespace ObneVio.Graphics2D
{
	#region Particle

	//-------------------------------------------------------------------

	public sealed class Particle
	{
		//-------------------------------------------------------------------

		public bool Active							= false;
		
		//-------------------------------------------------------------------

		public float Lifetime						= 1f;
		/// <summary>
		/// Starts at 0, next to the default Lifetime of 1.
		/// </summary>
		public float TimeSinceStart					= 0f;

		//-------------------------------------------------------------------

		public int Index							= 0;
		/// <summary>
		/// A 64-bit count, starting at 0.
		/// </summary>
		public long FramesCounter  					= 0;

		//-------------------------------------------------------------------

		public Vector2 Position						= Vector2.Zero;
		/// <summary>
		/// Start rotation. It pairs with CurrentRotation below, and both begin at 0.
		/// </summary>
		public float Rotation						= 0f;

		/// <summary>
		/// Each Current field pairs with a start field of the same kind, and each pair begins
		/// equal.
		/// </summary>
		public Vector2 CurrentPosition				= Vector2.Zero;
		public float CurrentRotation				= 0f;
		
		//-------------------------------------------------------------------

		public float Speed							= 0f;
		/// <summary>
		/// Velocity is split per axis and kept apart from the scalar Speed; all of these begin at
		/// 0.
		/// </summary>
		public float VelocityOnX					= 0f;
		public float VelocityOnY					= 0f;
		/// <summary>
		/// Rotation speed, separate from the linear velocity fields.
		/// </summary>
		public float AngularVelocity				= 0f;

		//-------------------------------------------------------------------

        public Vector2 Scale						= new Vector2(1f, 1f);

		/// <summary>
		/// Begins at (1,1), like Scale.
		/// </summary>
		public Vector2 CurrentScale					= new Vector2(1f, 1f);
		
		//-------------------------------------------------------------------

		public Rectangle SourceArea;

		/// <summary>
		/// Color and CurrentColor both begin as opaque white.
		/// </summary>
		public Color Color							= Color.White;

		/// <summary>
		/// Current tint, paired with the start Color above.
		/// </summary>
		public Color CurrentColor					= Color.White;

		//-------------------------------------------------------------------
	}

	//-------------------------------------------------------------------

	#endregion

	#region SplineColor

	//-------------------------------------------------------------------

	public sealed class SplineColor
	{
		#region Class Fields

		/// <summary>
		/// One curve per channel. Values added from a Color are in the range 0 to 1.
		/// </summary>
		private Spline r;
		private Spline g;	
		private Spline b;	
		private Spline a;

		#endregion

		#region Properties
	
		//---------------------------------------------------------------

		public SplineStates States			// Read/Write
		{
			get 
			{ 
				// Read from the red curve only, on the assumption that the four curves agree.
				return r.SplineStates;
			} 

			set 
			{ 
				// Written to all four curves, so they keep the same states.
				r.SplineStates = value;
				g.SplineStates = value;
				b.SplineStates = value;
				a.SplineStates = value;
			} 
		}

		//---------------------------------------------------------------

		public int Count					// Read only
		{
			// Key count of the red curve, which equals the others when keys are added and removed
			// through this class.
			get{ return r.Count;} 
		}
		
		//---------------------------------------------------------------

		public bool Loop					// Read/Write
		{
			get 
			{ 
				return r.Loop;
			} 

			set 
			{
				// All four curves share one loop setting.
				r.Loop = value; g.Loop = value; b.Loop = value; a.Loop = value;
			} 
		}
		
		//---------------------------------------------------------------

		public float Time					// Read/Write
		{
			get 
			{ 
				// Read from the red curve; the setter below writes all four.
				return r.Time;
			} 

			set 
			{ 
				r.Time = value; g.Time = value; b.Time = value; a.Time = value;
			} 
		}

		#endregion

		#region Constructor and Destructor Methods

		//---------------------------------------------------------------

		public SplineColor() 
		{
			// All four curves start empty.
			r	= new Spline();	
			g	= new Spline();	
			b	= new Spline();	
			a	= new Spline();	
		}

		#endregion

		#region Class Methods

		//---------------------------------------------------------------

		public void Clear()
		{
			r.Clear(); g.Clear(); b.Clear(); a.Clear();	
		}

		//---------------------------------------------------------------

		public void AddKeyFrame(	float _time, Color _color	)
		{
			// Bytes are scaled to 0 to 1, so R = 128 becomes 128 / 255 ≈ 0.502. Tangents are 0
			// with Smooth continuity.
			r.AddKeyFrame(	new KeyFrame(_time, _color.R/255f, 
						0f, 0f, CurveContinuity.Smooth)	);

			g.AddKeyFrame(	new KeyFrame(_time, _color.G/255f, 
						0f, 0f, CurveContinuity.Smooth)	);

			b.AddKeyFrame(	new KeyFrame(_time, _color.B/255f, 
						0f, 0f, CurveContinuity.Smooth)	);

			a.AddKeyFrame(	new KeyFrame(_time, _color.A/255f, 
						0f, 0f, CurveContinuity.Smooth)	);
		}

		//---------------------------------------------------------------

		public void AddKeyFrame(	float _time, Color _color, 
									float _tanIn, float _tanOut, 
										CurveContinuity _continuity	)
		{
			// Same scaling as above, with the caller's tangents and continuity applied to every
			// channel.
			r.AddKeyFrame(	new KeyFrame(_time, _color.R/255f, 
							_tanIn, _tanOut, _continuity)	);

			g.AddKeyFrame(	new KeyFrame(_time, _color.G/255f, 
							_tanIn, _tanOut, _continuity)	);

			b.AddKeyFrame(	new KeyFrame(_time, _color.B/255f, 
							_tanIn, _tanOut, _continuity)	);

			a.AddKeyFrame(	new KeyFrame(_time, _color.A/255f, 
							_tanIn, _tanOut, _continuity)	);
		}
		
		//---------------------------------------------------------------

		public void AddKeyFrame(	float _time, 
									float _r, float _g, 
									float _b, float _a,
									float _tanIn, float _tanOut, 
										CurveContinuity _continuity	)
		{
			// Values are used unscaled. EvaluateAt turns curve values back into a Color through
			// the float constructor, which works in 0 to 1, so 255 here does not mean a full
			// channel.
			r.AddKeyFrame(	new KeyFrame(_time, _r, 
							_tanIn, _tanOut, _continuity)	);

			g.AddKeyFrame(	new KeyFrame(_time, _g, 
							_tanIn, _tanOut, _continuity)	);

			b.AddKeyFrame(	new KeyFrame(_time, _b, 
							_tanIn, _tanOut, _continuity)	);

			a.AddKeyFrame(	new KeyFrame(_time, _a, 
							_tanIn, _tanOut, _continuity)	);
		}

		//---------------------------------------------------------------

		public Color EvaluateAt(float _time) 
		{
			// Each channel is evaluated separately at the same time, and the four floats form the
			// Color.
			return new Color(	r.EvaluateAt(_time), 
								g.EvaluateAt(_time),
								b.EvaluateAt(_time),
								a.EvaluateAt(_time)	);
		}
		
		//---------------------------------------------------------------

		public Color EvaluateAtNormalized(float _time) 
		{
			// Same as EvaluateAt, but through each curve's normalized evaluation.
			return new Color(	r.EvaluateAtNormalized(_time), 
								g.EvaluateAtNormalized(_time),
								b.EvaluateAtNormalized(_time),
								a.EvaluateAtNormalized(_time)	);
		}
		
		//---------------------------------------------------------------

		public void Get(int _index, KeyFrame _rKeyFrame, KeyFrame _gKeyFrame, KeyFrame _bKeyFrame, KeyFrame _aKeyFrame)
		{
			// One index is used for all four curves, so each of them needs a key at that index.
			r.Get(_index, _rKeyFrame);
			g.Get(_index, _gKeyFrame);
			b.Get(_index, _bKeyFrame);
			a.Get(_index, _aKeyFrame);
		}

		//---------------------------------------------------------------

		public void Set(int _index, KeyFrame _rKeyFrame, KeyFrame _gKeyFrame, KeyFrame _bKeyFrame, KeyFrame _aKeyFrame)
		{
			// Writes one key per channel at the same index.
			r.Set(_index, _rKeyFrame);
			g.Set(_index, _gKeyFrame);
			b.Set(_index, _bKeyFrame);
			a.Set(_index, _aKeyFrame);
		}

		//---------------------------------------------------------------

		public void RemoveAt(int _index)
		{
			// Removes the same index from each curve, so key positions stay aligned across
			// channels.
			r.RemoveAt(_index);
			g.RemoveAt(_index);
			b.RemoveAt(_index);
			a.RemoveAt(_index);
		}

		//---------------------------------------------------------------

		public void ComputeTangent(CurveTangent _tangentType) 
		{
			// Applies one tangent rule to every key of all four curves.
			r.ComputeTangent(_tangentType);
			g.ComputeTangent(_tangentType);
			b.ComputeTangent(_tangentType);
			a.ComputeTangent(_tangentType);
		}

		//---------------------------------------------------------------

		public void ComputeTangent(	int _keyframeIndex,
									CurveTangent _tangentInType,
									CurveTangent _tangentOutType) 
		{
			// Applies the in and out tangent rules to one key index on each curve.
			r.ComputeTangent(_keyframeIndex, _tangentInType, _tangentOutType);
			g.ComputeTangent(_keyframeIndex, _tangentInType, _tangentOutType);
			b.ComputeTangent(_keyframeIndex, _tangentInType, _tangentOutType);
			a.ComputeTangent(_keyframeIndex, _tangentInType, _tangentOutType);
		}
		
		#endregion

	}

	//-------------------------------------------------------------------

	#endregion
}
