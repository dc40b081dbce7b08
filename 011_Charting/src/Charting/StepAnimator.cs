using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Charting
{
	/// <summary>
	/// A timer with components to create an animation
	/// </summary>
	public class StepAnimator : System.Windows.Forms.Timer 
	{
		/// <summary>Contains the number of remaining steps</summary>
		private int remainingSteps = 0;
		/// <summary>Contains the duration of the animation in ms</summary>
		private int duration = 100;
		/// <summary>Contains the total number of animation steps</summary>
		private int stepCount = 10;
		/// <summary>Contains the delay before the first step in ms</summary>
		private int startDelay =  0;
		/// <summary>indicates whether the start delay is still pending</summary>
		private bool delayPending = false;
		/// <summary>containes an object with custom data</summary>
		private object userData;
		/// <summary>Designer components</summary>
		private System.ComponentModel.IContainer components;

		/// <summary>Raised for every animation step</summary>
		[Description("Action for each step of the animation"), Category("Animator")]
		public event LabelChangedHandler Step 
		{
			add { stepHandlers += value; }
			remove { stepHandlers -= value; }
		}
		/// <summary>Raised immediately when a delayed animation is started</summary>
		[Description("Action for the first step of the animation"), Category("Animator")]
		public event LabelChangedHandler FirstStep 
		{
			add { firstStepHandlers += value; }
			remove { firstStepHandlers -= value; }
		}
		/// <summary>Initializes a new instance of the Animator class</summary>
		public StepAnimator () 
		{ 
		}
		/// <summary>Initializes a new instance of the Animator class</summary>
		/// <param name="container">Container.</param>
		public StepAnimator ( System.ComponentModel.IContainer container ) : base ( container ) 
		{ 
		}
		/// <summary>Triggers the start of the animation</summary>
		public void StartAnimation ()
		{
			StartAnimation ( null );
		}
		/// <summary>Triggers the start of the animation</summary>
		/// <param name="data">Custom user data, given to the StepEventHandler</param>
		/// <remarks> Use this to provide the eventhandlers Animator with a custom object (e.g.
		/// string, objects). Use <see cref="System.Windows.Forms.Timer.Stop"/> to stop the (delayed) animation.</remarks>
		public void StartAnimation ( object data )
		{
			// Stopping first restarts an animation already running instead of letting two
			// sequences overlap.
			Stop ( );
			userData = data;
			// The step counter is reset on every start, so a restart always delivers the full
			// StepCount steps.
			remainingSteps = stepCount;
			if ( startDelay > 0 ) 
			{
				// With a delay, the first tick only ends the delay; OnTick then switches Interval
				// to the step rate.
				Interval = startDelay;
				delayPending = true;
				//Fire the Step Event immediately.
				if ( firstStepHandlers != null ) 
				{
					// FirstStep reports 0 percent at once, so handlers can show a starting state
					// during the delay.
					firstStepHandlers ( this, new AnimatorStepEventArgs ( 0, stepCount, userData ) );
				}
			} 
			else
			{
				// Integer step interval, rounded down: Duration 100 and StepCount 10 give 10 ms;
				// Duration 100 and StepCount 3 give 33 ms. A StepCount of zero divides by zero and
				// yields a value that cannot be used as an interval.
				Interval = ( int ) Math.Floor ( ( 1.0 * Duration ) / stepCount );
				delayPending = false;
			}

			Start ( );
		}
		/// <summary>Raises an Animator Step Event for each tick after the start delay</summary>
		/// <param name="e">Eventargs</param>
		protected override void OnTick ( EventArgs e )
		{
			base.OnTick ( e );

			// The delay tick raises no Step event and uses no step; steps begin on the next tick.
			if ( delayPending )
			{
				delayPending = false;
				Interval = ( int ) Math.Floor ( ( 1.0 * Duration ) / stepCount );
				return;
			} 
			else 
			{
				remainingSteps--;
			}
	
			if ( remainingSteps == 0 )
			{				
				// The timer stops on the last step, yet the Step event for that step is still
				// raised below with 100 percent and 0 steps left.
				Stop ( );
			}

			if ( stepHandlers != null )
			{
				// Percent done counts completed steps: with 10 steps, the third tick gives 30 and
				// the last gives 100.
				stepHandlers( this, new AnimatorStepEventArgs ( (float)(100.0 * ( stepCount - remainingSteps ))/ stepCount, remainingSteps, userData ) );
			}
		}
		/// <summary>The number of AnimatorStep - Events raised within the duration timespan</summary>
		[Description("Number of AnimatorStep-Events raised within the Duration TimeSpan."), Category("Animator")]
		[DefaultValue(10)]
		public int StepCount 
		{
			get { return stepCount; }
			set 
			{
				if (stepCount != value) 
				{
					stepCount = value;
				}
			}
		}
		/// <summary>Duration of the animation in ms</summary>
		[Description("Duration of the animation in Milliseconds")]
		[Category("Animator")]
		[DefaultValue(100)]
		public int Duration
		{
			get { return duration; }
			set { duration = value; }
		}
		/// <summary>Delay to wait till the step that registered to the 'Step'-Event is called</summary>
		[Description("Timespan to elapse between the call of StartAnimation and the first AnimatorStep. Used for delayed animations."), Category("Animator")]
		[DefaultValue(0)]
		public int StartDelay 
		{
			get { return startDelay; }
			set { startDelay = value; }
		}
		/// <summary>The number of AnimatorStep - Events still to be raised</summary>
		[Browsable(false)]
		public int RemainingSteps { get { return remainingSteps; } }
		/// <summary>StepEvent, fired every AnimationResolution Milliseconds after the AnimationDelay is elapsed</summary>
		private event LabelChangedHandler stepHandlers;
		/// <summary>beginAinmation Event, fired immediately after StartAnimation is called until the first Step-Event is fired</summary>
		private event LabelChangedHandler firstStepHandlers;
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) components.Dispose();
			}
			base.Dispose( disposing );
		}
		#region Designerunterstützung
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit einem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion
    }
}
