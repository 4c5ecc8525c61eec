using System.Threading;
using System.Threading.Tasks;
using TELTATRO.CloudKit.Domain;
using Xunit;

namespace TELTATRO.CloudKit.Tests
{
    /// <summary>
    /// Signing in and out through the controller and client as the registry joins them.
    /// </summary>
    public class SignInTests : IClassFixture<CloudFixture>
    {
        private readonly CloudFixture mCloud;

        public SignInTests(CloudFixture cloud)
        {
            mCloud = cloud;
        }

        [Fact]
        public async Task PasswordSignInLoadsUserAndLicenseThenLogoutClearsThem()
        {
            var controller = mCloud.Connect();
            await controller.LogoutAsync();

            var changes = 0;
            controller.MadCloudModel.UserChanged += (s, e) => changes++;
            var result = await controller.LoginAsync("alice", "secret");

            Assert.True(result.Item1);
            Assert.Equal(mCloud.Alice.Id, controller.GetCurrentUserModel().Id);
            Assert.Equal(mCloud.Alice.LicenseId, controller.MadCloudModel.License.Id);
            Assert.Equal(LicenseActivationType.Inactive, controller.MadCloudModel.License.LicenseActivationStatus);
            Assert.True(changes > 0);

            await controller.LogoutAsync();
            Assert.False(controller.IsLoggedIn);
            Assert.False(mCloud.Connect().IsLoggedIn);
        }

        [Fact]
        public async Task WrongPasswordGivesTheServersErrorAndNoUser()
        {
            var controller = mCloud.Connect();
            await controller.LogoutAsync();

            var result = await controller.LoginAsync("bob", "wrong");

            Assert.False(result.Item1);
            Assert.Contains("invalid_grant", result.Item2);
            Assert.False(controller.IsLoggedIn);
        }

        [Fact]
        public async Task StoredSessionIsReusedThroughTheRefreshAfterA401()
        {
            mCloud.SignIn("bob");
            mCloud.Server.ExpireAccessTokens();

            // A new host finds the stored session; its first call gets 401, refreshes and retries.
            var controller = mCloud.Connect();

            Assert.True(controller.IsLoggedIn);
            Assert.Equal("bob", controller.GetCurrentUserModel().UserName);
            Assert.NotEmpty(await controller.GetAllUserLicenses());
        }

        [Fact]
        public async Task DisabledLicenseSignsTheUserOut()
        {
            var controller = mCloud.SignIn("alice");
            mCloud.Server.SetLicenseStatus(mCloud.Alice.LicenseId, (int)LicenseActivationType.Disabled);
            try
            {
                await controller.RefreshUserAsync();

                Assert.False(controller.IsLoggedIn);
                Assert.False(mCloud.Connect().IsLoggedIn);
            }
            finally
            {
                mCloud.Server.SetLicenseStatus(mCloud.Alice.LicenseId, (int)LicenseActivationType.Inactive);
            }
        }

        [Fact]
        public async Task LoginThroughTheDialogNeedsAnStaThread()
        {
            var controller = mCloud.Connect("alice\nsecret\n");
            await controller.LogoutAsync();
            Assert.False(controller.Login());

            var loggedIn = false;
            var thread = new Thread(() => loggedIn = controller.Login());
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();

            Assert.True(loggedIn);
            Assert.Equal("alice", controller.GetCurrentUserModel().UserName);
            Assert.True(mCloud.Connect().IsLoggedIn);
        }
    }
}
