/*
 * Runs each listed layout type on an empty diagram through ArrangeAnimated. Every type is created
 * by reflection and gets a handler that counts LayoutComplete events. The test then requires the
 * call to return true and the event to fire exactly once, even with no nodes to move.
 */
using System;
using Obvebex.MindFusion.Animations;
using Obvebex.MindFusion.Diagramming;
using Obvebex.MindFusion.Diagramming.Layout;
using Xunit;

namespace Obvebex.MindFusion.Diagramming.Tests
{
    public class AnimatedLayoutTests
    {
        [Theory]
        [InlineData(typeof(AnnealLayout))]
        [InlineData(typeof(CascadeLayout))]
        [InlineData(typeof(CircularLayout))]
        [InlineData(typeof(DecisionLayout))]
        [InlineData(typeof(FlowchartLayout))]
        [InlineData(typeof(GridLayout))]
        [InlineData(typeof(HierarchicalLayout))]
        [InlineData(typeof(LayeredLayout))]
        [InlineData(typeof(OneWayLayout))]
        [InlineData(typeof(OrthogonalLayout))]
        [InlineData(typeof(SolarLayout))]
        [InlineData(typeof(SpringLayout))]
        [InlineData(typeof(SwimlaneLayout))]
        [InlineData(typeof(TopologicalLayout))]
        [InlineData(typeof(TreeMapLayout))]
        [InlineData(typeof(TriangularLayout))]
        public void AnimatedLayoutOfAnEmptyDiagramEnds(Type layoutType)
        {
            var diagram = new Diagram();
            // Activator needs each listed type to have a public parameterless constructor, and the
            // cast requires it to derive from Layout.Layout.
            var layout = (Layout.Layout)Activator.CreateInstance(layoutType);
            int completed = 0;
            layout.LayoutComplete += (s, e) => completed++;

            Assert.True(layout.ArrangeAnimated(diagram, 50, AnimationType.Linear, EasingType.EaseIn));
            // A count of exactly one shows that the empty animated run still ends and signals
            // completion once, not zero times or twice.
            Assert.Equal(1, completed);
        }
    }
}
