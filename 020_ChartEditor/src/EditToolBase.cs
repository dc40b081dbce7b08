/*
 * Base class for editing tools that react to cell input. Every pointer and activation callback is
 * an empty virtual method, so a subclass overrides only the events it handles. The constructor
 * validates and copies the supported edit modes and starts a new ChangeSet as the Session; Frame
 * stays null until a subclass assigns it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using s4dtd;
using s4dtg;
using EditState = S4.Core.ObjectId;
using EditMode = s4dtd.ActionButton;
using EditFrame = s4dtd.Curve;
using Figure = S4.Core.Point2D;

namespace ChartEditor
{
	public abstract class EditToolBase : ICellBehavior
	{
		public EditState Context
		{
			get
			{
				return this.context;
			}
		}

		public ICollection<EditMode> EditModes
		{
			get
			{
				return this.editModes;
			}

			private set
			{
				this.editModes = value;
			}
		}

		public ChangeLogBase Session
		{
			get
			{
				return this.session;
			}

			protected set
			{
				this.session = value;
			}
		}

		public virtual EditFrame Frame
		{
			get
			{
				return this.frame;
			}

			protected set
			{
				this.frame = value;
			}
		}

		/// <summary>
		/// Wraps the single mode in an array and defers to the sequence constructor, so a null mode
		/// is rejected there as a null element.
		/// </summary>
		protected EditToolBase(EditMode editMode)
			: this(new EditMode[] { editMode })
		{
		}

		public virtual void OnPressed(EditState state, Figure position)
		{
		}

		public virtual void OnReleased(EditState state, Figure position)
		{
		}

		public virtual void OnMoved(EditState state, Figure position)
		{
		}

		public virtual void OnDragStarted(EditState state, Figure position)
		{
		}

		public virtual void OnDragged(EditState state, Figure position)
		{
		}

		public virtual void OnDragEnded(EditState state, Figure position)
		{
		}

		public virtual void OnEntered(EditState state, Figure position)
		{
		}

		public virtual void OnLeft(EditState state, Figure position)
		{
		}

		public virtual void OnActivated(EditState state)
		{
		}

		protected EditToolBase(IEnumerable<EditMode> editModes)
		{
			if (editModes == null)
			{
				throw new ArgumentNullException("editModes");
			}
			// Copies the sequence into a list before the checks, so it is enumerated once and
			// later changes to the caller's sequence do not reach EditModes.
			this.EditModes = editModes.ToList<EditMode>();
			if (!this.EditModes.Any<EditMode>())
			{
				throw new ArgumentException("At least one edit mode is required.", "editModes");
			}
			if (this.EditModes.Any((EditMode mode) => mode == null))
			{
				throw new ArgumentException("Invalid edit mode (null).", "editModes");
			}
			this.Session = new ChangeSet();
		}

		private readonly EditState context = new EditState();

		private ICollection<EditMode> editModes;

		private ChangeLogBase session;

		private EditFrame frame;
	}
}
