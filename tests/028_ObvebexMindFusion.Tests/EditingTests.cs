using System.Drawing;
using System.Globalization;
using System.Threading;
using Obvebex.MindFusion.Diagramming.Components;
using Xunit;

namespace Obvebex.MindFusion.Diagramming.Tests
{
    public class EditingTests
    {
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
            edit.OnKeyDown(Key.Delete, Key.None);
            edit.SelectionStart = 1;
            edit.OnKeyDown(Key.Delete, Key.None);
            Assert.Equal("bd", edit.Text);

            edit.OnKeyDown(Key.Z, Key.Control);
            Assert.Equal("bcd", edit.Text);
            edit.OnKeyDown(Key.Z, Key.Control);
            Assert.Equal("abcd", edit.Text);
        }
    }
}
