/*
 * Fetches the app's version information from the server and turns it into an UpdateInfo. The
 * response body is first checked for an error payload. It is then deserialized strictly, so any
 * JSON property with no matching field throws. Every exception is logged and rethrown to the
 * caller unchanged. A missing message becomes an empty string, while the other values are copied
 * as they are.
 */
using Domain.Entities;
using Domain.UseCases.Api;
using Domain.UseCases.Api.Server;
using Newtonsoft.Json;
using System;
using UniRx.Async;
using Zenject;
using UnityEngine;

namespace App.Gateways
{
    public class UpdateInfoRepository : global::Domain.Contracts.Legacy.IUpdateInfoRepository
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings()
        {
            MissingMemberHandling = MissingMemberHandling.Error,
        };

        /// <summary>
        /// Set by Zenject field injection rather than through the constructor, so Get needs the
        /// object to have been injected first.
        /// </summary>
        [Inject] private Api api;

        public async UniTask<UpdateInfo> Get()
        {
            string raw;
            RawUpdateInfo rawUpdateInfo;

            try
            {
                raw = await api.MiscDotAppVersion();

                VelvovexErrorDeserializer.ThrowIfVelvovexError(raw);

                rawUpdateInfo = JsonConvert.DeserializeObject<RawUpdateInfo>(raw, Settings);

                return new UpdateInfo()
                {
                    Message = rawUpdateInfo.message ?? string.Empty,
                    Version = rawUpdateInfo.current_version,
                    DownloadLink = rawUpdateInfo.download_url,
                    IsCritical = rawUpdateInfo.critical
                };
            }
            catch (Exception)
            {
                Debug.Log("Произошло что-то исключительное в UpdateInfoRepository.Get");
                throw;
            }
        }

        /// <summary>
        /// Field names must match the JSON keys exactly. Keys absent from the JSON keep their
        /// defaults, such as false for critical.
        /// </summary>
        private struct RawUpdateInfo
        {
            public string current_version;
            public string download_url;
            public string message;

            public bool critical;
        }
    }
}
