/*
 * Runs a sign-in form inside a modal. Start wires the modal's close, the submit button and the
 * forgot-password button. Submit sends the entered login and password to the login use case, then
 * either raises Success or writes an error into the label. Update maps Enter to submit and Tab to
 * focus cycling. The two selection flags it reads for Tab are set from outside through
 * LoginFieldSelect and PasswordFieldSelect.
 */
using System;

using Domain.Entities;
using Domain.UseCases;
using Domain.UseCases.Api.Server;
using Domain.UseCases.Authorization;
using Domain.UseCases.AuthCases;

using TMPro;

using UniRx;
using UniRx.Async;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using Zenject;

namespace App.Presentation
{
    public class AuthFrame : ModalComponent.ModalContent
    {
        private const string PasswordRecoverUrl = @"https://tours.example/users/remind/";
        [SerializeField] private TMP_InputField loginField;
        [SerializeField] private TMP_InputField passwordField;

        [SerializeField] private Button submitButton;
        [SerializeField] private Button ForgetPassword;

        [SerializeField] private TextMeshProUGUI errorMessage;

        [Inject] private readonly LoginUseCase loginUseCase;
        [Inject] private readonly RefreshDataRenameMePlease refreshDataRenameMePlease;
        [Inject] private readonly Login loginCase;

        public ReactiveCommand Success = new ReactiveCommand();
        public ReactiveCommand Close = new ReactiveCommand();

        private bool loginFieldSelected;
        private bool passwordFieldSelected;

        /// <summary>
        /// Clears any error left over from the last time the frame was shown.
        /// </summary>
        private void OnEnable()
        {
            errorMessage.text = String.Empty;
        }

        private void Start()
        {
            // Closing the modal is re-raised as this frame's own Close command.
            modal.Close.Subscribe(unit =>
            {
                Close.Execute();
            });
            modal.SetTitle(Localization.Localized(R.string_signIn));
            submitButton.OnClickAsObservable().Subscribe(async unit => { Submit(); }).AddTo(this);
            ForgetPassword.OnClickAsObservable().Subscribe(unit => { Application.OpenURL(PasswordRecoverUrl); });
        }

        /// <summary>
        /// Nothing escapes this async void method except through the catches below. Each catch
        /// picks the error text for its exception type, and the final Exception catch takes
        /// anything the earlier ones do not match.
        /// </summary>
        private async void Submit()
        {
            try
            {
                var login = loginField.text;
                var password = passwordField.text;

                await loginUseCase.ExecuteAsync(new LoginUseCase.LoginRequest(login, password, true));

                Debug.Log("Успех в авторизации");

                loginCase.HackLogin();

                // Only the password is cleared on success; the login text stays filled in.
                passwordField.text = string.Empty;

                Success.Execute();
            }
            catch (NetworkException e)
            {
                errorMessage.text = Localization.Localized(R.string_networkProblem);
            }
            catch (VelvovexErrorException e)
            {
                errorMessage.text = e.FirstMessage;
            }
            catch (MessageException e)
            {
                errorMessage.text = e.Message;
            }
            catch (Exception e)
            {
                errorMessage.text = Localization.Localized(R.string_sorryBut, e);
            }
        }
        private void Update()
        {
            // Enter goes through the submit button's own submit handler, so it follows the same
            // path as pressing the button.
            if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
            {
                submitButton.OnSubmit(new BaseEventData(EventSystem.current));
            }

            // Tab moves focus from login to password, from password to the submit button, and
            // otherwise back to the login field. With neither flag set, focus goes to the login
            // field and the submit button is deselected.
            if (Input.GetKeyDown(KeyCode.Tab))
            {
                if (loginFieldSelected)
                {
                    passwordField.Select();
                    loginField.OnDeselect(new BaseEventData(EventSystem.current));
                    return;
                }

                if (passwordFieldSelected)
                {
                    submitButton.Select();
                    passwordField.OnDeselect(new BaseEventData(EventSystem.current));
                    return;
                }

                loginField.Select();
                submitButton.OnDeselect(new BaseEventData(EventSystem.current));
            }
        }
        /// <summary>
        /// Update reads this flag on Tab to decide that the password field comes next.
        /// </summary>
        public void LoginFieldSelect(bool selected)
        {
            loginFieldSelected = selected;
        }
        public void PasswordFieldSelect(bool selected)
        {
            passwordFieldSelected = selected;
        }
    }
}
