/*
 * Builds the title screen once its scene asset has loaded, then runs a startup coroutine. That
 * coroutine waits briefly for the sign-in and store services, loads the save, and checks the
 * device clock. If the clock check passes, it credits the newbie stack for the offline time, and
 * it then plays the intro before revealing the start button. The first press pauses the music,
 * plays a sound, unloads the scene and opens the lobby. Every subscription is passed to
 * OnDisposed, so disposing the page stops any pending coroutine and the button handler.
 */
using System.Collections;
using UnityEngine;
using UniRx;

// 타이틀: 세이브를 읽고 시간/네트워크를 확인한 뒤, 시작 버튼으로 로비에 들어간다
public class TitlePage_Mobile : App.Page
{
    protected Scene_Title bind;

    readonly SceneAsset<Scene_Title> mainAsset = new SceneAsset<Scene_Title>("Scene_Title");
    public TitlePage_Mobile(App app) : base(app)
    {
        // bindMainGUI reads mainAsset.Bind, so it must run only after the load observable
        // completes.
        mainAsset.GetLoadObservable().DoOnCompleted(bindMainGUI).Subscribe();
    }

    void bindMainGUI()
    {
        bind = mainAsset.Bind;
        bind.UICanvas.worldCamera = App.MainCamera;
        App.SetUIRatio();

        // 로딩이 끝나고 인트로가 나온 뒤에야 누를 수 있다
        bind.StartButton.gameObject.SetActive(false);
        bind.InitGO.SetActive(true);

        App.BlackMask.SetActive(false);

        // First() handles only the first press, so a second tap cannot unload the scene twice or
        // open a second lobby.
        var titleTouchCancel = bind.StartButton.OnClickAsObservable()
        .First()
        .Subscribe(_ =>
        {
            App.Sound.Bgm.Pause();
            App.Sound.Fx.Play(eSFXType.UI, "UI_TitleTouched");

            mainAsset.GetUnloadObservable().DoOnCompleted(() =>
            {
                App.RequestWaitBackkey = 0;
                App.Blocker.SetActive(false);
                new LobbyPage(App);
            }).Subscribe();
        });

        OnDisposed.SubscribeOnce(titleTouchCancel.Dispose);

        var cancel = Observable.FromCoroutine(gameInfoInit).Subscribe();

        OnDisposed.SubscribeOnce(cancel.Dispose);
    }

    IEnumerator gameInfoInit()
    {
        yield return null;

        App.CurrentScene = eScene.Title;
        App.Sound.Bgm.Change("Title");

        // Subclasses can override this wait to change or skip it.
        yield return waitServices();

        // 세이브 로드. 새 게임/백업 복구 팝업이 뜨면 답할 때까지 기다린다
        App.InitializeUserProperty();
        while (!App.UserProperty.IsLoadProcessFinished) yield return null;

        App.InitializeRecordTime();

        // 시계를 되돌렸으면 팝업에 답할 때까지 진행하지 않는다
        App.CheckEnvironment();
        while (App.TimeErrorCode == eErrorTime.Unknown) yield return null;

        // 마지막 저장 이후 쌓인 뉴비 스택 (시간 검사 통과 시에만)
        if (App.TimeErrorCode == eErrorTime.Passed)
        {
            // The loop above ends on Passed or Ignored; only Passed credits the time between the
            // last save and now.
            App.UserProperty.AddNewbieStack(App.CurrentTime - App.UserProperty.LastSavedTime);
        }

        bind.InitGO.SetActive(false);
        bind.BlackMask.gameObject.SetActive(false);
        App.Blocker.SetActive(false);
        App.RequestWaitBackkey = 0;
        App.LoadingCurtain.Process = 1;

        var intro = Observable.FromCoroutine(startIntroAnimation).Subscribe();

        OnDisposed.SubscribeOnce(intro.Dispose);
    }

    // 기기에서는 로그인/결제 서비스 연결을 잠시 기다린다: 세이브 소유 확인(LoadVersionData)이 그 상태를 본다
    protected virtual IEnumerator waitServices()
    {
        float elapsed = 0f;
        // Ends when both services are connected or after 2 seconds of scaled frame time, whichever
        // comes first.
        while (elapsed < 2f && !(App.GameServiceMgr.IsConnected && App.InAppMgr.IsConnected))
        {
            yield return null;
            elapsed += Time.deltaTime;
        }
    }

    IEnumerator startIntroAnimation()
    {
        // The intro flag is set 0.33 s after loading ends, and the logo and start button follow
        // about 3.8 s later, roughly 4.1 s in all.
        yield return new WaitForSeconds(0.33f);

        bind.IntroAni.SetBool("StartIntro", true);

        float elapsed = 0f;
        while (elapsed < 3.8f)
        {
            yield return null;
            elapsed += Time.deltaTime;
        }

        bind.LogoAni.SetBool("StartLogo", true);
        bind.StartButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// Waking up or losing focus does nothing while the title page is shown.
    /// </summary>
    public override void OnApplicationWakeUp() { }
    public override void OnApplicationFocusOut() { }
}
