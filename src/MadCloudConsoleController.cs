using System.Threading;
using TELTATRO.CloudApiKit;
using TELTATRO.CloudApiKit.Interfaces;

namespace TELTATRO.CloudKit
{
    public class MadCloudConsoleController : MadCloudController
    {
        public MadCloudConsoleController(MadCloudModel madCloudModel, IMadCloudClient madCloudClient, IDialogService dialogService)
            : base(madCloudModel, madCloudClient, dialogService)
        {
        }

        //-------------------------------------------------------------------
        // Display Main Account Login Form (restricted to Windows)
        //-------------------------------------------------------------------
        public override bool Login()
        {
            // Windows Forms dialogs need an STA thread; on background or MTA threads login reports
            // failure instead of showing the dialog.
            if (Thread.CurrentThread.GetApartmentState() != ApartmentState.STA)
            {
                // F.m. 178076 _CRT_Dashboard_NUnit_Windows: Don't attempt to show authorization dialog in background task (should only be done by window's control thread)
                return false;
            }

            return base.Login();
        }
    }
}
