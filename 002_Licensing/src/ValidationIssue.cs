/*
 * Immutable value describing one diagnostic: its severity, display text and the id of the object
 * it concerns.
 */
using System;
using BRASATRA.Focus.DerivedModel;

namespace Licensing
{
	public struct ValidationIssue
	{
		private string message; private string id; private BRASATRA.Focus.DerivedModel.Severity severity;
		/// <summary>
		/// Clearing this to default first lets the property setters run before every field has been
		/// assigned.
		/// </summary>
		public ValidationIssue(BRASATRA.Focus.DerivedModel.Severity severity, string message, string id) { this = default(ValidationIssue); Severity = severity; Message = message; Id = id; }
		public string Message { get => message; private set => message = value; }
		public string Id { get => id; private set => id = value; }
		public BRASATRA.Focus.DerivedModel.Severity Severity
		{
			get { return severity; }
			private set { severity = value; }
		}

		/// <summary>
		/// Equals is not overridden, so the default struct equality compares all three fields, and
		/// SequenceEqual elsewhere depends on this.
		/// </summary>
		public static bool operator ==(ValidationIssue x, ValidationIssue y)
		{
			return x.Equals(y);
		}

		public static bool operator !=(ValidationIssue x, ValidationIssue y)
		{
			return !x.Equals(y);
		}

		public override string ToString()
		{
			return string.Format("[{0}] {1} (Id: {2})", Severity, Message, Id);
		}
	}
}
