/*
 * Represents an undirected connection between two shape models, together with a PointF position.
 * Endpoints are compared by reference through casts to object, so any == operator on the shape
 * types is bypassed. Connects and OtherEnd answer questions about one endpoint. ConnectsSameNodes
 * and IsEquivalentTo compare two edges regardless of direction.
 */
using System;
using System.Drawing;

namespace Licensing
{
    internal class GraphEdge
    {
        //connection one
        private IShapeModel mStart;
        public IShapeModel Start
        {
            get { return mStart; }
            private set { mStart = value; }
        }

        //connection two
        private IShapeModel mEnd;
        public IShapeModel End
        {
            get { return mEnd; }
            private set { mEnd = value; }
        }

        private PointF mPositionInGround;
        public PointF PositionInGround
        {
            get { return mPositionInGround; }
            private set { mPositionInGround = value; }
        }

        public GraphEdge(IShapeModel start, IShapeModel end, PointF positionInGround)
        {
            this.Start = start;
            this.End = end;
            this.PositionInGround = positionInGround;
        }

        public IShapeModel OtherEnd(IShapeModel pt)
        {
            // Any argument other than Start yields Start, including a shape this edge does not
            // touch, so call Connects first when that can happen.
            if ((object)pt == (object)Start)
                return End;
            else
                return Start;
        }

        public Boolean Connects(IShapeModel pt)
        {
            return (object)pt == (object)Start || (object)pt == (object)End;
        }

        public Boolean IsEquivalentTo(GraphEdge other)
        {
            // Position equality is exact on both float coordinates. An edge with the same nodes at
            // a slightly different point is not equivalent.
            return ConnectsSameNodes(other) && (PositionInGround == other.PositionInGround);
        }

        public Boolean ConnectsSameNodes(GraphEdge other)
        {
            // Matches in either orientation, so A–B equals B–A.
            return ((object)Start == (object)other.Start) && ((object)End == (object)other.End) ||
                ((object)Start == (object)other.End) && ((object)End == (object)other.Start);
        }
    }
}
