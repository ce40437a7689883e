using System;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// Provides data for timer events.
	/// </summary>
	public class TimerEventArgs : EventArgs
	{
		#region Fields

		/// <summary>
		/// The constructor used fixes the mode: a start event carries interval and handler; a stop
		/// event carries the timer.
		/// </summary>
		private bool isStart;
		private Object timer;
		private Int32 interval;
		private EventHandler handler;
		private bool isHandled;

		#endregion 

		/// <summary>
		/// Initializes a new instance of the <see cref="TimerEventArgs"/> class.
		/// </summary>
		/// <param name="timer">The timer.</param>
		public TimerEventArgs(Object timer)
		{
			// Stop mode leaves interval 0 and handler null.
			this.timer = timer;
			this.isStart = false;
			this.isHandled = false;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TimerEventArgs"/> class.
		/// </summary>
		/// <param name="interval">The interval.</param>
		/// <param name="handler">The handler.</param>
		public TimerEventArgs(Int32 interval, EventHandler handler)
		{
			// Start mode leaves Timer null; a handler may assign the timer it created so a later
			// stop can find it.
			this.interval = interval;
			this.handler = handler;
			this.isStart = true;
			this.isHandled = false;
		}

		/// <summary>
		/// Gets a value indicating whether the operation is to start or stop timer.
		/// </summary>		
		/// <value>
		/// 	<b>true</b> to indicate start operation; <b>false</b> to indicate stop operation.
		/// </value>
		public bool IsStart
		{
			get { return this.isStart; }
		}

		/// <summary>
		/// Gets or sets the timer object to stop.
		/// </summary>
		public Object Timer
		{
			// Settable so a start handler can hand back the timer object it created.
			get { return this.timer; }
			set { this.timer = value; }
		}

		/// <summary>
		/// Gets the reacurring interval between two events.
		/// </summary>
		public int Interval
		{
			get { return this.interval; }
		}

		/// <summary>
		/// Gets the event handler for timer events.
		/// </summary>
		public EventHandler Handler
		{
			get { return this.handler; }
		}

		/// <summary>
		/// Gets or sets if this event has been handled and should not invoke the default handler.
		/// </summary>
		/// <value>
		/// <b>true</b> to indicate that this event has been handled; <b>false</b> otherwise.
		/// </value>
		public bool IsHandled
		{
			// When true, the raiser should not run its own timer logic.
			get { return isHandled; }
			set { isHandled = value; }
		}
	}
}
