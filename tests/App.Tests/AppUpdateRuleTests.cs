/*
 * Each check builds an AppUpdateUseCase over a fake repository that announces one fixed version,
 * and reads whether CheckForUpdate offers it. The expectations show how the announced version is
 * compared with the running app's version, and that a skip made on one use case still holds for a
 * new one built later.
 */
using Domain.Contracts.Legacy;
using Domain.Entities;
using Domain.UseCases;
using UniRx.Async;
using UnityEngine;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// When AppUpdateUseCase offers an update: only a newer version, not one the user skipped, but a
    /// critical one always.
    /// </summary>
    public class AppUpdateRuleTests
    {
        /// <summary>
        /// Fake update source: every Get returns the same UpdateInfo, with an empty message and an
        /// empty download link.
        /// </summary>
        private class Announced : IUpdateInfoRepository
        {
            private readonly UpdateInfo info;

            public Announced(string version, bool critical) =>
                info = new UpdateInfo { Version = version, IsCritical = critical, Message = "", DownloadLink = "" };

            public UniTask<UpdateInfo> Get() => UniTask.FromResult(info);
        }

        private static bool Offered(string version, bool critical = false)
        {
            // A new use case is built on every call, so nothing carries over between calls through
            // the instance itself.
            return TestEnvironment.Await(new AppUpdateUseCase(new Announced(version, critical)).CheckForUpdate());
        }

        [Fact]
        public void OnlyANewerVersionIsOffered()
        {
            TestEnvironment.Fresh();

            // An equal version is not offered and 3.1.9 is older, while 3.2.2 and the two-part
            // "4.0" are both newer, so the app's version lies between 3.1.9 and 3.2.2.
            Assert.False(Offered(Application.version));
            Assert.False(Offered("3.1.9"));
            Assert.True(Offered("3.2.2"));
            Assert.True(Offered("4.0"));
        }

        [Fact]
        public void ASkippedVersionIsNotOfferedAgainUnlessCritical()
        {
            TestEnvironment.Fresh();
            var useCase = new AppUpdateUseCase(new Announced("3.3.0", false));
            // The check runs first, so the use case has a found update for SkipCurrentUpdate to
            // skip.
            Assert.True(TestEnvironment.Await(useCase.CheckForUpdate()));
            useCase.SkipCurrentUpdate();

            // Offered builds a fresh use case, yet the skip still applies, so the skip outlives
            // the instance; it covers only 3.3.0 exactly, and a critical 3.3.0 overrides it.
            Assert.False(Offered("3.3.0"));
            Assert.True(Offered("3.3.1"));
            Assert.True(Offered("3.3.0", critical: true));
        }
    }
}
