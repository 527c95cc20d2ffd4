/*
 * Draws a box with its own shader material that shows a six-face cubemap, and fades between the
 * Cubemap, Black and Clear looks by driving two shader floats. Awake builds the material and snaps
 * to Black. It then loads the faces and a rotation from the roaming branding folder, uses bundled
 * Resources textures if that fails, and passes the result to ApplyCubemap. To runs the fade chosen
 * by GetTransition one frame at a time under a cancellation token. A new To or ImmediatelyTo first
 * cancels a running fade and jumps to that fade's target.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using App.Gateways;
using Core.Utils;
using Domain.Entities;
using JetBrains.Annotations;
using Newtonsoft.Json;
using UniRx.Async;
using UnityEngine;
using UnityEngine.Networking;
using Debug = UnityEngine.Debug;

namespace App.Violation
{
    public class CamBox : MonoBehaviour
    {
        /// <summary>
        /// Created in Awake; every setter, Update and ApplyCubemap write to it, so none of them may
        /// run before Awake.
        /// </summary>
        private Material m;
        
        /// <summary>
        /// Subfolder name used under both the branding cubemap folder and FallbackCubemaps in
        /// Resources, selecting this box's face set.
        /// </summary>
        [SerializeField]
        [UsedImplicitly] 
        private string extra;

        /// <summary>
        /// Same ID as stA.prop_position, since stA is built with "A", so Update overwrites the
        /// position ApplyCubemap sends.
        /// </summary>
        private readonly int prop_position = Shader.PropertyToID("posA");
        private readonly int prop_black = Shader.PropertyToID("_Black");
        private readonly int prop_alpha = Shader.PropertyToID("_Alpha");
        
        private DefaultStrategyShaderState stA;
        private Texture2D[] texs;
        
        private float black = 1;
        private float alpha = 0;

        /// <summary>
        /// Set only by To and cleared only by SafeCancel, so it stays set after a fade that ends
        /// normally.
        /// </summary>
        public CancellationTokenSource cts;
        
        //브랜딩 설정에 등록된 큐브맵파일 폴더 위치
        private string brandingCubemapPath => Path.Combine(AppPath.Roaming, "Branding", "BackgroundCubemaps");
        
        //브랜딩 설정에 등록된 BrandingProperties 파일 위치
        private string brandingPropertiesFile => Path.Combine(AppPath.Roaming, "Branding", "BrandingProperties.json");

        /// <summary>
        /// Faces 0 to 5 load in order from local paths, each trying png and then jpg. The first
        /// face missing in both forms throws FileNotFoundException, which Awake catches.
        /// </summary>
        private async UniTask<Texture2D[]> GetBrandingCubemap()
        {
            texs = new Texture2D[6];
            for (int i = 0; i < 6; i++)
            {
                string filePath = Path.Combine(brandingCubemapPath, extra, $"{i}.png");
                
                var request = await UnityWebRequestTexture.GetTexture(filePath).SendWebRequest();
                
                //png파일이 존재하지 않을 경우 jpg 시도
                if (request.isHttpError || request.isNetworkError)
                {
                    Debug.Log($".png file not found {request.url}. Try .jpg");
                    request.Dispose();
                    filePath = Path.Combine(brandingCubemapPath, extra, $"{i}.jpg");
                    request = await UnityWebRequestTexture.GetTexture(filePath).SendWebRequest();
                }
                
                if (request.isHttpError || request.isNetworkError)
                {
                    using (request)
                        throw new FileNotFoundException(request.url);
                }

                Texture2D tex = DownloadHandlerTexture.GetContent(request);
                request.Dispose();
                tex.wrapMode = TextureWrapMode.Repeat;
                texs[i] = tex;
            }
            
            return texs;
        }
        
        /// <summary>
        /// Resources.Load gives null for a missing face, so a gap leaves null in that slot instead
        /// of throwing.
        /// </summary>
        private Texture2D[] GetFallbackCubemap()
        {
            texs = new Texture2D[6];
            for (int i = 0; i < 6; i++) 
                texs[i] = Resources.Load<Texture2D>(string.Format("FallbackCubemaps/{0}/{1}", extra, i));
            
            return texs;
        }

        /// <summary>
        /// With Alpha this defines the looks that ImmediatelyTo sets: Cubemap is Alpha 1 and Black
        /// 0, Black is Alpha 1 and Black 1, Clear is Alpha 0 and Black 0.
        /// </summary>
        public float Black
        {
            get => black;
            set
            {
                m.SetFloat(prop_black, value);
                black = value;
            }
        }

        public float Alpha
        {
            get => alpha;
            set
            {
                m.SetFloat(prop_alpha, value);
                alpha = value;
            }
        }

        public bool IsCubemapReady { get; private set; }

        /// <summary>
        /// GetTransition returns null for None, and ImmediatelyTo throws on it.
        /// </summary>
        public enum BoxState
        {
            Cubemap,
            Black,
            Clear,
            None
        }

        /// <summary>
        /// Awake moves currentState to Black; nextState is the target that SafeCancel jumps to.
        /// </summary>
        public BoxState currentState = BoxState.None;
        public BoxState nextState = BoxState.None;

        private void Update()
        {
            m.SetVector(prop_position, transform.position);
        }

        /// <summary>
        /// Moves the value by a fixed step each frame until it reaches or passes target, then
        /// writes target exactly. Example: going from 1 toward 0 with step 0.02 takes about 50
        /// frames and ends at exactly 0. Equal values yield nothing and skip finish. The loop ends
        /// only for a positive step.
        /// </summary>
        private IEnumerator StepTowards(Action<float> set, Func<float> get, float target, float step, Action finish = null)
        {
            float value = get();
            if (value > target)
            {
                while (value > target)
                {
                    value -= step;
                    set(value);
                    yield return null;
                }
            }
            else if (value < target)
            {
                while (value < target)
                {
                    value += step;
                    set(value);
                    yield return null;
                }
            }
            else yield break;
            
            set(target);
            finish?.Invoke();
        }
        
        /// <summary>
        /// Builds a fade from currentState without starting it. Null means there is nothing to
        /// animate: either the states match or the pair has no case.
        /// </summary>
        public IEnumerator GetTransition(BoxState state)
        {
            //상태가 같다면 아무것도 하지 않음
            if (currentState == state)
                return null;

            //Check State
            if (state == BoxState.Cubemap)
            {
                switch (currentState)
                {
                    case BoxState.Cubemap:
                        return null;
                    
                    case BoxState.Black:
                        // Time.deltaTime is read once, so every later frame moves by this frame's
                        // delta; at 60 fps a full fade lasts about 60 frames.
                        return StepTowards(
                            val => Black = val, 
                            () => Black,
                            0, 
                            Time.deltaTime);
                        
                    case BoxState.Clear:
                        Black = 0; //즉시 black을 0으로 세팅한다 (Color.black)
                        return StepTowards( //alpha를 0에서 1로 전개하여 color와 black을 보이게 한다
                            val => Alpha = val,
                            () => Alpha,
                            1,
                            Time.deltaTime);
                }
            }
            
            if (state == BoxState.Black)
            {
                switch (currentState)
                {
                    case BoxState.Cubemap:
                        return StepTowards(
                            val => Black = val,
                            () => Black,
                            1,
                            Time.deltaTime);
                        
                    case BoxState.Clear:
                        Black = 1; //즉시 black을 1로 해서 Color.black을 보이게 한다
                        return StepTowards( //alpha를 0에서 1로 전개하여 보이게 한다
                            val => Alpha = val,
                            () => Alpha,
                            1,
                            Time.deltaTime);
                }
            }

            if (state == BoxState.Clear)
            {
                switch (currentState)
                {
                    case BoxState.Cubemap:
                        Black = 0; //black을 즉시 0으로 한다
                        return StepTowards(
                            val => Alpha = val, 
                            () => Alpha, 
                            0, 
                            Time.deltaTime);
                        
                    case BoxState.Black:
                        Black = 1;
                        return StepTowards(
                            val => Alpha = val,
                            () => Alpha,
                            0,
                            Time.deltaTime);
                }
            }
            
            return null;
        }

        /// <summary>
        /// Needs no frames: it cancels any running fade, then sets both floats and currentState at
        /// once.
        /// </summary>
        public void ImmediatelyTo(BoxState state)
        {
            SafeCancel();
            
            switch (state)
            {
                case BoxState.Cubemap:
                    Alpha = 1;
                    Black = 0;
                    break;
                
                case BoxState.Black:
                    Alpha = 1;
                    Black = 1;
                    break;
                
                case BoxState.Clear:
                    Alpha = 0;
                    Black = 0;
                    break;
                
                default:
                    throw new ArgumentOutOfRangeException(nameof(state), state, null);
            }

            currentState = state;
        }

        /// <summary>
        /// Cancel runs before ImmediatelyTo, so the SafeCancel nested inside ImmediatelyTo sees the
        /// cancellation and returns instead of recursing.
        /// </summary>
        private void SafeCancel()
        {
            if (cts == null || cts.IsCancellationRequested)
                return;
            
            cts.Cancel();
            ImmediatelyTo(nextState);
            cts = null;
        }

        /// <summary>
        /// GetTransition runs after SafeCancel, so an interrupted fade's target becomes the start
        /// of the new one.
        /// </summary>
        public async UniTask To(BoxState state)
        {
            SafeCancel();

            var enumerator = GetTransition(state);
            
            if (enumerator == null)
                return;

            try
            {
                cts = new CancellationTokenSource();
                nextState = state;
                // Each yield waits one frame. Cancelling throws OperationCanceledException, which
                // is ignored because SafeCancel has already set currentState.
                await enumerator.ConfigureAwait(cancellationToken: cts.Token);
                currentState = nextState;
            }
            catch (OperationCanceledException)
            {
            }
        }

        /// <summary>
        /// The material must sit on the Renderer before ImmediatelyTo writes to it. The Black snap
        /// comes before any await, so the box stays black while the faces load.
        /// </summary>
        private async void Awake()
        {
            m = new Material(Shader.Find("Velvovex/LobbyBoxShader"));
            GetComponent<Renderer>().material = m;
            
            stA = new DefaultStrategyShaderState("A");
            
            m.SetInt("_Cull", 1);
            m.renderQueue = 2001;
            
            ImmediatelyTo(BoxState.Black);
            
            Texture2D[] textureList;
            Quaternion quat;

            try
            {
                textureList = await GetBrandingCubemap();
                // A missing or unreadable JSON file keeps the branding faces and only replaces the
                // rotation with a fixed quaternion.
                try
                {
                    var brandingProperties = JsonConvert.DeserializeObject<BrandingProperties>(File.ReadAllText(brandingPropertiesFile));
                    quat = (Quaternion) brandingProperties.LobbyCubemapQuaternion;
                }
                catch (Exception e)
                {
                    Debug.Log($"Unable to read brandingPropFile {brandingPropertiesFile} because of {e}");
                    quat = ToUnitySpaceConverter.Quaternion(0, 0, 0.7071f, 0.7071f);
                }
            }
            catch (Exception e)
            {
                Debug.Log($"GetFallbackCubemap. Cause : {e}");
                textureList = GetFallbackCubemap();
                quat = Quaternion.Euler(Vector3.up * 90);
            }

            ApplyCubemap(textureList, transform.position, quat);
        }

        /// <summary>
        /// Marks the box ready and pushes six textures, the rotation matrix and the position;
        /// texture needs at least six entries. Fallback faces may still be null.
        /// </summary>
        public void ApplyCubemap(Texture2D[] texture, Vector3 position, Quaternion quaternion)
        {
            IsCubemapReady = true;
            stA.textureArray = texture;
            stA.matrix = quaternion.QuaternionToMatrix();
            stA.position = position;

            for (int i = 0; i < 6; i++)
                m.SetTexture(stA.prop_textureArray[i], stA.textureArray[i]);

            m.SetMatrix(stA.prop_matrix, stA.matrix);
            m.SetVector(stA.prop_position, stA.position);
        }

        /// <summary>
        /// Holds the property IDs tx{name}0 to tx{name}5, mx{name} and pos{name} together with the
        /// values last sent; ApplyCubemap changes the stA field in place.
        /// </summary>
        private struct DefaultStrategyShaderState
        {
            public readonly int[] prop_textureArray;
            public readonly int prop_matrix;
            public readonly int prop_position;

            public Texture2D[] textureArray;
            public Matrix4x4 matrix;
            public Vector3 position;

            public DefaultStrategyShaderState(string name)
            {
                prop_textureArray = Enumerable.Range(0, 6).Select(i => Shader.PropertyToID($"tx{name}{i}")).ToArray();
                prop_matrix = Shader.PropertyToID("mx" + name);
                prop_position = Shader.PropertyToID("pos" + name);

                textureArray = new Texture2D[6];
                matrix = Matrix4x4.identity;
                position = Vector3.zero;
            }
        }
    }
}
