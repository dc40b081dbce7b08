using System;
using System.Collections.Generic;
using System.Linq;
using Geometry;
using s4soas;
using Xunit;

namespace Tests
{
    public class AutoSplayTests
    {
        // A box as the program's adapters hand it on: hung 0.4 m below its parent (or the rigging
        // point), aiming along local +x from 0.2 m below its hinge, splayed about local +y.
        private class Box : ICandidate
        {
            public Box(IList<double> angles, Box next) { Coefficients = angles; Parent = next; }
            public bool IsActive => true;
            public Vector3 LowerBound => new Vector3(1, 0, 0);
            public Vector3 UpperBound => new Vector3(0, 0, -0.2);
            public PositionSystem Weight => new PositionSystem(new Translation(new Vector3(0, 0, -0.4)));
            public Orientation Cost => new Orientation(new Rotation(Offset, Coefficients[Index]));
            public Vector3 Offset => new Vector3(0, 1, 0);
            public IList<double> Coefficients { get; }
            public int Index { get; set; }
            public ICandidate Parent { get; }
            public string Label => "box";
        }

        // A line array rigged 10 m high; ApplyStep tilts it about Bounds.
        private class LineArray : ISearchContext
        {
            public double Tilt;
            public int Resets;
            public LineArray(params ICandidate[] heads) { Candidates = heads; }
            public IList<ICandidate> Candidates { get; }
            public PositionOrientation2 Model => new PositionOrientation2(new Rotation(Bounds, Tilt), new Translation(new Vector3(0, 0, 10)));
            public Vector3 Bounds => new Vector3(0, 1, 0);
            public SearchPhase Status => SearchPhase.Fixed;
            public void ApplyStep(double step) { Tilt += step; }
            public void Reset() { Resets++; }
        }

        private const double Ear = 1.2;

        private static LineArray MakeArray(int boxes)
        {
            Box box = null;
            for (int i = 0; i < boxes; i++)
                box = new Box(Enumerable.Range(0, 11).Select(d => d * Math.PI / 180).ToList(), box);
            return new LineArray(box);
        }

        private static List<Vector3> Audience(double from, double to) => Enumerable.Range(0, (int)(to - from) + 1).Select(i => new Vector3(from + i, 0, Ear)).ToList();

        private static List<ICandidate> Boxes(LineArray array)
        {
            var boxes = new List<ICandidate>();
            for (ICandidate box = array.Candidates[0]; box != null; box = box.Parent)
                boxes.Add(box);
            return boxes;
        }

        // Where each box's acoustic axis reaches ear height, top box first.
        private static List<double> Hits(LineArray array)
        {
            var chain = new HierarchicalCoordinateSystem();
            chain.AddChild(array.Model);
            var hits = new List<double>();
            foreach (ICandidate box in Boxes(array))
            {
                chain.AddChild(box.Weight);
                chain.AddChild(box.Cost);
                Vector3 centre = chain.Inverse(box.UpperBound);
                Vector3 axis = chain.Inverse(box.LowerBound) - chain.Inverse(Vector3.Zero());
                hits.Add(centre.X + (Ear - centre.Z) / axis.Z * axis.X);
            }
            return hits;
        }

        [Theory]
        [InlineData(SolverKind.Exhaustive)]
        [InlineData(SolverKind.Proportional)]
        [InlineData(SolverKind.Tertiary)]
        public void AutoSplaySpreadsTheBoxesOverTheAudience(SolverKind kind)
        {
            double near = 10, far = 50;
            var array = MakeArray(6);
            new PathResampler(new ResampleOptions(array, Audience(near, far), 0, 5, kind, false, 3)).Resample();

            Assert.All(Boxes(array), box => Assert.InRange(box.Index, 0, box.Coefficients.Count - 1));
            List<double> hits = Hits(array);
            // The array is tilted so that the top box aims at the far end; the others follow it down.
            Assert.InRange(hits[0], far - 0.5, far + 0.5);
            for (int i = 1; i < hits.Count; i++)
                Assert.InRange(hits[i], near, hits[i - 1] - 0.1);
            Assert.Equal(1, array.Resets);

            // Keeping the orientation leaves the tilt alone and still splays within the allowed angles.
            var kept = MakeArray(6);
            new PathResampler(new ResampleOptions(kept, Audience(near, far), 0, 5, kind, true, 3)).Resample();
            Assert.Equal(0, kept.Tilt);
            Assert.Contains(Boxes(kept), box => box.Index > 0);
        }

        [Fact]
        public void AutoSplayWithoutTargetsOrSettingsChangesNothing()
        {
            Assert.Throws<ArgumentNullException>(() => new PathResampler(null));

            // An audience behind the array gives no target to aim at.
            var array = MakeArray(4);
            new PathResampler(new ResampleOptions(array, Audience(-50, -10), 0, 3, SolverKind.Tertiary, false, 3)).Resample();
            Assert.Equal(0, array.Tilt);
            Assert.All(Boxes(array), box => Assert.Equal(0, box.Index));
            Assert.Equal(0, array.Resets);

            var empty = new LineArray();
            new PathResampler(new ResampleOptions(empty, Audience(10, 50), 0, 3, SolverKind.Exhaustive, false, 3)).Resample();
            Assert.Equal(0, empty.Resets);

            // A kind the factory does not know falls back to the greedy search.
            var factory = new SpacerFactory();
            Assert.Equal(factory.GetStrategy(SolverKind.Tertiary).GetType(), factory.GetStrategy((SolverKind)7).GetType());
            Assert.Equal(3, Enum.GetValues(typeof(SolverKind)).Cast<SolverKind>().Select(k => factory.GetStrategy(k).GetType()).Distinct().Count());
        }

        [Fact]
        public void SnapPassesOverALaterHeadWithoutAngles()
        {
            // The second chain head has no angles, so its Index is -1.
            var array = new LineArray(MakeArray(2).Candidates[0], new Box(new List<double>(), null) { Index = -1 });
            Assert.True(PathMath.SnapNodes(array, 0));
            Assert.Equal(1, array.Candidates[0].Index);
            Assert.Equal(-1, array.Candidates[1].Index);
        }

        [Theory]
        [InlineData("")]
        [InlineData("Mesh=top;0 0 0,0.5 0 0,0.5 0 -0.4;1 2,2 3,3 1\n")]
        public void AutoSplayWindowAimsThePlacedArrayOverTheAudienceArea(string outline)
        {
            ProjectDocumentTests.OnStartedProgram(main =>
            {
                // An array on the default audience zone, 8 boxes and then 4, each time through Edit > Array presets > Auto splay, Optimise the tilt and Apply;
                // boxes with an outline hang each below the one above.
                Licensing.LinearArray array = LineArrayTests.Place(main, LineArrayTests.Splayed + outline);
                var angles = new List<string>();
                foreach (int boxes in new[] { 8, 4 })
                {
                    array.Track.Index = boxes;
                    array.OnProjectChanged(main, Licensing.Option.ConfigurationChanged, BRASATRA.Focus.Model.ProjectChangedStage.FromGUI);
                    ProjectDocumentTests.Call(main, "OnAutoSplayClicked", null, null);
                    var view = System.Windows.Forms.Application.OpenForms.OfType<s4fgwi.AutoSplayView>().Last(form => form.Visible);
                    Assert.Equal(new object[] { "Audience zone: Audience area 1" }, view.Controls.OfType<System.Windows.Forms.CheckedListBox>().Single().Items.Cast<object>());
                    view.Controls.OfType<System.Windows.Forms.CheckBox>().Single(box => box.Text == "Optimise the tilt").Checked = true;
                    view.Controls.OfType<System.Windows.Forms.Button>().Single(button => button.Text == "Apply").PerformClick();
                    angles.Add(string.Join(" ", array.Track.Segments.Select(connector => connector.Position.Label)));
                }
                // Small angles at the top for the far seats, larger ones further down for the near seats.
                Assert.All(angles.Select(splay => splay.Split(' ').Select(double.Parse).ToList()), splay =>
                {
                    Assert.True(splay.Last() > splay.First());
                    Assert.All(splay.Skip(1).Zip(splay, (below, above) => below - above), growth => Assert.True(growth >= 0));
                });
                Assert.NotEqual(angles[1], string.Join(" ", angles[0].Split(' ').Take(4)));
            });
        }
    }
}
