/*
 * Drives the app's sign-in flow through script commands on an AppSession. Submit opens the
 * own-estates tab, fills the login form and waits for a given text, and SignIn calls it with
 * credentials the tests expect to succeed. The first test walks through each rejected input, a
 * network failure after the server is disposed, and a new TourServer on the same port and data.
 * The other two tests check that the session survives a restart and that a token the server no
 * longer accepts is removed from PlayerPrefs.
 */
using System.IO;
using Domain.Entities;
using Stubs.Server;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// The sign-in modal of the own-estates tab, the remembered session and the forced sign-out.
    /// </summary>
    public class SignInTests
    {
        /// <summary>
        /// The call returns only once message is on screen, so a caller passes exactly the text the
        /// screen shows, quotes around error strings included.
        /// </summary>
        internal static void Submit(AppSession app, string email, string password, string message)
        {
            app.Run("click My estates");
            app.UntilShown("loginField");
            app.Run("type loginField " + email);
            app.Run("type passwordField " + password);
            app.Run("click submitButton");
            app.UntilShown(message);
        }

        public static void SignIn(AppSession app)
        {
            // Waiting for the estate list first means Submit starts from a loaded lobby.
            app.UntilShown("Seaside villa");
            // "My country house" is listed only after the credentials are accepted, so reaching it
            // proves the sign-in.
            Submit(app, "user@example.com", "secret", "My country house");
        }

        [Fact]
        public void EachProblemShowsItsMessageAndTheRightPasswordListsTheOwnEstates()
        {
            using var app = new AppSession();
            app.UntilShown("Seaside villa");
            Submit(app, "", "", "\"email and password are required\"");
            Submit(app, "user@example.com", "nope", "\"wrong password\"");
            app.Run("click ForgetPassword");
            Assert.EndsWith("/users/remind/", Application.LastOpenedUrl);

            Submit(app, "banned@example.com", "secret", "\"user is banned\"");
            // With the server gone, the form still holds the banned user's input, so only the
            // submit button is clicked again to provoke the network message.
            app.Server.Dispose();
            app.Run("click submitButton");
            app.UntilShown(R.string_networkProblem.Localized());

            // The new server reuses the old port and data directory, so the running app reaches it
            // without a restart.
            using var again = new TourServer(app.Server.Port, app.Data) { Log = null };
            again.Start();
            app.Run("type loginField user@example.com");
            // The password field still holds "secret" from the banned submit, so Tab must land
            // there and Return submits the user's email with it.
            app.Run("key Tab");
            Assert.Equal("passwordField", EventSystem.current.currentSelectedGameObject.name);
            app.Run("key Return");
            app.Until(screen => screen.Contains("My flat") && !screen.Contains("AuthModal"));
        }

        [Fact]
        public void TheSessionIsRememberedAfterARestart()
        {
            using var app = new AppSession();
            SignIn(app);

            // Restart must keep the stored session: the tab then has to list "My flat" with no
            // AuthModal, without any credentials being typed.
            app.Restart();
            app.UntilShown("Seaside villa");
            app.Run("click My estates");

            app.Until(screen => screen.Contains("My flat") && !screen.Contains("AuthModal"));
        }

        [Fact]
        public void ARejectedTokenSignsTheUserOut()
        {
            using var app = new AppSession();
            SignIn(app);
            var users = Path.Combine(app.Data, "users.json");
            // Renumbering the user with id 1 to 11 in the data file makes the saved token match no
            // user, so after the restart the login form must come back and the token key must be
            // deleted.
            File.WriteAllText(users, File.ReadAllText(users).Replace("\"id\": 1,", "\"id\": 11,"));

            app.Restart();
            app.UntilShown("Seaside villa");
            app.Run("click My estates");

            app.Until(screen => screen.Contains("loginField") && !screen.Contains("My flat"));
            Assert.False(PlayerPrefs.HasKey("token"));
        }
    }
}
