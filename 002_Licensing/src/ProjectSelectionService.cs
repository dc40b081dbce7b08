/*
 * Exposes the project's current selection as a value holder: Value reads the selection, and Assign
 * writes a shape through the project. Owner change notices from the project are forwarded as
 * ValueChanged with the selection read at that moment.
 */
using System;


namespace Licensing
{
	internal class ProjectSelectionService : Licensing.IValueHolder3
	{
		private readonly Licensing.IDocumentState project;
		private System.Action<object> valueChanged = null;
		public ProjectSelectionService(Licensing.IDocumentState project)
		{
			if (project == null)
			{
				throw new System.ArgumentNullException("project");
			}
			this.project = project;
			this.project.OwnerChanged += OnOwnerChanged;
		}
		public object Value
		{
			get
			{
				return project.Selected;
			}
		}
		public void Assign(object value)
		{
			// Only ShapeBase instances can be selected; null or any other type throws
			// ArgumentException before the project is touched.
			Licensing.ShapeBase projectObject = value as Licensing.ShapeBase;
			if (projectObject == null)
			{
				throw new System.ArgumentException("Cannot select an object that is not an TELVETIXFocusProjectObject.");
			}
			project.SetSelected(null, projectObject);
		}
		public void Accept(object value)
		{
			throw new System.NotImplementedException("It is (not yet) possible to change the projects selection on the way");
		}
		public void Clear()
		{
			throw new System.NotImplementedException("It is (not yet) possible to change the projects selection on the way");
		}
		/// <summary>
		/// Same lock-free CompareExchange loop as the other events: the handler list is rebuilt and
		/// swapped in, retrying if another thread changed it first.
		/// </summary>
		public event System.Action<object> ValueChanged
		{
			add
			{
				System.Action<object> original;
				System.Action<object> current = valueChanged;
				do
				{
					original = current;
					System.Action<object> combined = (System.Action<object>)System.Delegate.Combine(original, value);
					current = System.Threading.Interlocked.CompareExchange(ref valueChanged, combined, original);
				}
				while ((object)current != (object)original);
			}
			remove
			{
				System.Action<object> original;
				System.Action<object> current = valueChanged;
				do
				{
					original = current;
					System.Action<object> remaining = (System.Action<object>)System.Delegate.Remove(original, value);
					current = System.Threading.Interlocked.CompareExchange(ref valueChanged, remaining, original);
				}
				while ((object)current != (object)original);
			}
		}
		private void OnOwnerChanged(object sender, System.EventArgs e)
		{
			// Reading the delegate into a local avoids a race with unsubscribing between the check
			// and the call.
			System.Action<object> action = valueChanged;
			if (action != null)
			{
				action(Value);
			}
		}
	}
}
