/*
 * Drives edit components through their key and character handlers without any window. Hosted
 * places each one alone in a 60×20 composite node inside a diagram, then returns it with its own
 * type. Further tests cover a lane column narrowed across fixed sub-columns and a range slider's
 * end value.
 */
using System.Drawing;
using System.Globalization;
using System.Threading;
using Obvebex.MindFusion.Diagramming.Components;
using Xunit;

namespace Obvebex.MindFusion.Diagramming.Tests
{
    public class EditingTests
    {
        /// <summary>
        /// Returns the same edit it was given, typed as T, so each test can go on using the members
        /// of its own component type.
        /// </summary>
        static T Hosted<T>(T edit) where T : EditComponent
        {
            var diagram = new Diagram();
            var node = new CompositeNode(diagram);
            node.Bounds = new RectangleF(0, 0, 60, 20);
            node.Components.Add(edit);
            diagram.Nodes.Add(node);
            return edit;
        }

        [Fact]
        public void UndoOfTwoSeparateDeletesPutsEachCharacterBack()
        {
            var edit = Hosted(new EditComponent { Text = "abcd" });
            // The first Delete removes the character after the caret, taking "abcd" to "bcd".
            // Moving the caret to 1 and deleting again gives "bd". Each Ctrl+Z then restores one
            // deleted character.
            edit.OnKeyDown(Key.Delete, Key.None);
            edit.SelectionStart = 1;
            edit.OnKeyDown(Key.Delete, Key.None);
            Assert.Equal("bd", edit.Text);

            edit.OnKeyDown(Key.Z, Key.Control);
            Assert.Equal("bcd", edit.Text);
            edit.OnKeyDown(Key.Z, Key.Control);
            Assert.Equal("abcd", edit.Text);
        }

        [Fact]
        public void NumericEditReadsATypedDotAsTheDecimalPointInAGermanCulture()
        {
            // The thread culture is saved here and restored in finally, so tests that run
            // afterwards on this thread see the original culture.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var edit = Hosted(new NumericEditComponent());
                edit.Text = "";
                // de-DE uses a comma as its decimal separator, yet the typed dot is expected to
                // give 1.5.
                foreach (char c in "1.5")
                    edit.OnKeyPress(c);
                // Enter commits the typed text into Value.
                edit.OnKeyDown(Key.Enter, Key.None);
                Assert.Equal(1.5f, edit.Value);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void NarrowedLaneColumnKeepsTheWidthAskedForAcrossFixedSubColumns()
        {
            var grid = new Diagram().LaneGrid;
            var stage = new Lanes.Header("Stage");
            grid.ColumnHeaders.Add(stage);
            var plan = new Lanes.Header("Plan") { ResizeType = Lanes.ResizeType.Fixed };
            var build = new Lanes.Header("Build") { ResizeType = Lanes.ResizeType.Fixed };
            stage.SubHeaders.Add(plan);
            stage.SubHeaders.Add(build);
            plan.Width = 50;
            build.Width = 50;

            stage.Width = 80;

            // The two fixed sub-columns start at 50 + 50 = 100. Narrowing the parent to 80 must
            // leave the sum at exactly 80 while plan stays at 50, so build shrinks to 30.
            Assert.Equal(80, plan.Width + build.Width, 3);
            Assert.Equal(50, plan.Width, 3);
        }

        [Fact]
        public void RangeSliderTakesTheSlidersMaximum()
        {
            // Maximum is set in the initializer before EndValue is assigned, so 500 lies inside
            // the range and is kept.
            var slider = new SliderComponent { Type = SliderType.Range, Maximum = 1000 };
            slider.EndValue = 500;
            Assert.Equal(500, slider.EndValue);
        }
    }
}
