using System;
using System.Net;
using System.Net.Sockets;
using Stubs.Servers;
using Xunit;

namespace Tests.ClientCore
{
    /// <summary>Tests that sign Linker.Linker.Instance in or out run one at a time.</summary>
    [CollectionDefinition("Linker", DisableParallelization = true)]
    public class LinkerCollection
    {
    }

    // Linker.Linker against the back-end stand-in, as the login panel (005) calls it.
    [Collection("Linker")]
    public class LinkerTests : IDisposable
    {
        private readonly Backend backend;
        private readonly Linker.Linker linker = Linker.Linker.Instance;

        public LinkerTests()
        {
            // Port 0 lets the system choose a free port. The probe is stopped before the backend
            // starts, so the backend can bind the same port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            backend = Backend.Start(port);
            // The last argument, 7, is what GetClientUserInfo().ServiceId reports after login, as
            // the first test checks.
            backend.AddUser("1001", "alice", "secret", "91330100MA27XK", "测试公司", 7);
            linker.ServiceAddress = "http://127.0.0.1:" + port + "/MicroTax";
        }

        public void Dispose()
        {
            linker.Logout();
            backend.Stop();
        }

        [Fact]
        public void Login_with_the_right_password_gives_user_token_and_server_time()
        {
            // The clock is first set three years back, so the one-minute range check below can
            // pass only if Login replaced it with the backend's time.
            linker.SetServerTime(DateTime.Now.AddYears(-3));

            Assert.Equal(0, linker.Login("alice", "secret", "", ""));

            Assert.NotEmpty(linker.GetToken());
            Assert.Equal("alice", linker.GetClientUserName());
            Assert.Equal(7, linker.GetClientUserInfo().ServiceId);
            Assert.InRange(linker.ServerTime, DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void Login_with_a_wrong_password_fails_with_the_service_message()
        {
            Assert.NotEqual(0, linker.Login("alice", "wrong", "", ""));

            Assert.Equal("用户名或密码错误", linker.GetLastErrorMessage());
            // A failed login leaves no token: GetToken gives an empty string, not null.
            Assert.Equal(string.Empty, linker.GetToken());
        }

        [Fact]
        public void Logout_drops_the_session()
        {
            linker.Login("alice", "secret", "", "");

            linker.Logout();

            Assert.Equal(string.Empty, linker.GetToken());
            Assert.Null(linker.GetClientUserInfo());
            // After logout, app tokens are empty too, not just the session token.
            Assert.Equal(string.Empty, linker.GetAppToken(12));
        }

        [Fact]
        public void Reset_password_replaces_the_old_one()
        {
            // While signed out, the old password is checked and a wrong one is refused with the
            // service's message.
            Assert.NotEqual(0, linker.ResetPassword("alice", "wrong", "newsecret"));
            Assert.Equal("原密码错误", linker.GetLastErrorMessage());
            linker.Login("alice", "secret", "", "");

            // Once signed in, an empty old password is accepted. The logins that follow show that
            // only the new password works from then on.
            Assert.Equal(0, linker.ResetPassword("alice", "", "newsecret"));
            linker.Logout();

            Assert.NotEqual(0, linker.Login("alice", "secret", "", ""));
            Assert.Equal(0, linker.Login("alice", "newsecret", "", ""));
        }
    }
}
