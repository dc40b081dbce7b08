/*
 * Exposes the project's sitting, standing and custom ear heights as X, Y and Z, read live on each
 * access. Changed is raised whenever the project reports an ear height update.
 */
using System;
using System.ComponentModel.Composition;
using S4.Core;
using Geometry;
namespace Licensing
{
	internal class ProjectListener : IBoundsProvider2
	{
		private readonly IDocumentState project;
		public ProjectListener( IDocumentState project )
		{
			if( project == null )
			{
				throw new ArgumentNullException( "project" );
			}
			this.project = project;
			this.project.EarHeightUpdated += OnEarHeightUpdated;
		}
		private void OnEarHeightUpdated()
		{
			EventRaiser.Raise( Changed );
		}
		public double X
		{
			get { return project.EarHeightSitting; }
		}
		public double Y
		{
			get { return project.EarHeightStanding; }
		}
		public double Z
		{
			get { return project.EarHeightCustom; }
		}
		public event Action Changed;
	}
}
