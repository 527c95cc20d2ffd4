/*
 * Loads the configuration and the localization that the other installers read. It also supplies
 * the generic Json.NET converter they use to turn JSON text into typed objects and back.
 */
using System;
using System.Collections.Generic;
using App.Presentation;
using Domain.Contracts.Legacy;
using Domain.Entities;
using Newtonsoft.Json;
using Zenject;

namespace App.Di
{
    public class ProjectDependencyMonoInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            // The same converter object serves as both the deserializer and the serializer for the
            // configuration dictionary keyed by Cfg.
            var converter = new JsonConverter<Dictionary<Cfg, object>>();
            Configuration.Load(converter, converter);
            Localization.Init();
            // A missing or unreadable language file falls back to the default language instead of
            // stopping startup; the configuration then names the language in use.
            try
            {
                Localization.Load(Configuration.Value<string>(Cfg.Lang));
            }
            catch (Exception)
            {
                Localization.LoadDefault();
                Configuration.Set(Cfg.Lang, Localization.LangCode);
            }

            Container.Bind<ObserveLogoutHack>().AsSingle();
        }

        public class JsonConverter<T> : IJsonDeserializer<T>, IJsonSerializer
        {
            public T Deserialize(string raw)
            {
                return JsonConvert.DeserializeObject<T>(raw);
            }

            /// <summary>
            /// Json.NET writes the value with indentation, so the output spans several lines.
            /// </summary>
            public string Serialize(object value)
            {
                return JsonConvert.SerializeObject(value, Formatting.Indented);
            }
        }
    }
}
