/*
 * Builds, once and in the constructor, a list of 3D triangles covering one area of an audience
 * zone. The zone's type chooses the mesh: rectangle and trapezoid zones give two triangles from
 * four corners, arc zones give a grid of triangles over an annular sector, and any other zone type
 * throws NotImplementedException. Each vertex height comes from the shape's GetHeight at that x
 * and y. Key and Name are fixed when the object is created.
 */
using BRASATRA.Focus.Model;
using Geometry;
using System;
using System.Collections.Generic;

namespace Licensing
{
   /// <summary>
   /// A class for visualizing an area by representing it by triangles.
   /// </summary>
   internal class ShapeArea : s4siso.IShapeArea
   {
      private readonly IList<CurveSegment> polygons;

      private readonly ulong key;
      private readonly string name;

      public ShapeArea(AudienceZone zone, IShapeModel shape)
      {
         // The type test is on the zone, not the shape, so the shape's own kind does not affect
         // which mesh is built.
         if (zone is RectangleShape || zone is TrapezoidShape)
         {
            this.polygons = CreateBoxTriangles(shape);
         }
         else if(zone is ArcZone)
         {
            this.polygons = CreateSectorTriangles(zone as ArcZone,shape);
         }
         else
         {
            throw new NotImplementedException();
         }

         this.key = shape.Store.Value;
         // The name is the zone's PositionX, " - ", and the shape label.
         this.name = zone.PositionX + " - " + shape.Label;          
      }

      /// <summary>
      ///   Create a triangle list that describes a box
      /// </summary>
      /// <param name="shape">Area</param>
      private static List<CurveSegment> CreateBoxTriangles(IShapeModel shape)
      {
         // Each corner's height is taken from the shape's GetHeight at that x and y.
         s4co.Point3D first = new s4co.Point3D(shape.Stroke, shape.Tilt, 
            shape.GetHeight(shape.Stroke, shape.Tilt, true));
         s4co.Point3D second = new s4co.Point3D(shape.Depth, shape.Weight, 
            shape.GetHeight(shape.Depth, shape.Weight, true));
         s4co.Point3D third = new s4co.Point3D(shape.Angle2, shape.Opacity, 
            shape.GetHeight(shape.Angle2, shape.Opacity, true));
         s4co.Point3D fourth = new s4co.Point3D(shape.Margin, shape.Padding, 
            shape.GetHeight(shape.Margin, shape.Padding, true));

         // The two triangles share the edge from first to fourth, so the four corners must be
         // given in an order that makes first and fourth opposite corners.
         CurveSegment firstTriangle = new CurveSegment(new[] { first, second, fourth });
         CurveSegment secondTriangle = new CurveSegment(new[] { third, first, fourth });

         return new List<CurveSegment> { firstTriangle, secondTriangle };
      }

      /// <summary>
      ///   Create a triangle list that describes an ellipse sector approximated by triangles
      /// </summary>
      /// <param name="shape">Area</param>
      private static List<CurveSegment> CreateSectorTriangles(ArcZone zone,IShapeModel shape)
      {
         // Angular step of 5 degrees in radians and radial step of 1 unit; these are upper bounds,
         // and the real steps are shrunk so that they divide the range evenly.
         double angleStep = Math.PI / 180 * 5;
         double radiusStep = 1;

         double sector = zone.SweepAngle.Radians;
         var center = new s4co.Point2D(zone.PositionX, zone.PositionY);
         var inner = new s4co.Point2D(shape.StartDistance, shape.StartHeight);
         var outer = new s4co.Point2D(shape.EndDistance, shape.EndHeight);

         // The inner and outer radii are the distances from the zone position to the shape's start
         // and end points.
         double innerRadius = Math.Sqrt((inner.X - center.X) * (inner.X - center.X) + (inner.Y - center.Y) * (inner.Y - center.Y));
         double outerRadius = Math.Sqrt((outer.X - center.X) * (outer.X - center.X) + (outer.Y - center.Y) * (outer.Y - center.Y));

         // For example, a 92 degree sweep gives ceil(18.4) = 19 steps of about 4.84 degrees, while
         // a 90 degree sweep gives exactly 18 steps of 5 degrees.
         int angleCount = (int)Math.Ceiling(sector / angleStep);
         double angleIncrement = sector / angleCount;

         // For example, an inner radius of 2 and an outer radius of 5.5 give ceil(3.5) = 4 rings
         // of 0.875. Equal radii, an outer radius below the inner one or a zero sweep give a count
         // of zero or less, so the loops never run and no triangles are built.
         int radiusCount = (int)Math.Ceiling((outerRadius - innerRadius) / radiusStep);
         double radiusIncrement = (outerRadius - innerRadius) / radiusCount;

         List<CurveSegment> triangles = new List<CurveSegment>();

         for (int radiusIndex = 0; radiusIndex < radiusCount; radiusIndex++)
         {
            double radius = innerRadius + radiusIndex * radiusIncrement;
            for (int angleIndex = 0; angleIndex < angleCount; angleIndex++)
            {
               double angle = angleIndex * angleIncrement;

               // Angles start at Orientation minus half the sweep, so the sector is centred on the
               // zone's orientation.
               double x = zone.PositionX + radius * Math.Cos(angle + angleIncrement + (zone.Orientation.Radians - zone.SweepAngle.Radians / 2));
               double y = zone.PositionY + radius * Math.Sin(angle + angleIncrement + (zone.Orientation.Radians - zone.SweepAngle.Radians / 2));
               s4co.Point3D first = new s4co.Point3D(x, y, shape.GetHeight(x, y, true));

               x = zone.PositionX + radius * Math.Cos(angle + (zone.Orientation.Radians - zone.SweepAngle.Radians / 2));
               y = zone.PositionY + radius * Math.Sin(angle + (zone.Orientation.Radians - zone.SweepAngle.Radians / 2));
               s4co.Point3D second = new s4co.Point3D(x, y, shape.GetHeight(x, y, true));

               x = zone.PositionX + (radius + radiusIncrement) * Math.Cos(angle + angleIncrement + (zone.Orientation.Radians - zone.SweepAngle.Radians / 2));
               y = zone.PositionY + (radius + radiusIncrement) * Math.Sin(angle + angleIncrement + (zone.Orientation.Radians - zone.SweepAngle.Radians / 2));
               s4co.Point3D third = new s4co.Point3D(x, y, shape.GetHeight(x, y, true));

               x = zone.PositionX + (radius + radiusIncrement) * Math.Cos(angle + (zone.Orientation.Radians - zone.SweepAngle.Radians / 2));
               y = zone.PositionY + (radius + radiusIncrement) * Math.Sin(angle + (zone.Orientation.Radians - zone.SweepAngle.Radians / 2));
               s4co.Point3D fourth = new s4co.Point3D(x, y, shape.GetHeight(x, y, true));

               // Each grid cell is split into two triangles along the edge from second to third,
               // which together cover the cell between the two radii and the two angles.
               CurveSegment firstTriangle = new CurveSegment(new[] { first, second, third });
               CurveSegment secondTriangle = new CurveSegment(new[] { second, third, fourth });

               triangles.Add(firstTriangle);
               triangles.Add(secondTriangle);
            }
         }

         return triangles;
      }

      public IList<CurveSegment> Polygons
      {
         get
         {
            return this.polygons;
         }
      }

      public ulong Key
      {
         get
         {
            return key;
         }
      }

      public string Name
      {
         get
         {
            return name;
         }
      }
   }
}
