// Stand-in for the xListControls library, which no package registry serves: a small working
// replacement written from what bhMover needs of it, not the library itself.
namespace xListControls
{
    using System;
    using System.Collections.Specialized;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    /// <summary>
    /// A ListBox whose options, as client script left them, reach the server on postback: a hidden
    /// field next to the select carries them when the form is submitted.
    /// </summary>
    public class xListBox : ListBox
    {
        private const string ITEMS_FIELD_SUFFIX = "_items";

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // On submit the select's options are written, in order, into the hidden field as
            // value=text pairs joined by '&', each part URI-encoded. The function is registered once
            // per page; each list adds its own call.
            string script = "function xListBox_PostItems(id){var s=document.getElementById(id),a=[];"
                + "for(var i=0;i<s.options.length;i++){"
                + "a.push(encodeURIComponent(s.options[i].value)+'='+encodeURIComponent(s.options[i].text));}"
                + "document.getElementById(id+'" + ITEMS_FIELD_SUFFIX + "').value=a.join('&');}";
            this.Page.ClientScript.RegisterClientScriptBlock(typeof(xListBox), "xListBox_PostItems", script, true);
            this.Page.ClientScript.RegisterOnSubmitStatement(typeof(xListBox), this.UniqueID, "xListBox_PostItems('" + this.ClientID + "');");
        }

        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);

            writer.AddAttribute(HtmlTextWriterAttribute.Type, "hidden");
            writer.AddAttribute(HtmlTextWriterAttribute.Id, this.ClientID + ITEMS_FIELD_SUFFIX);
            writer.AddAttribute(HtmlTextWriterAttribute.Name, this.UniqueID + ITEMS_FIELD_SUFFIX);
            writer.RenderBeginTag(HtmlTextWriterTag.Input);
            writer.RenderEndTag();
        }

        /// <summary>
        /// Where the hidden field was posted, the posted options replace the items before ListBox
        /// applies the posted selection; where it is absent the items stay as they are.
        /// </summary>
        protected override bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            string postedItems = postCollection[postDataKey + ITEMS_FIELD_SUFFIX];
            if (postedItems != null)
            {
                this.Items.Clear();
                foreach (string pair in postedItems.Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] parts = pair.Split('=');
                    this.Items.Add(new ListItem(Uri.UnescapeDataString(parts[1]), Uri.UnescapeDataString(parts[0])));
                }
            }
            return base.LoadPostData(postDataKey, postCollection);
        }
    }
}
