/*
 * Handles directions on a sphere. It turns a rotated vector into an azimuth phi and a polar theta
 * in radians, and finds the 5-degree cell around a pair of angles. SphericalGrid lays out a
 * theta-by-phi grid with steps in degrees, symmetry folding, bilinear interpolation weights and
 * binary storage. The grid index is built lazily: setters and DeserializeFrom raise a dirty flag,
 * and UpdateIndex rebuilds cellTheta, cellPhi and cellMap on the next query. At theta index 0, and
 * at the last theta index on a full sphere, all phi indices share the phi 0 cell.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Security.Policy;

namespace s3
{
	public class SphereMath
	{
		private SphereMath() { }


		public static void ConvertVectorToAngles(double[] vector, double[] rotation, out double theta, out double phi)
		{
			int i;
			double[] v = new double[3];

			theta = 0.0;
			phi = 0.0;

			EulerRotation rotator = new EulerRotation(rotation[0], rotation[1], rotation[2]);
			double length = Math.Sqrt(vector[0] * vector[0] + vector[1] * vector[1] + vector[2] * vector[2]);
			// A vector shorter than 1e-6 returns with both angles 0.
			if (length < 0.000001)
			{
				return;
			}
			for (i = 0; i <= 2; i++)
			{
				v[i] = vector[i];
			}
			rotator.Rotate(v, true);
			for (i = 0; i <= 2; i++)
			{
				v[i] = v[i] / length;
			}
			// phi is the angle from +x toward +z, moved into [0, 2pi). For example, (-1, 0, 1)
			// gives -pi/4 - pi = -5pi/4, which becomes 3pi/4 after adding 2pi; (1, 0, -1) gives
			// -pi/4, which becomes 7pi/4.
			if (v[0] != 0.0 && v[2] != 0.0)
			{
				phi = Math.Atan(v[2] / v[0]);
				if (v[0] < 0.0 && v[2] > 0.0)
				{
					phi = phi - Math.PI;
				}
				if (v[0] < 0.0 && v[2] < 0.0)
				{
					phi = phi + Math.PI;
				}
			}
			else
			{
				// On an axis atan is skipped: x = 0 gives pi/2 or 3pi/2 by the sign of z, z = 0
				// gives 0 or pi by the sign of x, and x = z = 0 gives 0.
				if (v[0] == 0.0)
				{
					if (v[2] < 0.0)
					{
						phi = Math.PI * 1.5;
					}
					if (v[2] > 0.0)
					{
						phi = Math.PI * 0.5;
					}
					if (v[2] == 0.0)
					{
						phi = 0.0;
					}
				}
				if (v[2] == 0.0)
				{
					if (v[0] < 0.0)
					{
						phi = Math.PI;
					}
					if (v[0] > 0.0)
					{
						phi = 0.0;
					}
				}
			}
			if (phi < 0)
			{
				phi = phi + 2 * Math.PI;
			}

			theta = Math.PI - MathUtil.ArcCos(v[1]);
		}

		/// <summary>
		/// Degrees divided by 5 give the cell position; adding 1e-5 keeps a multiple of 5 degrees
		/// that converts a hair short in its own cell. thetaHigh stays at 36 once thetaLow reaches
		/// it, and phi wraps at 72. Theta 47 degrees gives cells 9 and 10 with fraction about 0.4;
		/// phi 358 degrees gives cells 71 and 0 with fraction about 0.6.
		/// </summary>
		public static void GetGridCell(double theta, double phi, out int thetaLow, out int thetaHigh, out double thetaFraction, out int phiLow, out int phiHigh, out double phiFraction)
		{
			double thetaPos = theta * 0.2 * 57.29577951308232 + 0.00001;
			int thetaCell = (int)thetaPos;
			thetaPos = thetaPos - (int)thetaPos;

			int thetaNext;
			if (thetaCell < 36)
			{
				thetaNext = (thetaCell + 1);
			}
			else
			{
				thetaNext = (thetaCell);
			}

			double phiPos;
			phiPos = phi * 0.2 * 57.29577951308232 + 0.00001;
			int phiCell = (int)phiPos % 72;
			phiPos = phiPos - (int)phiPos;

			int phiNext = ((phiCell + 1) % 72);

			thetaLow = thetaCell;
			thetaHigh = thetaNext;
			thetaFraction = thetaPos;

			phiLow = phiCell;
			phiHigh = phiNext;
			phiFraction = phiPos;
			return;
		}

		/// <summary>
		/// Cells sit at multiples of ThetaStep from 0 to 180 degrees (90 for a half sphere) and at
		/// multiples of PhiStep over the span the symmetry leaves; a default grid uses 5-degree
		/// steps and None symmetry.
		/// </summary>
		public class SphericalGrid : IWritable, IReadable, IObjectProvider
		{
			private double thetaStep = 5.0;

			private double phiStep = 5.0;
			private bool dirty = true;
			private GridSymmetry symmetry;
			private bool halfSphere;

			/// <summary>
			/// cellTheta and cellPhi give the theta and phi index of each cell number; cellMap maps
			/// [phi, theta] back to the cell number, or to -1 for a repeated pole entry.
			/// </summary>
			private short[] cellTheta;
			private short[] cellPhi;
			private int[,] cellMap;

			public SphericalGrid()
			{
			}


			public SphericalGrid(GridSymmetry symmetry, bool halfSphere, double phiStep, double thetaStep)
			{
				this.symmetry = symmetry;
				this.halfSphere = halfSphere;
				this.phiStep = phiStep;
				this.thetaStep = thetaStep;
			}

			public static string SymmetryName(GridSymmetry symmetry)
			{
				switch (symmetry)
				{

					case GridSymmetry.Axial:
						{
							return "Axial";
						}
					case GridSymmetry.Quarter:
						{
							return "Quarter";
						}
					case GridSymmetry.Horizontal:
						{
							return "Horizontal";
						}
					case GridSymmetry.Vertical:
						{
							return "Vertical";
						}
					case GridSymmetry.None:
						{
							return "None";
						}
					default:
						{
							break;
						}
				}
				return "???";
			}
			/// <summary>
			/// Copies only the four settings, through the properties, so the target is marked dirty
			/// and builds its own index.
			/// </summary>
			public void CopyTo(SphericalGrid target)
			{
				target.PhiStep = this.phiStep;
				target.ThetaStep = this.thetaStep;
				target.HalfSphere = this.halfSphere;
				target.Symmetry = this.symmetry;
			}

			public SphericalGrid Clone()
			{
				SphericalGrid copy = new SphericalGrid();
				this.CopyTo(copy);
				return copy;
			}
			public double ThetaStep
			{
				get
				{
					return thetaStep;
				}
				set
				{
					this.dirty = true;
					this.thetaStep = value;
				}
			}
			public double PhiStep
			{
				get
				{
					return phiStep;
				}
				set
				{
					this.dirty = true;
					this.phiStep = value;
				}
			}
			public bool HalfSphere
			{
				get
				{
					return halfSphere;
				}
				set
				{
					this.dirty = true;
					this.halfSphere = value;
				}
			}
			public GridSymmetry Symmetry
			{
				get
				{
					return symmetry;
				}
				set
				{
					this.dirty = true;
					this.symmetry = value;
				}
			}




			/// <summary>
			/// With a 10-degree step, None gives 36 (360 wraps onto 0, so there is no end point),
			/// Vertical and Horizontal give 19, Quarter 10 and Axial 1; a step that does not divide
			/// the span is truncated.
			/// </summary>
			public int CountPhi()
			{
				int count = 0;
				double step = this.phiStep;
				switch (this.symmetry)
				{
					case GridSymmetry.None:
						{
							count = (int)(360.0 / step);
							break;
						}
					case GridSymmetry.Vertical:
					case GridSymmetry.Horizontal:
						{
							count = (int)(180.0 / step) + 1;
							break;
						}
					case GridSymmetry.Quarter:
						{
							count = (int)(90.0 / step) + 1;
							break;
						}
					case GridSymmetry.Axial:
						{
							count = 1;
							break;
						}
				}
				return count;
			}
			public int CountTheta()
			{
				int count = 0;
				double step = this.thetaStep;
				count = (int)(180.0 / step) + 1;
				if (this.halfSphere)
				{
					count = (int)((90.0 / step) + 1);
				}
				return count;
			}

			/// <summary>
			/// Each pole row keeps one cell instead of phiCount: a 10-degree None full sphere gives
			/// 19*36 - 2*35 = 614, and a half sphere gives 10*36 - 35 = 325.
			/// </summary>
			public int TotalCells()
			{
				int total = 0;
				int thetaCount = this.CountTheta();
				int phiCount = this.CountPhi();
				if (this.halfSphere)
				{
					total = thetaCount * phiCount - (phiCount - 1);
				}
				else
				{
					total = thetaCount * phiCount - 2 * (phiCount - 1);
				}
				return total;
			}

			/// <summary>
			/// Numbers cells phi-major, theta-minor; pole entries for phi index above 0 get -1
			/// instead of a number, so the count matches TotalCells.
			/// </summary>
			private void UpdateIndex()
			{
				if (!this.dirty)
				{
					return;
				}
				bool skip = false;
				int phiIndex = 0;
				int thetaIndex = 0;
				int cell = 0;
				int cellCount = this.TotalCells();
				int phiCount = this.CountPhi();
				int thetaCount = this.CountTheta();
				this.cellTheta = new short[cellCount];
				this.cellPhi = new short[cellCount];
				this.cellMap = new int[phiCount,thetaCount];
				for (phiIndex = 0; phiIndex < phiCount; phiIndex++)
				{
					for (thetaIndex = 0; thetaIndex < thetaCount; thetaIndex++)
					{
						skip = false;
						if (thetaIndex == 0 && phiIndex > 0)
						{
							skip = true;
						}
						if (thetaIndex == thetaCount - 1 && phiIndex > 0 && !this.halfSphere)
						{
							skip = true;
						}
						if (!skip)
						{
							this.cellTheta[cell] = ((short)thetaIndex);
							this.cellPhi[cell] = ((short)phiIndex);
							this.cellMap[phiIndex,thetaIndex] = cell;
							cell++;
						}
						else
						{
							this.cellMap[phiIndex,thetaIndex] = -1;
						}
					}
				}

				this.dirty = false;
			}


			public void GetCellIndices(out short[] thetaIndices, out short[] phiIndices)
			{
				this.UpdateIndex();
				int count = this.cellPhi.Length;
				phiIndices = new short[count];
				thetaIndices = new short[count];
				for (int i = 0; i < count; i++)
				{
					thetaIndices[i] = this.cellTheta[i];
					phiIndices[i] = this.cellPhi[i];
				}
			}

			// retrun values in radian
			public void GetCellAngles(out double[] thetas, out double[] phis)
			{
				this.UpdateIndex();
				int count = this.cellPhi.Length;
				phis = new double[count];
				thetas = new double[count];
				for (int i = 0; i < count; i++)
				{
					thetas[i] = 0.017453292519943295 * ((double)this.cellTheta[i]) * this.thetaStep;
					if (this.symmetry == GridSymmetry.Horizontal)
					{
						// Horizontal grids count phi from 90 degrees, so with a 10-degree step phi
						// index 18 is 270 degrees; GetInterpolationWeights subtracts the same 90
						// degrees.
						phis[i] = 1.5707963267948966 + 0.017453292519943295 * ((double)this.cellPhi[i]) * this.phiStep;
					}
					else
					{
						phis[i] = 0.017453292519943295 * ((double)this.cellPhi[i]) * this.phiStep;
					}
				}
			}

			public int GetCellIndex(int phiIndex, int thetaIndex)
			{
				this.UpdateIndex();
				// Pole rows collapse onto phi index 0, the only entry there with a cell number;
				// indices outside the grid throw IndexOutOfRangeException.
				if (thetaIndex == 0 || thetaIndex == this.CountTheta() - 1 && !this.halfSphere)
				{
					phiIndex = 0;
				}
				return this.cellMap[phiIndex,thetaIndex];
			}


			public int GetInterpolationWeights(double phi, double theta, out int[] cells, out double[] weights)
			{
				double phiPos = 0.0;
				double thetaPos = 0.0;
				double phiFraction = 0.0;
				double thetaFraction = 0.0;

				int phiLow = 0;
				int phiHigh = 0;
				int thetaLow = 0;
				int thetaHigh = 0;
				cells = new int[4];
				weights = new double[4];
				// Theta past 90 degrees on a half sphere returns -1, leaving cells and weights
				// zero-filled.
				if (this.halfSphere && theta > 1.5707963267948966)
				{
					return -1;
				}
				switch (this.symmetry)
				{
					case GridSymmetry.Axial:
						{
							phi = 0.0;
							break;
						}
					case GridSymmetry.Quarter:
						{
							// Folds phi into [0, 90] degrees: 300 becomes 60, 200 becomes 20 and
							// 120 becomes 60.
							if (phi >= 4.71238898038469)
							{
								phi = 6.283185307179586 - phi;
							}
							else if (phi >= Math.PI)
							{
								phi -= Math.PI;
							}
							else if (phi >= 1.5707963267948966)
							{
								phi = Math.PI - phi;
							}
							break;
						}
					case GridSymmetry.Vertical:
						{
							if (phi >= Math.PI)
							{
								phi = 6.283185307179586 - phi;
							}
							break;
						}
					case GridSymmetry.Horizontal:
						{
							// Theta near 0 or 2pi snaps phi to 0. Otherwise phi is measured from
							// 90 degrees and mirrored into [0, 180], so 10 and 170 degrees both
							// give 80, and 190 and 350 both give 100.
							if (Math.Abs(theta) < 0.0001 || Math.Abs(theta - 6.283185307179586) < 0.0001)
							{
								phi = 0.0;
							}
							else
							{
								phi -= 1.5707963267948966;
								if (phi < 0.0)
								{
									phi = -phi;
								}
								else if (phi >= Math.PI)
								{
									phi = 6.283185307179586 - phi;
								}
							}
							break;
						}
					case GridSymmetry.None:
						{
							break;
						}
				}
				// The modulo here and the % on phiHigh wrap a full-circle grid: None with
				// 10-degree steps puts 355 degrees at position 35.5, between indices 35 and 0.
				phiPos = phi / (0.017453292519943295 * this.phiStep) % (double)this.CountPhi();


				phiLow = (int)Math.Floor(phiPos);
				phiHigh = (int)Math.Ceiling(phiPos) % this.CountPhi();
				thetaPos = theta / (0.017453292519943295 * this.thetaStep);

				int lastTheta;
				lastTheta = this.CountTheta() - 1;
				if (thetaPos > (double)lastTheta)
				{
					thetaPos = (double)lastTheta;
				}
				thetaLow = (int)Math.Floor(thetaPos);
				thetaHigh = (int)Math.Ceiling(thetaPos);
				cells[0] = this.GetCellIndex(phiLow, thetaLow);
				cells[1] = this.GetCellIndex(phiLow, thetaHigh);
				cells[2] = this.GetCellIndex(phiHigh, thetaLow);
				cells[3] = this.GetCellIndex(phiHigh, thetaHigh);
				thetaFraction = thetaPos - (double)thetaLow;
				phiFraction = phiPos - (double)phiLow;
				// Bilinear weights that sum to 1; a phi fraction of 0.25 and a theta fraction of
				// 0.5 give 0.375, 0.375, 0.125, 0.125. At a pole two entries can name the same
				// cell.
				weights[0] = (1.0 - phiFraction) * (1.0 - thetaFraction);
				weights[1] = (1.0 - phiFraction) * thetaFraction;
				weights[2] = phiFraction * (1.0 - thetaFraction);
				weights[3] = phiFraction * thetaFraction;
				return (0);
			}
			public bool HasSameSettings(SphericalGrid other)
			{
				if (other.PhiStep != this.phiStep)
				{
					return false;
				}
				if (other.ThetaStep != this.thetaStep)
				{
					return false;
				}
				if (other.HalfSphere != this.halfSphere)
				{
					return false;
				}
				if ((other.Symmetry != this.symmetry))
				{
					return false;
				}
				return true;
			}


			public void SerializeTo(IBinaryWriter writer)
			{
				// After BeginBlock the fields are two Int16 versions (0, 0), then an Int32
				// symmetry code 0 to 4 for Axial, Quarter, Vertical, Horizontal, None (-1 if none
				// matches). These are followed by Int32 flags with bit 0 for half sphere, then
				// phiStep and thetaStep as doubles. The codes differ from the enum values and must
				// match DeserializeFrom.
				BlockLengthPatcher block = new BlockLengthPatcher(writer);
				block.BeginBlock();
				writer.WriteInt16(0);
				writer.WriteInt16(0);

				int symmetryCode = -1;
				switch (this.symmetry)
				{
					case GridSymmetry.Axial:
						{
							symmetryCode = 0;
							break;
						}
					case GridSymmetry.Quarter:
						{
							symmetryCode = 1;
							break;
						}
					case GridSymmetry.Vertical:
						{
							symmetryCode = 2;
							break;
						}
					case GridSymmetry.Horizontal:
						{
							symmetryCode = 3;
							break;
						}
					case GridSymmetry.None:
						{
							symmetryCode = 4;
							break;
						}
				}
				writer.WriteInt32(symmetryCode);
				int flags = 0;

				flags |= this.halfSphere ? 0x1 : 0x0;
				writer.WriteInt32(flags);
				writer.WriteDouble(this.phiStep);
				writer.WriteDouble(this.thetaStep);

				block.EndBlock();
			}

			public int DeserializeFrom(IBinaryReader reader)
			{
				// Expects an Int32 length counted from before itself. A length of 0 or less
				// returns -1 at once; a version other than 0 skips the block and returns -1. A
				// negative subversion or an unknown symmetry code leaves those settings unchanged.
				// Every other path ends at start + length, passing over any extra trailing bytes.
				long start = reader.GetPosition();
				int length = reader.ReadInt32();
				if (length <= 0)
				{
					return -1;
				}
				short version = reader.ReadInt16();
				if (version < 0 || version > 0)
				{
					reader.SetPosition(start + length);
					return -1;
				}
				short subVersion = reader.ReadInt16();
				if (subVersion >= 0)
				{
					int symmetryCode = reader.ReadInt32();
					switch (symmetryCode)
					{
						case 0:
							{
								this.symmetry = GridSymmetry.Axial;
								break;
							}
						case 1:
							{
								this.symmetry = GridSymmetry.Quarter;
								break;
							}
						case 2:
							{
								this.symmetry = GridSymmetry.Vertical;
								break;
							}
						case 3:
							{
								this.symmetry = GridSymmetry.Horizontal;
								break;
							}
						case 4:
							{
								this.symmetry = GridSymmetry.None;
								break;
							}
					}
					int flags = reader.ReadInt32();
					this.halfSphere = (flags & 0x1) != 0;

					this.phiStep = reader.ReadDouble();
					this.thetaStep = reader.ReadDouble();
					this.dirty = true;
				}
				reader.SetPosition(start + length);
				return 0;
			}

			void IWritable.Write(IBinaryWriter writer)
			{
				this.SerializeTo(writer);
			}

			int IReadable.Read(IBinaryReader reader)
			{
				return this.DeserializeFrom(reader);
			}

			object IObjectProvider.GetObject()
			{
				return this.Clone();
			}

			public static void RunDemo()
			{
				// A full-sphere Horizontal grid with 10-degree steps, queried at theta 10 degrees
				// and phi 10, 170, 90, 190 and 350 degrees.
				SphericalGrid grid = new SphericalGrid(GridSymmetry.Horizontal, false, 10, 10);
				double[] phis;
				double[] thetas;
				grid.GetCellAngles(out thetas, out phis);

				int[] cells;
				double[] weights;
				double theta = 0.17453292519943295;
				double phi = 0.17453292519943295;
				grid.GetInterpolationWeights(phi, theta, out cells, out weights);
				phi = 2.9670597283903604;
				grid.GetInterpolationWeights(phi, theta, out cells, out weights);
				phi = 1.5707963267948966;
				grid.GetInterpolationWeights(phi, theta, out cells, out weights);
				phi = 3.3161255787892263;
				grid.GetInterpolationWeights(phi, theta, out cells, out weights);
				phi = 6.1086523819801535;
				grid.GetInterpolationWeights(phi, theta, out cells, out weights);
			}
		}
		/// <summary>
		/// Enum values run from None = 0 to Axial = 4, unlike the stored codes; None is the default
		/// of an unset field.
		/// </summary>
		public enum GridSymmetry
		{
			None,
			Vertical,
			Horizontal,
			Quarter,
			Axial
		}
	}
}
