/*
 * A data object that holds the latest grid samples and grid bounds. Its setters only store what
 * AreaPointsMapper assigns, and Lines stays null until the first assignment.
 */
using System.Collections.Generic;
using Geometry;
using S4.Core.Data.Objects;
using BRASATRA.ObjectModel.Interfaces;

namespace Licensing
{
	internal class MappingPoints : Agents.DataObject, IDataModel, Agents.IWorkItem
	{
		public MappingPoints() : base(DataObjectType.DataObject)
		{
		}

		public IList<Sample> Lines
		{
			get
			{
				return this.lines;
			}
			set
			{
				this.lines = value;
			}
		}

		public ViewBounds GridSize
		{
			get
			{
				return this.gridSize;
			}
			set
			{
				this.gridSize = value;
			}
		}

		private IList<Sample> lines;

		private ViewBounds gridSize;
	}
}
