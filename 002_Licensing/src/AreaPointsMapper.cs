/*
 * An agent that rebuilds a regular grid of mapping samples in the data model when its projection
 * or resolution sources change. UpdateSink lists the levels from highest down and sizes the cells
 * from the smallest step count. It widens the projection bounds to the largest level's spacing and
 * tags each cell with the levels whose spacing it falls on. It then transforms the cell positions
 * through the projection and keeps those within a distance limit set by each cell's lowest level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using S4.Core;
using Geometry;
using S4.Core.Data.Objects;

namespace Licensing
{
	internal class AreaPointsMapper : Agents.Agent, IMappingSink
	{
		public AreaPointsMapper(IStreamMapper projection, INamedSource mappingResolutionSettings, IDataModel mappingPoints) : base((Agents.IWorkItem)mappingPoints)
		{
			ArgumentGuard.ThrowIfNullNamed(projection, "projection");
			ArgumentGuard.ThrowIfNullNamed(mappingResolutionSettings, "mappingResolutionSettings");
			ArgumentGuard.ThrowIfNullNamed(mappingPoints, "mappingPoints");
			this.projection = projection;
			this.mappingResolutionSettings = mappingResolutionSettings;
			this.mappingPoints = mappingPoints;
			// Both sources are registered with the base agent, alongside mappingPoints as the
			// agent's own work item.
			this.AddSource((Agents.IWorkItem)projection);
			this.AddSource((Agents.IWorkItem)mappingResolutionSettings);
			this.SetPollInterval(100);
			// SkipInitialUpdate is static, so setting it affects every mapper built afterwards;
			// when it is set, InitializeScheduler is not called here.
			bool updateNow = !AreaPointsMapper.SkipInitialUpdate;
			if (updateNow)
			{
				this.InitializeScheduler();
			}
		}

		public static bool SkipInitialUpdate
		{
			get
			{
				return AreaPointsMapper.skipInitialUpdate;
			}
			set
			{
				AreaPointsMapper.skipInitialUpdate = value;
			}
		}

		protected override void UpdateSink(IList<Agents.IWorkItem> sources)
		{
			// The model is cleared under CanStart and only notified (Pause) at the end, once Lines
			// holds the new set.
			this.mappingPoints.CanStart();
			this.mappingPoints.Lines = new List<Sample>();
			// ToList fixes the levels once. The lazy GetLevels would otherwise reread the settings
			// on every pass by Min, Max and each cell.
			IEnumerable<ViewFlags2> levels = this.GetLevels().ToList<ViewFlags2>();
			AreaPointsMapper.MappingGrid grid = this.CreateGrid(levels);
			this.mappingPoints.GridSize = grid.Bounds;
			List<Point2D> positions = new List<Point2D>();
			List<ViewFlags2> cellFlags = new List<ViewFlags2>();
			// Positions and cellFlags are filled in the same column-major order, so index i in
			// each list refers to the same cell, which CreateSamples relies on.
			for (int i = 0; i < grid.ColumnCount; i++)
			{
				for (int j = 0; j < grid.RowCount; j++)
				{
					ViewFlags2 item = AreaPointsMapper.GetCellFlags(levels, grid, i, j);
					double x = grid.Bounds.Min.X + (double)i * grid.CellSize;
					double y = grid.Bounds.Min.Y + (double)j * grid.CellSize;
					positions.Add(new Point2D(x, y));
					cellFlags.Add(item);
				}
			}
			List<Sample> lines = this.CreateSamples(positions, cellFlags);
			this.mappingPoints.Lines = lines;
			this.mappingPoints.Pause();
		}

		private IEnumerable<ViewFlags2> GetLevels()
		{
			for (ViewFlags2 level = SpectrumExtensions.FindHighest(this.mappingResolutionSettings.SettingsSource.Levels); level != ViewFlags2.None; level = SpectrumExtensions.GetPreviousStep(level))
			{
				yield return level;
			}
		}

		/// <summary>
		/// Example with a smallest step count of 1: a level with 3 steps has spacing 3 and offset
		/// 1, so columns and rows 1, 4, 7 match. The smallest level has spacing 1 and offset 0, so
		/// it matches every cell. No cell therefore ends up as None.
		/// </summary>
		private static ViewFlags2 GetCellFlags(IEnumerable<ViewFlags2> levels, AreaPointsMapper.MappingGrid grid, int column, int row)
		{
			ViewFlags2 result = ViewFlags2.None;
			foreach (ViewFlags2 level in levels)
			{
				int spacing = SpectrumExtensions.GetStepCount(level) / grid.MinimumFlag;
				int offset = (spacing - 1) / 2;
				bool onGrid = (column - offset) % spacing == 0 && (row - offset) % spacing == 0;
				if (onGrid)
				{
					result |= level;
				}
			}
			return result;
		}

		private AreaPointsMapper.MappingGrid CreateGrid(IEnumerable<ViewFlags2> levels)
		{
			AreaPointsMapper.MappingGrid grid = new AreaPointsMapper.MappingGrid();
			// MinimumFlag stores the smallest step count; with no levels, Min throws
			// InvalidOperationException.
			grid.MinimumFlag = levels.Min((ViewFlags2 level) => SpectrumExtensions.GetStepCount(level));
			int maximum = levels.Max((ViewFlags2 level) => SpectrumExtensions.GetStepCount(level));
			grid.CellSize = grid.MinimumFlag * this.mappingResolutionSettings.SettingsSource.HighestLevelInterval;
			double alignment = (double)(maximum / grid.MinimumFlag) * grid.CellSize;
			// Example with cell size 2 and alignment 18: a Min.X of 5 aligns down to -9, plus a
			// half cell gives -8. A Max.X of 30 aligns up to 45, minus a half cell gives 44.
			double minX = AreaPointsMapper.AlignDown(this.projection.Projection.Min.X, alignment) + grid.CellSize / 2.0;
			double minY = AreaPointsMapper.AlignDown(this.projection.Projection.Min.Y, alignment) + grid.CellSize / 2.0;
			double maxX = AreaPointsMapper.AlignUp(this.projection.Projection.Max.X, alignment) - grid.CellSize / 2.0;
			double maxY = AreaPointsMapper.AlignUp(this.projection.Projection.Max.Y, alignment) - grid.CellSize / 2.0;
			grid.Bounds = new ViewBounds(new Point2D(minX, minY), new Point2D(maxX, maxY));
			// For a width of 52 and a cell of 2, (52+1)/2 = 26.5 rounds up to 27 columns, at X =
			// -8, -6, …, 44. The extra half cell keeps the column at Max from being lost to
			// rounding.
			grid.ColumnCount = (int)Math.Ceiling((grid.Bounds.Width + 0.5 * grid.CellSize) / grid.CellSize);
			grid.RowCount = (int)Math.Ceiling((grid.Bounds.Height + 0.5 * grid.CellSize) / grid.CellSize);
			return grid;
		}

		private static double AlignDown(double value, double alignment)
		{
			// Rounds to the nearest value of the form (k+0.5)·alignment at or below value; a value
			// already on that form is returned unchanged.
			double steps = Math.Floor((value - 0.5 * alignment) / alignment);
			return (0.5 + steps) * alignment;
		}

		private static double AlignUp(double value, double alignment)
		{
			double steps = Math.Ceiling((value - 0.5 * alignment) / alignment);
			return (0.5 + steps) * alignment;
		}

		private List<Sample> CreateSamples(List<Point2D> positions, List<ViewFlags2> cellFlags)
		{
			List<PlacementResult> results = this.projection.TransformPoints(positions).ToList<PlacementResult>();
			double radius = (double)this.mappingResolutionSettings.SettingsSource.HighestLevelInterval / Math.Sqrt(2.0);
			List<Sample> samples = new List<Sample>();
			for (int i = 0; i < results.Count; i++)
			{
				double limit = radius * (double)SpectrumExtensions.GetStepCount(SpectrumExtensions.FindLowest(cellFlags[i]));
				// Written as !(Distance > limit), so a distance equal to the limit, or NaN, is
				// kept.
				bool withinLimit = !(results[i].Distance > limit);
				if (withinLimit)
				{
					// Unlike AreaLines, these samples carry no tag.
					samples.Add(new Sample(new Paths.Point3D(results[i].Location.X, results[i].Location.Y, results[i].Location.Z), cellFlags[i], null));
				}
			}
			return samples;
		}

		protected override void Terminate()
		{
		}

		private readonly IStreamMapper projection;

		private readonly INamedSource mappingResolutionSettings;

		private readonly IDataModel mappingPoints;

		private static bool skipInitialUpdate;

		/// <summary>
		/// Holds what CreateGrid computes, so UpdateSink and GetCellFlags read one consistent set
		/// of values.
		/// </summary>
		private class MappingGrid
		{
			public double CellSize
			{
				get
				{
					return this.cellSize;
				}
				set
				{
					this.cellSize = value;
				}
			}

			public int ColumnCount
			{
				get
				{
					return this.columnCount;
				}
				set
				{
					this.columnCount = value;
				}
			}

			public int RowCount
			{
				get
				{
					return this.rowCount;
				}
				set
				{
					this.rowCount = value;
				}
			}

			public int MinimumFlag
			{
				get
				{
					return this.minimumFlag;
				}
				set
				{
					this.minimumFlag = value;
				}
			}

			public ViewBounds Bounds
			{
				get
				{
					return this.bounds;
				}
				set
				{
					this.bounds = value;
				}
			}

			private double cellSize;

			private int columnCount;

			private int rowCount;

			private int minimumFlag;

			private ViewBounds bounds;
		}
	}
}
