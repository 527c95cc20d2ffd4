/*
 * Shows or hides the block object from the injected presenter's BlockState stream. Show activates
 * the view and subscribes Render to that stream. Hide deactivates the view and drops every
 * subscription held in the composite.
 */
using System;
using App.Presentation;
using App.State;
using UniRx;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using Zenject;

namespace App.View
{
    public class BlockView : BaseView
    {  
        [SerializeField] private GameObject block;
        
        [Inject]
        private BlockPresenter blockPresenter;
        
        private readonly CompositeDisposable disposablePresenter = new CompositeDisposable();

        public override void Hide()
        {
            gameObject.SetActive(false);
            Unsubscribe();
        }

        public override void Show()
        {
            gameObject.SetActive(true);
            // Each Show adds one more subscription, so calling Show twice without a Hide renders
            // every state twice.
            Subscribe(blockPresenter.State);
        }

        protected void Subscribe(IObservable<BlockState> obs)
        {
            obs
                .Subscribe(Render)
                .AddTo(disposablePresenter);
        }
        
        protected void Unsubscribe()
        {
            disposablePresenter.Clear();
        }

        private void Render(BlockState state)
        {
            // A null state counts as hidden, so the block stays off until a state with Show set
            // arrives.
            var visible = state != null && state.Show;
            block.SetActive(visible);
        }
    }
}
