<%@ Page Language="C#" %>
<%@ Register TagPrefix="bh" Namespace="MoverControl" Assembly="MoverControl" %>
<script runat="server">
    // The second mover is bound on the first load only; after a postback its lists come from
    // what the browser posted.
    void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            ColourMover.LeftListDataSource = new[] { new { Code = "r", Name = "Red" }, new { Code = "g", Name = "Green" } };
            ColourMover.RightListDataSource = new[] { new { Code = "b", Name = "Blue" } };
            ColourMover.DataBind();
        }
    }

    void Submit_Click(object sender, EventArgs e)
    {
        ServerView.Text = Describe("FruitMover.LeftItems", FruitMover.LeftItems) + Describe("FruitMover.RightItems", FruitMover.RightItems)
            + Describe("ColourMover.LeftItems", ColourMover.LeftItems) + Describe("ColourMover.RightItems", ColourMover.RightItems);
    }

    // Lists each item's value, with "(selected)" behind the selected ones.
    string Describe(string name, ListItemCollection items)
    {
        string text = name + ":";
        foreach (ListItem item in items)
            text += " " + item.Value + (item.Selected ? " (selected)" : "");
        return text + "<br/>";
    }
</script>
<html>
<head><title>bhMover example</title></head>
<body>
<form runat="server">
    <bh:bhMover id="FruitMover" runat="server">
        <LeftListBoxStyle BackColor="LightYellow" />
        <ButtonChooserStyle Width="40px" />
        <LeftItems>
            <asp:ListItem Value="apple" Text="Apple" />
            <asp:ListItem Value="banana" Text="Banana" />
            <asp:ListItem Value="cherry" Text="Cherry" />
        </LeftItems>
    </bh:bhMover>
    <bh:bhMover id="ColourMover" runat="server" LeftListDataValueField="Code" LeftListDataTextField="Name"
        RightListDataValueField="Code" RightListDataTextField="Name" />
    <asp:Button id="Submit" runat="server" Text="Submit" OnClick="Submit_Click" />
    <p><asp:Label id="ServerView" runat="server" /></p>
</form>
</body>
</html>
