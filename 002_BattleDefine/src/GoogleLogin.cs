/*
 * Links the device's play data to a Google account through Firebase Authentication, and removes
 * that link. Awake shows either the login or the logout button, depending on whether Firebase
 * already has a signed-in user. The login button asks for confirmation and then runs coLogin.
 * coLogin chains the Google sign-in, the Firebase credential sign-in and a server search through
 * GoogleProxy, and each result opens a further dialog. Logout asks the server to delete the link
 * and signs out of Firebase and Google only once that succeeds. The loading overlay is opened
 * before each server step and closed in that step's callbacks.
 */
using UnityEngine;
using UnityEngine.UI;
using Firebase.Auth;
using System;
using System.Threading.Tasks;
using Google;

public class GoogleLogin : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. Both the login and logout flows read CurrentUser from it and call SignOut on
    /// it, so they rely on Awake having run first.
    /// </summary>
    FirebaseAuth auth;

    /// <summary>
    /// Exactly one of these two buttons is active at a time; Awake and the success paths of login
    /// and logout always switch them as a pair.
    /// </summary>
    [SerializeField]
    private Button m_GoogleLoginButton;
    [SerializeField]
    private Button m_GoogleLogoutButton;

    void Awake()
    {
        auth = FirebaseAuth.DefaultInstance;
        // Firebase can restore a user from an earlier session, so a non-null CurrentUser at
        // startup means the account is already linked.
        FirebaseUser user = auth.CurrentUser;

        if(user != null)
        {
            m_GoogleLoginButton.gameObject.SetActive(false);
            m_GoogleLogoutButton.gameObject.SetActive(true);
        }
        else
        {
            m_GoogleLoginButton.gameObject.SetActive(true);
            m_GoogleLogoutButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// OpenRq takes three enable/label/action groups after the title and message. Here the middle
    /// group is disabled, so only "No" and "Yes" appear.
    /// </summary>
    public void GoogleLoginBtnOnClick()
    {
        // left button image change
        SA.m_CommonDialogCtrl.SetLeftButtonImage(CommonDialogCtrl.BUTTON_TYPE_WHITE);

        // In the yes action, the loading overlay is opened before the dialog closes and coLogin
        // starts. coLogin's failure branches close that overlay again.
        SA.m_CommonDialogCtrl.OpenRq(CommonDialogCtrl.TYPE_SMALL, "Google 연동", "현재 기기에서 플레이 중인 데이터를" + "\n" + "Google 계정에 연동 하실 수 있으시며," + "\n" + "\n" + "다른 기기에서 플레이 중인 데이터를" + "\n" + "불러 오실 수도 있습니다." + "\n" + "\n" + "Google 데이터 연동을 시작합니다."
            , true, "아니요", () =>
            {
                SA.m_CommonDialogCtrl.CloseRq();
            }
            , false, null, null
            , true, "예", () =>
            {
                //로딩시작
                SA.m_APILoadingCtrl.OpenRq();
                //닫기
                SA.m_CommonDialogCtrl.CloseRq();

                // start google login.
                coLogin();
            });
    }

    /// <summary>
    /// Logout takes the user IDs from auth.CurrentUser, so it only works while Firebase still has a
    /// signed-in user, which Awake ensures by showing this button only then.
    /// </summary>
    public void GoogleLogoutBtnOnClick()
    {
        // left button image change
        SA.m_CommonDialogCtrl.SetLeftButtonImage(CommonDialogCtrl.BUTTON_TYPE_WHITE);

        SA.m_CommonDialogCtrl.OpenRq(CommonDialogCtrl.TYPE_SMALL, "Google 연동 해제", "Google 연동 해제하시겠습니까?" + "\n" + "\n" + "* 연동 해제을 하시면 Google 계정과 이 기기의 데이터와의 연결이 해제됩니다." + "\n" + "\n" + "* 데이터 이사를 하실 경우 이 작업을 실행하지 마세요." + "\n" + "\n" + "* 본 기기의 데이터는 유지되지만" + "\n" + "추후 데이터 삭제시 복구 불가능하니 주의해주세요."
            , true, "아니요", () =>
            {
                SA.m_CommonDialogCtrl.CloseRq();
            }
            , false, null, null
            , true, "예", () =>
            {
                //팝업 닫기
                SA.m_CommonDialogCtrl.CloseRq();

                // open api loading.
                SA.m_APILoadingCtrl.OpenRq();

                // start api google delete.
                GoogleProxy.Delete_Call(auth.CurrentUser.UserId, SVO.user_id, auth.CurrentUser.Email, () =>
                {
                    // Signing out of Firebase and the Google plugin happens only after the server
                    // confirms the delete. On failure the user stays signed in and the logout
                    // button stays visible.
                    auth.SignOut();
                    GoogleSignIn.DefaultInstance.SignOut();

                    // close api loading.
                    SA.m_APILoadingCtrl.CloseRq();

                    SA.m_CommonDialogCtrl.OpenRq(CommonDialogCtrl.TYPE_SMALL, "Google 연동 해제 완료", "Google 연동 해제가 완료되었습니다."
                        , false, null, null
                        , true, "확인", () =>
                        {
                            //팝업 닫기
                            SA.m_CommonDialogCtrl.CloseRq();

                            //success google logout.
                            m_GoogleLoginButton.gameObject.SetActive(true);
                            // The buttons are swapped only when the user confirms the completion
                            // dialog, not when the server call returns.
                            m_GoogleLogoutButton.gameObject.SetActive(false);
                        });
                }, () =>
                {
                    //로딩닫기
                    SA.m_APILoadingCtrl.CloseRq();

                    // On failure only the overlay is closed and an error dialog is shown. The
                    // sign-in state and the buttons are left as they were.
                    SA.m_CommonDialogCtrl.OpenRq(CommonDialogCtrl.TYPE_SMALL, "Google 연동 해제 실패", "Google 연동 해제에 실패하였습니다."
                        , false, null, null
                        , true, "확인", () =>
                        {
                            //팝업 닫기
                            SA.m_CommonDialogCtrl.CloseRq();
                        });
                });
            });
    }

    /// <summary>
    /// The steps run as continuations: Google sign-in, then Firebase sign-in with the Google ID
    /// token, then GoogleProxy.Search_Call. Canceled or faulted tasks only close the loading
    /// overlay and show no dialog.
    /// </summary>
    public void coLogin()
    {
        // The configuration is built only once. Later calls reuse it, so changing these values
        // takes effect only before the first login attempt.
        if (GoogleSignIn.Configuration == null)
        {
            // RequestIdToken must stay true, because the success branch passes task.Result.IdToken
            // to GoogleAuthProvider.GetCredential.
            GoogleSignIn.Configuration = new GoogleSignInConfiguration
            {
                //OAUTH CLIENT ID
                RequestIdToken = true,
                RequestEmail = true,
                WebClientId = "YOUR_WEB_CLIENT_ID.apps.googleusercontent.com"
            };
        }

        Task<GoogleSignInUser> signIn = GoogleSignIn.DefaultInstance.SignIn();
        TaskCompletionSource<FirebaseUser> signInCompleted = new TaskCompletionSource<FirebaseUser>();

        // Both continuations are scheduled on FromCurrentSynchronizationContext, so they run back
        // on Unity's main thread, where the dialog and GameObject calls inside them are allowed.
        signIn.ContinueWith(task => {
            if (task.IsCanceled) {
                signInCompleted.SetCanceled();

                //로딩닫기
                SA.m_APILoadingCtrl.CloseRq();
            } else if (task.IsFaulted) {
                signInCompleted.SetException(task.Exception);

                //로딩닫기
                SA.m_APILoadingCtrl.CloseRq();
            } else {
                // The access token is passed as null; Firebase gets only the Google ID token to
                // build the credential.
                Credential credential = GoogleAuthProvider.GetCredential(task.Result.IdToken, null);
                auth.SignInWithCredentialAsync(credential).ContinueWith(authTask => {
                    if (authTask.IsCanceled) {
                        signInCompleted.SetCanceled();

                        //로딩닫기
                        SA.m_APILoadingCtrl.CloseRq();
                    } else if (authTask.IsFaulted) {
                        signInCompleted.SetException(authTask.Exception);

                        //로딩닫기
                        SA.m_APILoadingCtrl.CloseRq();
                    } else {
                        // newUser.UserId is the Firebase user ID that every GoogleProxy and
                        // CbtRewardProxy call below uses as the account key.
                        FirebaseUser newUser = authTask.Result;
                        Debug.LogFormat("User signed in successfully: {0} ({1})", newUser.DisplayName, newUser.UserId);

                        // find login information.
                        GoogleProxy.Search_Call(newUser.UserId, (memid, deviceid) =>
                        {
                            //로딩닫기
                            SA.m_APILoadingCtrl.CloseRq();

                            // left button image change
                            SA.m_CommonDialogCtrl.SetLeftButtonImage(CommonDialogCtrl.BUTTON_TYPE_WHITE);

                            // Search_Call's first callback receives a member ID and a device ID
                            // and opens this three-way choice: cancel, existing data or new data.
                            // Its second callback, further down, creates a new link instead.
                            SA.m_CommonDialogCtrl.OpenRq(CommonDialogCtrl.TYPE_SMALL, "Google 연동", "선택한 Google 계정에서" + "\n" + "기존에 연동하신 데이터가 발견되었습니다." + "\n" + "\n" + "[기존 데이터] : 기존 플레이 하던 데이터를 불러옵니다." + "\n" + "\n" + "[신규 데이터] : 현 기기의 데이터를 Google 계정에 새로 연동합니다." + "\n" + "(신규 데이터 선택 시 기존 데이터는 삭제됩니다.)" + "\n" + "\n" + "신중히 선택하여 주세요."
                                , true, "취소", () =>
                                {
                                    // Cancelling here undoes the sign-in that just succeeded, so
                                    // the account is not left half-linked.
                                    auth.SignOut();
                                    GoogleSignIn.DefaultInstance.SignOut();

                                    SA.m_CommonDialogCtrl.CloseRq();
                                }
                                , true, "기존데이터", () =>
                                {
                                    // Choosing existing data opens a second confirmation before
                                    // anything is changed on the server.
                                    SA.m_CommonDialogCtrl.CloseRq();

                                    // left button image change
                                    SA.m_CommonDialogCtrl.SetLeftButtonImage(CommonDialogCtrl.BUTTON_TYPE_WHITE);

                                    SA.m_CommonDialogCtrl.OpenRq(CommonDialogCtrl.TYPE_SMALL, "Google 연동", "[기존 데이터]를 선택하셨습니다." + "\n" + "\n" + "현재 기기에서 플레이 중이셨던 데이터는 삭제되며," + "\n" + "기존에 연동해 두었던 데이터를 불러와서 시작합니다." + "\n" + "\n" + "진행하시겠습니까?"
                                        , true, "아니요", () =>
                                        {
                                            auth.SignOut();
                                            GoogleSignIn.DefaultInstance.SignOut();

                                            SA.m_CommonDialogCtrl.CloseRq();
                                        }
                                        , false, null, null
                                        , true, "예", () =>
                                        {
                                            // Update_Call gets null callbacks, so its outcome is
                                            // not waited for. The flag and memid are stored on the
                                            // shared GoogleLoginFlag before ReturnTitle, so they
                                            // are already set when the title flow starts.
                                            GoogleProxy.Update_Call(newUser.UserId, memid, null, null);

                                            SA.m_CommonDialogCtrl.CloseRq();

                                            SA.m_GoogleLoginFlag.Flag = true;
                                            SA.m_GoogleLoginFlag.ID = memid;

                                            SA.m_SQManager.ReturnTitle();
                                        });
                                }
                                , true, "신규데이터", () =>
                                {
                                    // Choosing new data also asks for confirmation first. Saying
                                    // no signs out of both services again.
                                    SA.m_CommonDialogCtrl.CloseRq();

                                    // left button image change
                                    SA.m_CommonDialogCtrl.SetLeftButtonImage(CommonDialogCtrl.BUTTON_TYPE_WHITE);

                                    SA.m_CommonDialogCtrl.OpenRq(CommonDialogCtrl.TYPE_SMALL, "Google 연동", "[신규 데이터]를 선택하셨습니다." + "\n" + "\n" + "Google 계정에 연동되어 있는" + "\n" + "기존데이터를 삭제하고" + "\n" + "현재 기기에 있는 데이터를" + "\n" + "Google 계정에 새로 연결합니다." + "\n" + "\n" + "진행하시겠습니까?"
                                        , true, "아니요", () =>
                                        {
                                            auth.SignOut();
                                            GoogleSignIn.DefaultInstance.SignOut();

                                            SA.m_CommonDialogCtrl.CloseRq();
                                        }
                                        , false, null, null
                                        , true, "예", () =>
                                        {
                                            // This binds the Google account to the current
                                            // SVO.user_id instead of memid. Unlike the
                                            // existing-data path, it leaves GoogleLoginFlag
                                            // untouched.
                                            GoogleProxy.Update_Call(newUser.UserId, SVO.user_id, null, null);

                                            SA.m_CommonDialogCtrl.CloseRq();
                                            // start title scene
                                            SA.m_SQManager.ReturnTitle();
                                        });
                                });
                        }, () =>
                        {
                            //new account connect
                            GoogleProxy.Create_Call(newUser.UserId, SVO.user_id, newUser.Email, () =>
                            {
                                //로딩닫기
                                SA.m_APILoadingCtrl.CloseRq();

                                // After the new link is created, the buttons are swapped once the
                                // user confirms. The overlay then reopens around the check for a
                                // CBT reward.
                                SA.m_CommonDialogCtrl.OpenRq(CommonDialogCtrl.TYPE_SMALL, "Google 연동", "신규 Google 연동이 완료되었습니다."
                                    , false, null, null
                                    , true, "확인", () =>
                                    {
                                        //변경
                                        m_GoogleLoginButton.gameObject.SetActive(false);
                                        m_GoogleLogoutButton.gameObject.SetActive(true);

                                        //팝업 닫기
                                        SA.m_CommonDialogCtrl.CloseRq();

                                        //로딩시작
                                        SA.m_APILoadingCtrl.OpenRq();

                                        //CBT LINK ACCOUNT
                                        CbtRewardProxy.Search_Call(newUser.UserId, () =>
                                        {
                                            // On a CBT match, the delete is fired with null
                                            // callbacks and the reward dialog opens at once,
                                            // without waiting for the delete result. The overlay
                                            // after this call is closed as soon as Search_Call is
                                            // issued, not from its callbacks.
                                            CbtRewardProxy.Delete_Call(newUser.UserId, SVO.user_id, null, null);

                                            SA.m_CommonDialogCtrl.OpenRq(CommonDialogCtrl.TYPE_SMALL, "CBT 참여 보상 지급", "CBT 참여 보상 지급이 완료되었습니다.\n\n우편함을 확인해주세요!"
                                                , false, null, null
                                                , true, "확인", () =>
                                                {
                                                    //팝업 닫기
                                                    SA.m_CommonDialogCtrl.CloseRq();
                                                });
                                        }, null);

                                        //로딩닫기
                                        SA.m_APILoadingCtrl.CloseRq();
                                    });
                            }, () =>
                            {
                                // No link was created: signing out of both keeps Awake from
                                // showing the logout button for it.
                                auth.SignOut();
                                GoogleSignIn.DefaultInstance.SignOut();

                                //로딩닫기
                                SA.m_APILoadingCtrl.CloseRq();

                                // Reached when Create_Call reports failure. By now both services
                                // are signed out, so the login button stays in place.
                                SA.m_CommonDialogCtrl.OpenRq(CommonDialogCtrl.TYPE_SMALL, "연동 실패", "연동에 실패하였습니다."
                                    , false, null, null
                                    , true, "확인", () =>
                                    {
                                        //팝업 닫기
                                        SA.m_CommonDialogCtrl.CloseRq();
                                    });
                            });
                        });
                    }
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
        }, TaskScheduler.FromCurrentSynchronizationContext());
    }
}
