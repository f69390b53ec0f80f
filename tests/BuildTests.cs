/*
 * Checks that Edit > Cut removes the selected text and that Edit > Paste inserts it at the caret.
 */
using Xunit;

namespace tests
{
    public class BuildTests
    {
        [Fact]
        public void EditMenuCutThenPasteMovesTheSelectedText()
        {
            using (EditorWindow w = new EditorWindow())
            {
                w.Editor.Text = "hello world";
                w.Editor.Select(0, 6);
                w.Click("Menu", "Edit", "Cut");
                Assert.Equal("world", w.Editor.Text);
                // Position 5 is the end of "world", so the paste appends there.
                w.Editor.Select(5, 0);
                w.Click("Menu", "Edit", "Paste");
                Assert.Equal("worldhello ", w.Editor.Text);
            }
        }
    }
}
