/*
 * Checks that the licence check and the login end refused when SyteNex talks to a local server
 * that records each request path. The class fixture sets the address variable and starts that
 * server once, and every test here shares it. Each test notes the recorded count before acting and
 * compares only the paths added afterwards, so other tests' requests don't count.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using LicenseServer;
using SyteNex;
using SyteNex.Dto;
using SyteNex.UI;
using Xunit;

namespace SyteNex.Tests
{
    /// <summary>
    /// Starts the refusing licence server stand-in on this machine and points SyteNex at it
    /// (the setting is read once, before the first call).
    /// </summary>
    public sealed class StandInServer : IDisposable
    {
        public StandInServer()
        {
            // The variable and the server use the same address, so SyteNex's calls reach this
            // server.
            Environment.SetEnvironmentVariable(RefusingLicenseServer.ServerSetting, "http://127.0.0.1:47124/");
            Server = new RefusingLicenseServer("http://127.0.0.1:47124/");
            Server.Start();
        }

        public RefusingLicenseServer Server { get; }

        public void Dispose() => Server.Dispose();
    }

    public class LicenceManagerTests : IClassFixture<StandInServer>
    {
        private readonly RefusingLicenseServer server;
        // A version of its own, so that the registry record (Mono emulates HKCU in ~/.mono/registry) is this test's.
        private readonly string version = "test-" + Guid.NewGuid().ToString("N");

        /// <summary>
        /// xUnit builds a new instance for each test but passes the same fixture, so each test gets
        /// its own version while sharing the server.
        /// </summary>
        public LicenceManagerTests(StandInServer fixture)
        {
            server = fixture.Server;
        }

        private AuthorizationRequest Request() => new AuthorizationRequest
        {
            Application = "ParatiePlus", Version = version, Module = { "VSP", "Seepage", "Flac" }, Lang = "en"
        };

        [Fact]
        public void LicenceCheck_with_a_stored_licence_is_refused_by_the_server_and_ends_Unauthorized()
        {
            // Checked a moment ago: were the server unreachable, this would be the offline grace (TemporaryAuthorized).
            RegistryManager.Instance.WriteRegistryKey("ParatiePlus", version, new RegistryInformation
            {
                Token = "token", Mail = "user@example.com", LicenseId = "licence-1", LastCheck = DateTime.Now
            });
            // The count is taken before the call, so Skip(before) yields only this test's
            // requests.
            int before = server.Requests.Count;
            try
            {
                AuthorizationResponse response = LicenseManager.LicenceCheck(Request());

                Assert.Equal(Status.Unauthorized, response.Status);
                Assert.Empty(response.Module);
                // Exactly one request, to the resolve path, must have been made.
                Assert.Equal(new[] { "/api/license/resolve" }, server.Requests.Skip(before));
            }
            finally
            {
                // Runs in finally so the record is removed even when an assertion fails.
                RegistryManager.Instance.DeleteRegistryKey("ParatiePlus", version);
            }
        }

        [Fact]
        public void LicenceCheck_without_a_stored_token_ends_Unauthorized_without_a_call()
        {
            // No record exists for this fresh version, so an unchanged count means the check made
            // no request.
            int before = server.Requests.Count;

            AuthorizationResponse response = LicenseManager.LicenceCheck(Request());

            Assert.Equal(Status.Unauthorized, response.Status);
            Assert.Equal(before, server.Requests.Count);
        }

        [Fact]
        public void Login_through_LoginForm_is_refused()
        {
            int before = server.Requests.Count;
            using (var form = new LoginForm())
            {
                Field<TextBox>(form, "txtUser").Text = "user@example.com";
                Field<TextBox>(form, "txtPassword").Text = "password";
                // The refusal ends in a modal MessageBox: close it from its own message loop.
                var timer = new Timer { Interval = 100 };
                // Every 100 ms, closes each open form other than the login form.
                timer.Tick += (s, e) =>
                {
                    foreach (Form open in Application.OpenForms.Cast<Form>().Where(f => f != form).ToList())
                        open.Close();
                };
                timer.Start();

                // The handler is non-public, so it is invoked through reflection with a null
                // sender.
                typeof(LoginForm).GetMethod("btnLogin_Click", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(form, new object[] { null, EventArgs.Empty });
                // Stopped here so the timer closes no forms after the login call.
                timer.Stop();

                Assert.Equal(new[] { "/api/login" }, server.Requests.Skip(before));
                Assert.False(form.IsLoggedIn());
                Assert.Equal(string.Empty, form.GetToken());
                Assert.NotEqual(DialogResult.OK, form.DialogResult);
                Assert.Equal("Credenziali errate", Field<Label>(form, "lblError").Text);
            }
        }

        /// <summary>
        /// Reads a non-public instance field by name; a wrong name makes GetField return null and
        /// the call throw NullReferenceException.
        /// </summary>
        private static T Field<T>(object owner, string name) =>
            (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
    }
}
