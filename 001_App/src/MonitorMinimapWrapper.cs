/*
 * Connects a minimap wrapper to on-screen buttons and input. The four buttons run the inherited
 * Open, Close, Expand and Fold commands. Open and Close swap which of the two containers is
 * active, and a null DataSource hides both. Each non-null source gets the screen clicks forwarded
 * to its Click command and is then opened. Disabling the component resets the inherited type to
 * Small.
 */
using System;
using App.Presentation;
using App.Presentation.Minimap;
using App.Presentation.Minimap.Input;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace App
{
    public class MonitorMinimapWrapper : MinimapWrapper
    {
        /// <summary>
        /// Only one of these two containers is active after an Open or a Close.
        /// </summary>
        [SerializeField] private GameObject openContainer;
        [SerializeField] private GameObject closeContainer;
        
        [SerializeField] private ScreenInput screenInput;
        
        [SerializeField] private Button expandButton;
        [SerializeField] private Button foldButton;
        [SerializeField] private Button closeButton;
        [SerializeField] private Button openButton;

        private IDisposable sourceClick;

        /// <summary>
        /// The returned subscription is not kept by Start, so it lasts as long as the button's
        /// click stream.
        /// </summary>
        private static IDisposable Bind(Button button, ReactiveCommand command) 
            => button.OnClickAsObservable().Subscribe(_ => command.Execute());

        private void Start()
        {
            Bind(openButton, Open);
            Bind(closeButton, Close);
            Bind(expandButton, Expand);
            Bind(foldButton, Fold);
            
            // 초기화
            DataSource
                .Where(x => x == null)
                .Subscribe(source =>
                {
                    openContainer.SetActive(false);
                    closeContainer.SetActive(false);
                });
            
            // Open시
            Open
                .Subscribe(unit =>
                {
                    openContainer.SetActive(true);
                    closeContainer.SetActive(false);
                });
            
            // Close시
            Close
                .Subscribe(unit =>
                {
                    openContainer.SetActive(false);
                    closeContainer.SetActive(true);
                });

            // DataSource 바인딩시
            DataSource
                .Where(x => x != null)
                .Subscribe(source =>
                {
                    // Input, to the new source only
                    sourceClick?.Dispose();
                    // Each click position from screenInput is passed unchanged to the current
                    // source's Click command.
                    sourceClick = screenInput.Click.Subscribe(position => source.Click.Execute(position));
                    
                    // Open 실행
                    Open.Execute();
                });
        }

        private void OnDisable()
        {
            // Resets the image size so that the next enable starts from the Small type.
            type = MinimapImageType.Small;
        }
    }
}
