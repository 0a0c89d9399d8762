/*
 * Shows the ending scene as a page: once the scene asset loads, the UI is bound, app state is
 * reset over two frames, and an intro animation plays before the start button appears. A single
 * tap on that button unloads the scene and opens the lobby page. Every subscription made here is
 * handed to OnDisposed, so tearing down the page stops pending coroutines and button listeners.
 */
using System.Collections;
using UnityEngine;
using UniRx;

public class EndingPage : App.Page
{
    protected Scene_Ending bind;

    protected bool isIAPInitializePassed = false;
    protected bool isGSInitializePassed = false;
    protected bool isGSProcessComplete = false;
    protected bool ignoreIAPInit = false;

    readonly SceneAsset<Scene_Ending> mainAsset = new SceneAsset<Scene_Ending>("Scene_Ending");
    public EndingPage(App app) : base(app)
    {
        // Binding waits for the asset load to complete, and bind stays null until then.
        mainAsset.GetLoadObservable().DoOnCompleted(bindMainGUI).Subscribe();
    }

    void bindMainGUI()
    {
        bind = mainAsset.Bind;
        bind.UICanvas.worldCamera = App.MainCamera;
        App.SetUIRatio();

        // Stays hidden until StartIntroAnimation finishes, so a tap cannot arrive before the intro
        // is done.
        bind.StartButton.gameObject.SetActive(false);

        App.BlackMask.SetActive(false);

        var titleTouchCancel = bind.StartButton.OnClickAsObservable()
        .First()
        .Subscribe(_ =>
         {
             App.Sound.Bgm.Pause();
             App.Sound.Fx.Play(eSFXType.UI, "UI_TitleTouched");

             // The lobby page is created only after the unload completes.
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
        // 第一帧
        yield return null;

        App.CurrentScene = eScene.Ending;
        App.Blocker.SetActive(false);
        App.RequestWaitBackkey = 0;
        App.LoadingCurtain.Process = 1;

        yield return null;

        var intro = Observable.FromCoroutine(StartIntroAnimation).Subscribe();

        OnDisposed.SubscribeOnce(intro.Dispose);
    }

    IEnumerator StartIntroAnimation()
    {
        yield return new WaitForSeconds(0.33f);

        bind.IntroAni.SetBool("StartIntro", true);

        App.Sound.Bgm.Change("Title");

        float elapsed = 0f;
        // Waits about 3.8 seconds of frame time after the 0.33 second delay before the button is
        // shown.
        while (elapsed < 3.8f)
        {
            yield return null;
            elapsed += Time.deltaTime;
        }

        bind.StartButton.gameObject.SetActive(true);
    }

    public override void OnApplicationWakeUp() { }
    public override void OnApplicationFocusOut() { }
}
