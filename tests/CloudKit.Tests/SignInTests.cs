using System.Linq;
using TELTATRO.CloudKit.Domain;
using Xunit;

namespace TELTATRO.CloudKit.Tests
{
    /// <summary>
    /// Job 1: sign in and out through the controller and client as the registry joins them.
    /// </summary>
    public class SignInTests : IClassFixture<CloudFixture>
    {
        private readonly CloudFixture mCloud;

        public SignInTests(CloudFixture cloud)
        {
            mCloud = cloud;
        }

        [Fact]
        public void PasswordSignInLoadsUserAndLicenseThenLogoutClearsThem()
        {
            var controller = mCloud.Connect();
            if (controller.IsLoggedIn)
            {
                controller.LogoutAsync().Wait();
            }

            var changes = 0;
            controller.MadCloudModel.UserChanged += (s, e) => changes++;
            var result = controller.LoginAsync("alice", "secret").Result;

            Assert.True(result.Item1);
            Assert.Equal(mCloud.Alice.Id, controller.GetCurrentUserModel().Id);
            Assert.Equal(mCloud.Alice.LicenseId, controller.MadCloudModel.License.Id);
            Assert.Equal(LicenseActivationType.Inactive, controller.MadCloudModel.License.LicenseActivationStatus);
            Assert.True(changes > 0);

            controller.LogoutAsync().Wait();
            Assert.False(controller.IsLoggedIn);
            Assert.False(mCloud.Connect().IsLoggedIn);
        }
    }
}
