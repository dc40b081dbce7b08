/*
 * Creates coverage point data objects either already positioned through the Position initializer,
 * or empty, in which case reading Position throws until one is set.
 */
using System.ComponentModel.Composition;
using S4.Core;
namespace Licensing
{
     [Export]
     internal class CoveragePointDataObjectFactory : IConfigFactory
     {
          public IConfigurable CreateDataObject(Point3D position, ViewFlags2 flags = ViewFlags2.OptionA)
          {
               return new CoveragePointDataObject( flags) { Position = position };
          }
          public IConfigurable CreateDataObject(ViewFlags2 flags = ViewFlags2.OptionA)
          {
               return new CoveragePointDataObject( flags);
          }
     }
}
