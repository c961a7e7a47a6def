/*
 * Plays sound effects and scene music through Unity AudioSources, and exposes itself as the static
 * _SL instance. Effects go either through a lazily found "sounds" AudioSource or through pooled
 * GenElements objects that unspawn after a set time, and each effect path first checks
 * GameMem._GM.soundOn. After every level load, SetupAll waits a frame and locates the music and
 * effect sources, then SetupMusic picks a Resources clip by scene name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundList : MonoBehaviour {
    public List<AudioClip> soundList;
    public static SoundList _SL;
    AudioSource _audio;
    public AudioSource _music;
    static Dictionary<string, int> kp;
    void Awake() {
        _SL = this;
    }
    public void PlaySound(int i) {
        if (GameMem._GM.soundOn == false) return;
        if (_audio == null) {
            // The source is looked up once under the main camera's "sounds" child and reused on
            // later calls.
            _audio = Camera.main.transform.FindChild("sounds").GetComponent<AudioSource>();
        }
        _audio.PlayOneShot(soundList[i]);
    }
    public void LoopSound(int i) {
        if (GameMem._GM.soundOn == false) return;
        if (_audio == null) {
            _audio = Camera.main.transform.FindChild("sounds").GetComponent<AudioSource>();
        }
        _audio.clip = soundList[i];
        _audio.loop = true;
        _audio.Play();
    }
    public void UnLoop() {
        // Uses Unity's object-to-bool conversion, so the method returns early when no source was
        // found or it has been destroyed.
        if (_audio == false) return;
        _audio.Stop();
        _audio.clip = null;
        _audio.loop = false;
    }
    public Transform CreateSound(int id, Vector3 pos, float time) {
        if (GameMem._GM.soundOn == false) return null;
        Transform sound = GenElements._GE.GetElement("SHARED", 11, pos, Quaternion.identity);
        sound.GetComponent<SoundControll>().Init(soundList[id]);
        sound.GetComponent<Element>().UnspawnByTime(time);
        return sound;
    }
    public Transform CreateSound(int id, Vector3 pos, float time, float volume) {
        if (GameMem._GM.soundOn == false) return null;
        // This overload asks for a different SHARED element index than the other one, then applies
        // the given volume to its AudioSource.
        Transform sound = GenElements._GE.GetElement("SHARED", 13, pos, Quaternion.identity);
        sound.GetComponent<SoundControll>().Init(soundList[id]);
        sound.GetComponent<Element>().UnspawnByTime(time);
        sound.GetComponent<AudioSource>().volume = volume;
        return sound;
    }
    public bool TurnMusic(bool turn) {
        // Returns the requested value unchanged; when there is no music source, nothing is
        // toggled.
        if (_music) _music.enabled = turn;
        return turn;
    }
    void OnLevelWasLoaded() {
        StartCoroutine(SetupAll());
    }
    IEnumerator SetupAll() {
        // Waits one frame so that lookups run against the newly loaded scene.
        yield return null;
        if (_music == null) {
            Transform c = Camera.main.transform;
            _music = c.GetComponent<AudioSource>();
        }
        if (_music != null) {
            SetupMusic();
        }
        if (_audio == null) {
            GameObject tmp = GameObject.Find("sounds");
            // Here the source is found by name anywhere in the scene, whereas PlaySound looks
            // under the main camera.
            _audio = tmp.GetComponent<AudioSource>();
        }
    }
    void SetupMusic() {
        string levelName = Application.loadedLevelName;
        string musicPath = string.Empty;
        // Only the scenes "01-1" and "untro" get music, and both themes pick the same clip; any
        // other scene returns before the music source is touched.
        switch (levelName) {
            case "01-1":
                if (SuitsManager._SM.currentTheme == SuitsManager.SuitTheme.SPACE)
                    musicPath = "Music/136_full_playing-outside_0188";
                if (SuitsManager._SM.currentTheme == SuitsManager.SuitTheme.DEFAULT)
                    musicPath = "Music/136_full_playing-outside_0188";
                break;
            case "untro":
                if (SuitsManager._SM.currentTheme == SuitsManager.SuitTheme.SPACE)
                    musicPath = "Music/12_full_easy-does-it-2_0135";
                if (SuitsManager._SM.currentTheme == SuitsManager.SuitTheme.DEFAULT)
                    musicPath = "Music/12_full_easy-does-it-2_0135";
                break;
            default:
                return;
        }
        // musicOn decides whether the source is enabled before the clip is assigned and played.
        TurnMusic(GameMem._GM.musicOn);
        AudioClip clip = Resources.Load<AudioClip>(musicPath);
        _music.clip = clip;
        _music.Play();
    }
    public void PlayMusic() {
        if (GameMem._GM.musicOn == false) return;
        if (_music == null) return;
        if (_music.isPlaying == false)
            _music.Play();
    }
    /// <summary>
    /// The values start at 24, so btnShine is soundList index 24 and Say2 is index 28; soundList
    /// needs at least 29 clips for every member to play.
    /// </summary>
    public enum Sounds {
        btnShine = 24,
        Whoosh,
        NOTIFY,
        Say,
        Say2
    }
    public void PlaySound(Sounds s) {
        PlaySound((int)s);
    }
}
