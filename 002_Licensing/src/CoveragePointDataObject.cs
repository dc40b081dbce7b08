/*
 * Holds a single coverage point as a one-element list of samples. Lines accepts only lists with
 * exactly one entry, stores the list and then calls Pause. The Position setter builds a sample
 * from the point and the stored flags and assigns it through Lines, so it gets the same check and
 * the same Pause call. Until a position or list is set, the list is empty and reading Position
 * throws.
 */
using System.Collections.Generic;
using System.Linq;
using S4.Core;
using Point3D = S4.Core.Point3D;
using Geometry;
using BRASATRA.ObjectModel;
namespace Licensing
{
     internal class CoveragePointDataObject : Agents.DataObject
          , IConfigurable
          , IDataModel
          , Agents.IWorkItem
     {
          private readonly ViewFlags2 flags;
          private System.Collections.Generic.IList<Sample> lines;
          /// <summary>
          /// Flags default to OptionA and are fixed for the object's lifetime; every sample built
          /// by the Position setter uses them.
          /// </summary>
          public CoveragePointDataObject( ViewFlags2 flags = ViewFlags2.OptionA) : base( BRASATRA.ObjectModel.Interfaces.DataObjectType.AsyncStream)
          {
               this.flags = flags;
               this.lines = new List<Sample>();
          }
          public IList<Sample> Lines
          {
               get
               {
                    return this.lines;
               }
               set
               {
                    if( value == null)
                         throw new System.ArgumentNullException();
                    if( value.Count() != 1)
                         throw new System.ArgumentException( "Accepts only lists with exactly one point.");
                    this.lines = value;
                    Pause();
               }
          }
          public ViewBounds GridSize
          {
               get
               {
                    throw new System.NotSupportedException();
               }
               set
               {
                    throw new System.NotSupportedException();
               }
          }
          public Point3D Position
          {
               get
               {
                    EnsureInitialized( "Position");
                    // Reads the single sample's position and copies X, Y and Z from the Paths
                    // point into the core Point3D type.
                    Paths.Point3D position = this.lines.Single().Position;
                    return new Point3D( position.X, position.Y, position.Z);
               }
               set
               {
                    var sample = new Sample( new Paths.Point3D( value.X, value.Y, value.Z), this.flags, null);
                    this.Lines = new Sample[]{ sample};
               }
          }
          private void EnsureInitialized( string propertyName)
          {
               if( !this.lines.Any())
               {
                    throw new System.InvalidOperationException( "Data object is not initialized. Set position at least once before accessing " + propertyName + ".");
               }
          }
     }
}
