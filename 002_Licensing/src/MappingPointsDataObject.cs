/*
 * Exposes the level line points as a cached list of samples. The list is read through
 * guiFramework.Invoke on first access and kept until the source raises Changed. That event drops
 * the cache and calls PointsChanged, which is Pause by default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Geometry;
using BRASATRA.ObjectModel.Interfaces;
using s4fgi;
using S4.Core.Data.Objects;

namespace Licensing
{
    internal class MappingPointsDataObject : Agents.DataObject, IDataModel, Agents.IWorkItem
	{
		private readonly IStatusReporter levelLinePointsDataObject;
		private readonly GuiFramework guiFramework;
		private IList<Sample> simulationPoints;
		private Action pointsChanged;

		public MappingPointsDataObject(IStatusReporter levelLinePointsDataObject, GuiFramework guiFramework) :
			base(DataObjectType.StandardObject)
		{
			this.levelLinePointsDataObject = levelLinePointsDataObject;
			this.guiFramework = guiFramework;
			levelLinePointsDataObject.Changed += ResetOutputPoints;
			// PointsChanged can be replaced and runs after the cache has been cleared.
			PointsChanged = Pause;
		}

		private void ResetOutputPoints()
		{
			simulationPoints = null;
			PointsChanged();
		}

		public IList<Sample> Lines
		{
			get
			{
				IList<Sample> result = simulationPoints;
				if (result == null)
					result = guiFramework.Invoke<List<Sample>>(GetSimulationPoints);
				simulationPoints = result;
				return result;
			}
			// Setting Lines, and any access to GridSize, throws NotSupportedException.
			set 
            { 
                throw new NotSupportedException(); 
            }
		}

		public ViewBounds GridSize
		{
			get
			{
				throw new NotSupportedException();
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		public Action PointsChanged
		{
			get { return pointsChanged;  }
			set { pointsChanged = value; }
		}

		private List<Sample> GetSimulationPoints()
		{
			return levelLinePointsDataObject.Lines.ToList();
		}
	} 
}
