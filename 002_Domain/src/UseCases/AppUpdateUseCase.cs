namespace Domain.UseCases
{
    using Domain.Contracts.Legacy;
    using Domain.Entities;

    using UniRx.Async;

    using UnityEngine;

    /// <summary>
    /// Tells whether the server offers a version newer than this one that the user has not
    /// skipped; a critical update cannot be skipped.
    /// </summary>
    public class AppUpdateUseCase
    {
        private const string SkippedVersionKey = "skipped_update_version";

        private readonly IUpdateInfoRepository updateInfoRepository;

        private UpdateInfo updateInfo;

        public AppUpdateUseCase(IUpdateInfoRepository updateInfoRepository)
        {
            this.updateInfoRepository = updateInfoRepository;
        }

        public async UniTask<bool> CheckForUpdate()
        {
            var info = await GetUpdateInfo();
            var offered = SemVersion.Parse(info.Version, false);
            if (!(offered > SemVersion.Parse(Application.version, false)))
                return false;

            return info.IsCritical || PlayerPrefs.GetString(SkippedVersionKey) != info.Version;
        }

        public async UniTask<UpdateInfo> GetUpdateInfo() => updateInfo ?? (updateInfo = await updateInfoRepository.Get());

        /// <summary>
        /// Remembers the offered version, so it is not offered again; a newer one is.
        /// </summary>
        public void SkipCurrentUpdate()
        {
            if (updateInfo == null || updateInfo.IsCritical)
                return;

            PlayerPrefs.SetString(SkippedVersionKey, updateInfo.Version);
            PlayerPrefs.Save();
        }
    }
}
