/*
 * Checks bhMover through its rendered markup and its item collections. The three tests render a
 * mover with no page, bind both lists from arrays of anonymous objects, and round-trip styles
 * through view state. Render turns a control into its HTML string, so assertions can match exact
 * tags and attributes. StateMover exposes the protected view state members, so one instance's
 * saved state can be loaded into a fresh instance before rendering.
 */
namespace MoverControl.Tests
{
    using System.Drawing;
    using System.IO;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using Xunit;

    public class bhMoverTests
    {
        /// <summary>
        /// Opens the view state members of bhMover to the tests.
        /// </summary>
        private class StateMover : bhMover
        {
            public object SaveState() { return this.SaveViewState(); }

            public void LoadState(object savedState) { this.LoadViewState(savedState); }

            /// <summary>
            /// Style changes are recorded in view state only after tracking starts, so this must be
            /// called before any style is set.
            /// </summary>
            public void TrackState() { this.TrackViewState(); }
        }

        private static string Render(Control control)
        {
            StringWriter text = new StringWriter();
            control.RenderControl(new HtmlTextWriter(text));
            return text.ToString();
        }

        [Fact]
        public void RendersListsItemsAndButtonsWithNoPage()
        {
            bhMover mover = new bhMover();
            mover.ID = "mover";
            string html = Render(mover);

            // With the ID "mover", child names are joined by '$' and child ids by '_', giving
            // mover$leftlstbox and mover_leftlstbox.
            Assert.Contains("<select name=\"mover$leftlstbox\" multiple=\"multiple\" size=\"15\" id=\"mover_leftlstbox\" style=\"width:200px;\">", html);
            Assert.Contains("<select name=\"mover$rightlstbox\" multiple=\"multiple\" size=\"15\" id=\"mover_rightlstbox\" style=\"width:200px;\">", html);
            // The onclick text is attribute-encoded, so quotes appear as &#39; and the '<' button
            // value appears as &lt;. The return false stops the button from submitting the form.
            Assert.Contains("value=\">\" onclick=\"bhMover_MoveItem(&#39;mover_leftlstbox&#39;,&#39;mover_rightlstbox&#39;); return false;\"", html);
            Assert.Contains("value=\"&lt;\" onclick=\"bhMover_MoveItem(&#39;mover_rightlstbox&#39;,&#39;mover_leftlstbox&#39;); return false;\"", html);

            mover.LeftItems.Add(new ListItem("Apple", "a"));
            mover.RightItems.Add(new ListItem("Pear", "p"));
            // Items added after the first render appear when the same control is rendered again.
            html = Render(mover);

            Assert.Contains("<option value=\"a\">Apple</option>", html);
            Assert.Contains("<option value=\"p\">Pear</option>", html);
        }

        [Fact]
        public void DataBindFillsListsByTheFieldsAndKeepsAnUnsetSource()
        {
            bhMover mover = new bhMover();
            mover.LeftListDataValueField = "Code";
            mover.LeftListDataTextField = "Name";
            mover.RightListDataValueField = "Code";
            mover.RightListDataTextField = "Name";
            // The field names select properties of the anonymous objects: "Code" becomes the
            // option value and "Name" becomes its text.
            mover.LeftListDataSource = new[] { new { Code = "r", Name = "Red" } };
            mover.RightListDataSource = new[] { new { Code = "b", Name = "Blue" } };
            mover.DataBind();

            Assert.Equal("Red", mover.LeftItems.FindByValue("r").Text);
            Assert.Equal("Blue", mover.RightItems.FindByValue("b").Text);

            // A second bind with only a new left source binds the right list to its old source.
            mover.LeftListDataSource = new[] { new { Code = "g", Name = "Green" } };
            mover.DataBind();

            Assert.Equal("g", mover.LeftItems[0].Value);
            Assert.Equal("b", mover.RightItems[0].Value);

            // A DataBinding handler of the page runs before the lists bind, so a source it sets is bound.
            mover.DataBinding += delegate { mover.RightListDataSource = new[] { new { Code = "w", Name = "White" } }; };
            mover.DataBind();

            Assert.Equal("w", mover.RightItems[0].Value);
        }

        [Fact]
        public void StyleSetWhileTrackingComesBackFromViewState()
        {
            StateMover mover = new StateMover();
            mover.TrackState();
            mover.RightListBoxStyle.BackColor = Color.Yellow;
            mover.ButtonChooserStyle.Width = Unit.Pixel(40);

            StateMover restored = new StateMover();
            // The restored mover has no ID, so its child ids in the markup below carry no prefix.
            restored.LoadState(mover.SaveState());
            string html = Render(restored);

            Assert.Contains("id=\"rightlstbox\" style=\"background-color:Yellow;width:200px;\"", html);
            // The left list shows only its default width, which proves the yellow set on the right
            // list did not spread to it.
            Assert.Contains("id=\"leftlstbox\" style=\"width:200px;\"", html);
            Assert.Contains("id=\"left2rightbtn\" style=\"width:40px;\"", html);
        }
    }
}
