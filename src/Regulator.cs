namespace Selvavan.Microbes
{
	/// <summary>
	/// A Regulator object can be used to execute code at a given time interval.
	/// </summary>
	public class Regulator
	{
		/// <summary>
		/// The time (in milliseconds) for the next update.
		/// </summary>
		private long _nextUpdateTime;

		/// <summary>
		/// Creates a regulator with a default update period of 10 milliseconds.
		/// </summary>
		public Regulator()
		{
			// A random 0 to 999 ms start offset spreads first updates of regulators created
			// together.
			_nextUpdateTime = Time.TimeNowMs + Microbes.Random.Next(0, 1000);
			UpdatePeriod = 10;
		}

		/// <summary>
		/// Creates a regulator with a given updates per second rate.
		/// </summary>
		/// <param name="updatesPerSecond">The number of times per second an update should occur.</param>
		public Regulator(float updatesPerSecond)
			: this()
		{
			// UpdatesPerSecond also sets the period, e.g. 4 per second gives 250 ms.
			UpdatesPerSecond = updatesPerSecond;
		}

		/// <summary>
		/// Creates a regulator with a given update rate and variator period.
		/// </summary>
		/// <param name="updatesPerSecond">How often per second an update should occur.</param>
		/// <param name="updatePeriodVariator">The amount of time in ms within which the period will be variated.</param>
		public Regulator(float updatesPerSecond, long updatePeriodVariator)
			: this(updatesPerSecond)
		{
			UpdatePeriodVariator = updatePeriodVariator;
		}

		/// <summary>
		/// Reports ready and schedules the next update, so each due period yields true to one
		/// caller only.
		/// </summary>
		public bool IsReady
		{
			get
			{
				if (UpdatePeriod == 0) // 0 indicates that regulator is disabled
				{
					return true;
				}

				if (UpdatePeriod < 0) // UpdatePeriod values less than 0 indicate that update should never occur
				{
					return false;
				}

				long currentTime = Time.TimeNowMs;

				if (currentTime >= _nextUpdateTime)
				{
					// We add a bit of randomness to the next update time, to try to avoid update pile-ups if this regulator is used several times...
					_nextUpdateTime = currentTime + UpdatePeriod + (long)((Microbes.Random.NextDouble() - Microbes.Random.NextDouble()) * UpdatePeriodVariator);

					return true;

				}
				return false;
			}
		}

		/// <summary>
		/// Same test as IsReady but leaves the schedule unchanged, so it may be polled repeatedly.
		/// </summary>
		public bool IsReadyWithoutReset
		{
			get
			{
				if (UpdatePeriod == 0) // 0 indicates that regulator is disabled
				{
					return true;
				}

				if (UpdatePeriod < 0) // UpdatePeriod values less than 0 indicate that update should never occur
				{
					return false;
				}

				long currentTime = Time.TimeNowMs;
				if (currentTime >= _nextUpdateTime)
				{
					return true;
				}

				return false;
			}
		}

		/// <summary>
		/// The period in milliseconds to schedule updates.
		/// </summary>
		public long UpdatePeriod { get; set; }

		public long UpdatePeriodVariator { get; set; }

		public float UpdatesPerSecond
		{
			get
			{
				if (0 == UpdatePeriod)
				{
					return 0;
				}

				if (UpdatePeriod < 0)
				{
					return -1;
				}

				return 1000f / UpdatePeriod;
			}
			set
			{
				if (value > 0)
				{
					// Truncated to whole ms, e.g. 3 per second gives 333; rates above 1000 give 0,
					// which disables regulation.
					UpdatePeriod = (long)(1000f / value);
				}
				else if (value == 0)
				{
					UpdatePeriod = 0;
				}
				else if (value < 0)
				{
					// Any negative rate maps to -1, meaning never ready.
					UpdatePeriod = -1;
				}
			}
		}
	}
}
