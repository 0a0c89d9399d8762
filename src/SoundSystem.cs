/*
 * Creation must run first: it builds one looping music source and one effect source per eSFXType,
 * all as components on this object. Every frame, Update mirrors the user's music and effect
 * toggles onto those sources through mute, so playback continues silently. Music changes and
 * pauses share one fade-out, which a newer request cancels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// 배경음(Bgm)과 효과음(Fx). 클립은 Resources "Sound/BGM/이름", "Sound/SFX/이름"
public class SoundSystem : MonoBehaviour
{
    public BgmPlayer Bgm { get; private set; }
    public SfxPlayer Fx { get; private set; }

    App app;

    public void Creation(App app)
    {
        this.app = app;
        Bgm = new BgmPlayer(this);
        Fx = new SfxPlayer(this);
    }

    void Update()
    {
        // 옵션의 배경음/효과음 On/Off
        if (Bgm == null || app.UserProperty == null) return;

        Bgm.Source.mute = !app.UserProperty.BGM;
        foreach (AudioSource source in Fx.Channels.Values)
        {
            source.mute = !app.UserProperty.SFX;
        }
    }

    public class BgmPlayer
    {
        readonly SoundSystem owner;
        Coroutine fading;

        public AudioSource Source { get; private set; }

        public BgmPlayer(SoundSystem owner)
        {
            this.owner = owner;
            Source = owner.gameObject.AddComponent<AudioSource>();
            Source.loop = true;
        }

        // 같은 곡이 재생 중이면 force 일 때만 처음부터 다시 튼다
        public void Change(string name, float fadeTime = 0f, bool force = false)
        {
            AudioClip clip = Resources.Load<AudioClip>("Sound/BGM/" + name);
            // Skips only when the same clip is already playing, so a paused source holding this
            // clip still goes through the fade and Play.
            if (!force && Source.clip == clip && Source.isPlaying) return;

            fadeOut(fadeTime, () =>
            {
                Source.clip = clip;
                Source.Play();
            });
        }

        public void Pause(float fadeTime = 0f)
        {
            fadeOut(fadeTime, Source.Pause);
        }

        void fadeOut(float fadeTime, Action then)
        {
            // Stopping the old fade drops its callback, so only the latest request applies, and
            // the new fade starts from whatever volume the old one reached.
            if (fading != null) owner.StopCoroutine(fading);
            fading = owner.StartCoroutine(fadeOutRoutine(fadeTime, then));
        }

        IEnumerator fadeOutRoutine(float fadeTime, Action then)
        {
            float start = Source.volume;
            // Volume scales down from its starting value; for example, start 1 at half of fadeTime
            // gives 0.5. With fadeTime 0 the callback runs during the StartCoroutine call.
            for (float t = 0f; t < fadeTime; t += Time.unscaledDeltaTime)
            {
                Source.volume = start * (1f - t / fadeTime);
                yield return null;
            }

            then();
            // Reset after the callback, so a new song plays at full volume and a paused one
            // resumes at it.
            Source.volume = 1f;
            fading = null;
        }
    }

    public class SfxPlayer
    {
        readonly SoundSystem owner;

        public Dictionary<eSFXType, AudioSource> Channels { get; private set; }

        public SfxPlayer(SoundSystem owner)
        {
            this.owner = owner;
            Channels = new Dictionary<eSFXType, AudioSource>();
            foreach (eSFXType type in Enum.GetValues(typeof(eSFXType)))
            {
                Channels.Add(type, owner.gameObject.AddComponent<AudioSource>());
            }
        }

        // oneShot 이면 겹쳐 울리고, 아니면 채널의 이전 소리를 끊고 튼다 (잦은 전투음용)
        public void Play(eSFXType type, string name, float delay = 0f, bool oneShot = true)
        {
            AudioClip clip = Resources.Load<AudioClip>("Sound/SFX/" + name);
            if (delay > 0f)
            {
                // The channel is chosen now, but the clip plays after delay seconds of scaled
                // time.
                owner.StartCoroutine(playLater(Channels[type], clip, delay, oneShot));
                return;
            }

            play(Channels[type], clip, oneShot);
        }

        IEnumerator playLater(AudioSource source, AudioClip clip, float delay, bool oneShot)
        {
            yield return new WaitForSeconds(delay);
            play(source, clip, oneShot);
        }

        void play(AudioSource source, AudioClip clip, bool oneShot)
        {
            if (oneShot)
            {
                source.PlayOneShot(clip);
                return;
            }

            source.clip = clip;
            source.Play();
        }
    }
}
