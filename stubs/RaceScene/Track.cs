using System;
using System.Collections.Generic;

namespace RaceScene
{
	/// <summary>
	/// Stands in for the race scene: the track and the cars on it with their physics, engine content (a
	/// Unity scene) that these files don't hold. A plain stand-in, built with the game as the scene is:
	/// each car runs the laps (their lengths in hundreds of metres) on the clock it is stepped by, at a
	/// pace from its own specs as the garage shows them (CarSpecs): it speeds up at its motor's torque
	/// over its weight (m/s²) to a top speed of its motor's rpm over 1000 (m/s); a car with no motor
	/// stays put. The first car, the player's, starts as its launch grade says: a PERFECT start gains
	/// time, a FAIL one loses some. The player's stars: 0 for a lost race; for a won race 1, plus 1
	/// for a GOOD launch or 2 for a PERFECT one.
	/// </summary>
	public class Track
	{
		public const float METRES_PER_LENGTH = 100f;

		/// <summary>
		/// The seconds the player's car gains at the start by launch grade (below zero, loses).
		/// </summary>
		static readonly Dictionary<CarSteer.SteerGrade, float> LaunchGain = new Dictionary<CarSteer.SteerGrade, float>
		{
			{ CarSteer.SteerGrade.PERFECT, 0.5f }, { CarSteer.SteerGrade.GOOD, 0.2f }, { CarSteer.SteerGrade.NORMAL, 0f }, { CarSteer.SteerGrade.FAIL, -1.5f }
		};

		readonly float[] lapEnds;
		readonly float[] accel;
		readonly float[] top;
		readonly float[] gain;
		readonly CarSteer.SteerGrade launch;
		float time;

		public Track(List<RaceCarData> _cars, float[] _lapLengths, int _numLap, CarSteer.SteerGrade _launch)
		{
			this.lapEnds = new float[_numLap];
			for (int i = 0; i < _numLap; i++)
			{
				this.lapEnds[i] = (i > 0 ? this.lapEnds[i - 1] : 0f) + _lapLengths[i % _lapLengths.Length] * METRES_PER_LENGTH;
			}
			this.accel = new float[_cars.Count];
			this.top = new float[_cars.Count];
			this.gain = new float[_cars.Count];
			for (int i = 0; i < _cars.Count; i++)
			{
				CarSpecs specs = new CarSpecs(_cars[i]);
				this.accel[i] = specs.Weight > 0f ? specs.Torque / specs.Weight : 0f;
				this.top[i] = specs.Rpm / 1000f;
			}
			this.gain[0] = LaunchGain[_launch];
			this.launch = _launch;
		}

		float Length => this.lapEnds[this.lapEnds.Length - 1];

		public void Step(float _seconds)
		{
			this.time += _seconds;
		}

		/// <summary>The metres the car has run.</summary>
		public float Distance(int _car)
		{
			float t = this.time + this.gain[_car];
			if (t <= 0f || this.top[_car] <= 0f || this.accel[_car] <= 0f)
			{
				return 0f;
			}
			float t1 = this.top[_car] / this.accel[_car];
			float d = t < t1 ? 0.5f * this.accel[_car] * t * t : 0.5f * this.top[_car] * t1 + this.top[_car] * (t - t1);
			return Math.Min(d, this.Length);
		}

		/// <summary>The share of the whole race the car has run, 0 to 1.</summary>
		public float Progress(int _car)
		{
			return this.Distance(_car) / this.Length;
		}

		/// <summary>The car's speed in m/s (0 once it has finished).</summary>
		public float Speed(int _car)
		{
			float t = this.time + this.gain[_car];
			return t <= 0f || this.Distance(_car) >= this.Length ? 0f : Math.Min(this.accel[_car] * t, this.top[_car]);
		}

		public int LapsDone(int _car)
		{
			float d = this.Distance(_car);
			return Array.FindAll(this.lapEnds, end => d >= end).Length;
		}

		/// <summary>The time on the track's clock when the car crosses the line (infinity for a car that never moves).</summary>
		public float FinishTime(int _car)
		{
			if (this.top[_car] <= 0f || this.accel[_car] <= 0f)
			{
				return float.PositiveInfinity;
			}
			float t1 = this.top[_car] / this.accel[_car];
			float d1 = 0.5f * this.top[_car] * t1;
			float t = this.Length <= d1 ? (float)Math.Sqrt(2f * this.Length / this.accel[_car]) : t1 + (this.Length - d1) / this.top[_car];
			return t - this.gain[_car];
		}

		/// <summary>Whether no other car crossed the line before this one.</summary>
		public bool IsFirst(int _car)
		{
			for (int i = 0; i < this.top.Length; i++)
			{
				if (i != _car && this.FinishTime(i) < this.FinishTime(_car))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>The player's stars for the race.</summary>
		public int Stars()
		{
			if (!this.IsFirst(0))
			{
				return 0;
			}
			return 1 + (this.launch == CarSteer.SteerGrade.PERFECT ? 2 : this.launch == CarSteer.SteerGrade.GOOD ? 1 : 0);
		}
	}
}
