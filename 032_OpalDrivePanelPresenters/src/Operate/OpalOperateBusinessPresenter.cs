/*
 * Supplies the business model for the operate presenter: an OpalOperateModel bound to this
 * presenter.
 */
using Operate.Model;

namespace OpalDrivePanelPresenters.Operate
{
    public class OpalOperateBusinessPresenter : BusinessPresenter
    {

        public override BusinessModel InitializeBusinessModel()
        {
            return new OpalOperateModel(this);
        }
    }
}
