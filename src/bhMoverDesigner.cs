/*
 * Builds the mover's children before asking the base designer for markup, so the design surface
 * shows the lists and buttons.
 */
namespace MoverControl
{
    using System.Web.UI.Design;

    public class bhMoverDesigner : ControlDesigner
    {

        public override string GetDesignTimeHtml()
        {
            bhMover ctrl = this.Component as bhMover;
            ctrl.EnsureChildControls();

            return base.GetDesignTimeHtml();
        }

    }
}
