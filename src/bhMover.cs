/*
 * A composite web control that shows two multi-select list boxes side by side, with two buttons
 * between them that call a client-side script function to shift items across in the browser.
 * CreateChildControls lays the children out in a table built from literal markup, and
 * InitializeControls gives them fixed IDs, sizes and styles. Render wires each button to the
 * script, and OnPreRender registers the script include. The three Style objects are saved and
 * restored in view state together with the base state, and data sources are applied only during
 * DataBind.
 */
namespace MoverControl
{
    using System;
	using System.Text;
    using System.ComponentModel;
    using System.Web.UI;
    using System.Web.UI.WebControls;
	using xListControls;

	[ToolboxData("<{0}:bhMover runat=server></{0}:bhMover>"), Designer(typeof(bhMoverDesigner))]
	[ParseChildren(true)]
	public class bhMover : WebControl, INamingContainer
	{
        /// <summary>
        /// The four child controls are created once per control instance, and each rebuild of the
        /// hierarchy re-adds these same objects rather than new ones.
        /// </summary>
        protected xListBox leftListBox = new xListBox();

        /// <summary>
        /// Because the control is an INamingContainer, these IDs are prefixed with this control's
        /// ID in the page, so two movers on one page do not clash.
        /// </summary>
        private const string LEFT_LISTBOX_NAME = "leftlstbox";

        private const string RIGHT_LISTBOX_NAME = "rightlstbox";

        private const string RIGHT_TO_LEFT_BUTTON = "right2leftbtn";

        private const string LEFT_TO_RIGHT_BUTTON = "left2rightbtn";

        protected Button leftToRight = new Button();

        protected Button rightToLeft = new Button();

        protected xListBox rightListBox = new xListBox();

        protected Style leftListBoxStyle = new Style();

        protected Style rightListBoxStyle = new Style();

        protected Style buttonChooserStyle = new Style();

        /// <summary>
        /// Data sources are held only in fields, not in view state, so they must be set again on
        /// each request before DataBind. OnDataBinding then hands them to the list boxes.
        /// </summary>
        protected object leftListDataSource;

        protected object rightListDataSource;


        [NotifyParentProperty(true), Category("Styles"), PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Description("Gets or sets the style for the Right listbox.")]
        public Style RightListBoxStyle
        {
            get
            {
                // When this control is already tracking, the returned Style starts tracking too,
                // so edits made through this property are recorded and saved by SaveViewState.
                if (this.IsTrackingViewState)
                {
                    ((IStateManager)this.rightListBoxStyle).TrackViewState();
                }
                // Even a read marks the children for rebuild, so the next EnsureChildControls runs
                // InitializeControls again and re-applies the style.
                this.ChildControlsCreated = false;
                return this.rightListBoxStyle;
            }
        }

        [NotifyParentProperty(true), PersistenceMode(PersistenceMode.InnerProperty), Category("Styles"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Description("Gets or sets the style for the Left listbox.")]
        public Style LeftListBoxStyle
        {
            get
            {
                if (this.IsTrackingViewState)
                {
                    ((IStateManager)this.leftListBoxStyle).TrackViewState();
                }
                this.ChildControlsCreated = false;
                return this.leftListBoxStyle;
            }
        }

        [NotifyParentProperty(true), Category("Styles"), Description("Gets or sets the style for the two buttons used to move items."), PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Style ButtonChooserStyle
        {
            get
            {
                if (this.IsTrackingViewState)
                {
                    ((IStateManager)this.buttonChooserStyle).TrackViewState();
                }
                this.ChildControlsCreated = false;
                return this.buttonChooserStyle;
            }
        }


        [Category("Data"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), PersistenceMode(PersistenceMode.InnerProperty), NotifyParentProperty(true)]
        public ListItemCollection LeftItems
        {
            get
            {
                // The children are built first, and the list box's own collection is then
                // returned, so items added here or declared in markup go straight into the child
                // list.
                this.EnsureChildControls();
                return this.leftListBox.Items;
            }
        }

        [NotifyParentProperty(true), PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Category("Data")]
        public ListItemCollection RightItems
        {
            get
            {
                this.EnsureChildControls();
                return rightListBox.Items;
            }
        }

        [Browsable(false)]
        public object LeftListDataSource
        {
            set
            {
                this.leftListDataSource = value;
            }
        }

        [Browsable(false)]
        public object RightListDataSource
        {
            set
            {
                this.rightListDataSource = value;
            }
        }

        [Description("Gets or sets the data value field for the Left List."), DefaultValue(""), Category("Data")]
        public string LeftListDataValueField
        {
            get
            {
                // An unset field reads as "", which matches the DefaultValue. The same pattern
                // holds for the other three field properties.
                return ((this.ViewState["LeftListDataValueField"] != null) ? ((string)this.ViewState["LeftListDataValueField"]) : "");
            }
            set
            {
                this.ViewState["LeftListDataValueField"] = value;
                // The change only reaches the list box at the next DataBind, where OnDataBinding
                // copies the field names.
                this.ChildControlsCreated = false;
            }
        }

        [Category("Data"), DefaultValue(""), Description("Gets or sets the data value field for the Right List.")]
        public string RightListDataValueField
        {
            get
            {
                return ((this.ViewState["RightListDataValueField"] != null) ? ((string)this.ViewState["RightListDataValueField"]) : "");
            }
            set
            {
                this.ViewState["RightListDataValueField"] = value;
                this.ChildControlsCreated = false;
            }
        }

        [DefaultValue(""), Category("Data"), Description("Gets or sets the data text field for the Left List.")]
        public string LeftListDataTextField
        {
            get
            {
                return ((this.ViewState["LeftListDataTextField"] != null) ? ((string)this.ViewState["LeftListDataTextField"]) : "");
            }
            set
            {
                this.ViewState["LeftListDataTextField"] = value;
                this.ChildControlsCreated = false;
            }
        }

        [DefaultValue(""), Category("Data"), Description("Gets or sets the data text field for the Right List.")]
        public string RightListDataTextField
        {
            get
            {
                return ((this.ViewState["RightListDataTextField"] != null) ? ((string)this.ViewState["RightListDataTextField"]) : "");
            }
            set
            {
                this.ViewState["RightListDataTextField"] = value;
                this.ChildControlsCreated = false;
            }
        }

        protected override void CreateChildControls()
        {
            this.Controls.Clear();
            this.CreateControlHierarchy();
            // Any view state already loaded for the children is dropped because they were just
            // recreated, so stale state is not applied to them.
            this.ClearChildViewState();
        }

        protected virtual void CreateControlHierarchy()
        {
            this.InitializeControls();

            // The layout is one row of three cells: the left list, then a nested table with the
            // two buttons stacked, then the right list.
            this.Controls.Add(new LiteralControl("<table cellpadding='3' cellspacing='3' border='0'>"));
            this.Controls.Add(new LiteralControl("<tr>"));

            // LeftListBox
            this.Controls.Add(new LiteralControl("<td valign='middle' align='center'>"));
            this.Controls.Add(this.leftListBox);
            this.Controls.Add(new LiteralControl("</td>"));

            this.Controls.Add(new LiteralControl("<td valign='middle' align='center'>"));

            this.Controls.Add(new LiteralControl("<table cellpadding='0' cellspacing='0' border='0'>"));

            this.Controls.Add(new LiteralControl("<tr><td>"));

            this.Controls.Add(leftToRight);
            this.Controls.Add(new LiteralControl("</td></tr>"));
            this.Controls.Add(new LiteralControl("<tr><td>"));
            this.Controls.Add(rightToLeft);

            this.Controls.Add(new LiteralControl("</td></tr>"));
            this.Controls.Add(new LiteralControl("</table>"));
            this.Controls.Add(new LiteralControl("</td>"));


            // RightListBox
            this.Controls.Add(new LiteralControl("<td valign='middle' align='center'>"));
            this.Controls.Add(rightListBox);
            this.Controls.Add(new LiteralControl("</td>"));

            this.Controls.Add(new LiteralControl("</tr>"));
            this.Controls.Add(new LiteralControl("</table>"));
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // The children are built before ClientID is read, as the IDs are only final once
            // InitializeControls has set them during CreateChildControls.
            this.EnsureChildControls();

            // The argument order sets the direction. Left to right passes (left, right), and right
            // to left passes (right, left).
            string leftToRightScript = "bhMover_MoveItem('" + leftListBox.ClientID + "','" + rightListBox.ClientID + "');";
            string rightToLeftScript = "bhMover_MoveItem('" + rightListBox.ClientID + "','" + leftListBox.ClientID + "');";

            // "return false" keeps the buttons from posting the form, so the lists change only on
            // the client. Because the buttons do not save view state, these attributes are set
            // again on every render.
            leftToRight.Attributes.Add("onclick", leftToRightScript + " return false;");
            rightToLeft.Attributes.Add("onclick", rightToLeftScript + " return false;"); 

            base.Render(writer);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            StringBuilder html = new StringBuilder();

            // The script path is relative, so the browser resolves it against the page's own URL.
            html.Append("<script language='javascript' src='bhMover_js.js'></script>" + Environment.NewLine);

            // The key is shared by every mover, so a page with several movers emits the script tag
            // once.
            if(!Page.IsClientScriptBlockRegistered("bhMoverScript"))
            {
                Page.RegisterClientScriptBlock("bhMoverScript", html.ToString());
            }
        }

        protected override object SaveViewState()
        {
            // The slot order is 0 base, 1 left style, 2 right style and 3 button style.
            // LoadViewState reads the same indexes, so both methods must change together.
            object[] savedStates = new object[4];
            savedStates[0] = base.SaveViewState();
            savedStates[1] = ((IStateManager)this.leftListBoxStyle).SaveViewState();
            savedStates[2] = ((IStateManager)this.rightListBoxStyle).SaveViewState();
            savedStates[3] = ((IStateManager)this.buttonChooserStyle).SaveViewState();

            return savedStates;
        }

        protected override void TrackViewState()
        {
            base.TrackViewState();
            // The fields are initialized where they are declared, so these checks pass unless a
            // subclass sets a field to null.
            if(leftListBoxStyle != null)
            {
                ((IStateManager)leftListBoxStyle).TrackViewState();
            }
            if(rightListBoxStyle != null)
            {
                ((IStateManager)rightListBoxStyle).TrackViewState();
            }
            if(buttonChooserStyle != null)
            {
                ((IStateManager)buttonChooserStyle).TrackViewState();
            }
        }

        protected override void LoadViewState(object savedState)
        {
            // With no saved state, the styles keep whatever they already hold.
            if(savedState != null)
            {
                object[] savedStates = (object[])savedState;
                base.LoadViewState(savedStates[0]);
                ((IStateManager)this.leftListBoxStyle).LoadViewState(savedStates[1]);
                ((IStateManager)this.rightListBoxStyle).LoadViewState(savedStates[2]);
                ((IStateManager)this.buttonChooserStyle).LoadViewState(savedStates[3]);
            }
        }

        /// <summary>
        /// The DataBinding handlers run first, so a source they set is bound. A list keeps its
        /// existing DataSource when no new source was set. Both lists are bound on every DataBind,
        /// even if only one has new data.
        /// </summary>
        protected override void OnDataBinding(EventArgs e)
        {
            base.OnDataBinding(e);

            if(leftListDataSource != null)
                leftListBox.DataSource = leftListDataSource;

            if(rightListDataSource != null)
                rightListBox.DataSource = rightListDataSource;

            // The field names are read from view state at each bind, so a change to a field
            // property takes effect at the next DataBind.
            leftListBox.DataValueField = LeftListDataValueField;
            leftListBox.DataTextField = LeftListDataTextField;
            rightListBox.DataValueField = this.RightListDataValueField;
            rightListBox.DataTextField = this.RightListDataTextField;

            this.leftListBox.DataBind();
            rightListBox.DataBind();

            // Rebuilding the hierarchy on the next EnsureChildControls re-runs InitializeControls
            // on the bound lists.
            this.ChildControlsCreated = false;
        }

        /// <summary>
        /// The protected base method is exposed so bhMoverDesigner can build the children. It hides
        /// rather than overrides the base method, and both do the same work.
        /// </summary>
        public new void EnsureChildControls()
        {
            base.EnsureChildControls();
        }

        private void InitializeControls()
        {
            // Left List Box
            leftListBox.ID = LEFT_LISTBOX_NAME;
            // ApplyStyle runs after Width is set, so a width set in LeftListBoxStyle replaces the
            // 200-pixel default. The same holds for the right list.
            leftListBox.Width = Unit.Pixel(200);
            leftListBox.Rows = 15;
            leftListBox.ApplyStyle(leftListBoxStyle);
            leftListBox.SelectionMode = ListSelectionMode.Multiple;			

            // Left To Right Button
            this.leftToRight.ID = LEFT_TO_RIGHT_BUTTON;
            // The buttons save no view state, because their text, style and onclick are set again
            // on each request.
            this.leftToRight.EnableViewState = false;
            this.leftToRight.Text = ">";
            this.leftToRight.ApplyStyle(this.buttonChooserStyle);

            // Right To Left Button
            this.rightToLeft.ID = RIGHT_TO_LEFT_BUTTON;
            this.rightToLeft.EnableViewState = false;
            this.rightToLeft.Text = "<";
            this.rightToLeft.ApplyStyle(this.buttonChooserStyle);

            // Right List Box
            rightListBox.ID = RIGHT_LISTBOX_NAME;
            rightListBox.Width = Unit.Pixel(200);
            rightListBox.Rows = 15;
            rightListBox.ApplyStyle(rightListBoxStyle);
            rightListBox.SelectionMode = ListSelectionMode.Multiple;			
        }
	}					
}
