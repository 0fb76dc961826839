/*
 * Plays the game's background music, ambience and sound effects through three Unity audio sources
 * held by one shared instance. PlayBGM and PlayBGMMudik switch between two modes. Each stops the
 * other mode's coroutines by name, then starts a music loop and an ambience loop. Both loops run
 * on BGMSource, so volume fades from the music loop also reach the ambience. PlaySFX maps an
 * SFXType to an assigned clip, often picked at random from an array, plays it on AudioSource or
 * KenekSource and returns its length. MuteAudio mutes and stops all three sources, and on unmute
 * restarts whichever mode _isMudik records.
 */
using System.Collections;
using UnityEngine;

public class SoundEffectManager : MonoBehaviour
{
    /// <summary>
    /// Selects the clip group in PlaySFX. None, Chair, IklanTembok and WC have no case there, so
    /// PlaySFX plays nothing and returns 0 for them.
    /// </summary>
    public enum SFXType
    {
        NormalButton,
        UpgradeButton,
        Mudik,
        THR,
        THRButton,
        THRDrop,
        Notification,
        Tap,
        TimeWarp1,
        TimeWarp2,
        Kenek,
        KenekAngkot,
        Mla,
        Terminal,
        Speaker,
        Chair,
        IklanTembok,
        Kios,
        Pengamen,
        Penjual,
        TahuBulat,
        WC,
        TSampah,
        Pulsa,
        Cuanki,
        Koran,
        Iklan,
        Cilok,
        EsKrim,
        Vending,
        Sevel,
        KFC,
        AngkotIn,
        AngkotOut,
        Badut,
        Gatotkaca,
        Pokemon,
        None,
        TakoClick,
        TakoFly,
        Edho,
        PenApple,
        BalonUdara,
        Ambassador,
        Pariwisata,
        TravelX,
        Rental,
        Lampu,
        Odong,
        BusIn,
        BusOut,
        OmTeloletOm
    }

    /// <summary>
    /// Set by Awake whenever a component instance wakes, so if several exist, the last one to wake
    /// is the one Instance returns.
    /// </summary>
    private static SoundEffectManager _instance;
    /// <summary>
    /// Returns the registered instance, or creates a new GameObject with this component when none
    /// exists or the old one was destroyed, since Unity's == null is true for destroyed objects.
    /// AddComponent runs Awake, which also stores the new component.
    /// </summary>
    public static SoundEffectManager Instance {
        get {
            if(_instance == null) {
                Debug.Log("Generate new SoundEffectManager");
                var go = new GameObject("SoundEffectManager");
                _instance = go.AddComponent<SoundEffectManager>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Plays every one-shot effect except the Kenek types. Its mute flag decides whether
    /// PlaySFX(SFXType) plays anything at all.
    /// </summary>
    public AudioSource AudioSource;
    /// <summary>
    /// Carries both the music loop and the ambience loop, so Stop and volume tweens on it affect
    /// both. Its mute flag gates PlayBGM and PlayBGMMudik.
    /// </summary>
    public AudioSource BGMSource;

    /// <summary>
    /// Separate source for Kenek and KenekAngkot clips, so its isPlaying check means only one of
    /// those voices sounds at a time.
    /// </summary>
    public AudioSource KenekSource;

    /// <summary>
    /// Music clips cycled in order by StartBGM. It must hold at least one clip, since StartBGM
    /// takes the index modulo its length.
    /// </summary>
    public AudioClip[] BGMSound;

    public AudioClip BGMMudik;

    public AudioClip AmbienceNormal;
    public AudioClip AmbienceMudik;

    public AudioClip ButtonClicked;

    public AudioClip UpgradeClicked;

    public AudioClip MudikCLip;

    public AudioClip THRClip;

    public AudioClip THRClicked;

    public AudioClip THRDrop;

    public AudioClip NotifClip;

    public AudioClip[] TapClip;

    public AudioClip TimeWarp1;

    public AudioClip TimeWarp2;

    public AudioClip[] Kenek;

    /// <summary>
    /// Indexed directly by PlayCelengan with no range check, so callers must pass a value from 0 to
    /// Length - 1.
    /// </summary>
    public AudioClip[] Celengan;

    public AudioClip[] KenekAngkot;

    public AudioClip Mla;

    public AudioClip[] Terminal;

    public AudioClip[] Speaker;

    public AudioClip[] Pengamen;

    public AudioClip[] Penjual;

    public AudioClip[] PapanReklame;

    public AudioClip[] Papan;

    public AudioClip[] Pulsa;

    public AudioClip[] Cuanki;

    public AudioClip[] Cilok;

    public AudioClip[] EsKrim;

    public AudioClip[] Vending;

    public AudioClip[] KFC;

    public AudioClip[] Koran;

    public AudioClip[] Kios;

    public AudioClip[] TSampah;

    /// <summary>
    /// Index 0 is the AngkotOut clip and indexes from 1 up are the AngkotIn choices, so the array
    /// needs at least two clips for AngkotIn.
    /// </summary>
    public AudioClip[] Angkot;

    /// <summary>
    /// Same layout as Angkot: index 0 for BusOut, the rest for BusIn.
    /// </summary>
    public AudioClip[] Bus;

    public AudioClip[] Badut;

    public AudioClip[] Gatotkaca;

    public AudioClip[] Pokemon;

    public AudioClip[] TakoClick;

    public AudioClip[] TakoFly;

    public AudioClip[] Edho;

    public AudioClip[] PenApple;

    public AudioClip[] BalonUdara;

    public AudioClip[] Ambassador;

    public AudioClip[] Pariwisata;

    public AudioClip[] TravelX;

    public AudioClip[] Rental;

    public AudioClip[] Sevel;

    public AudioClip[] Lampu;

    public AudioClip[] Odong;

    public AudioClip[] OmTeloletOm;

    /// <summary>
    /// Remembers the last requested mode even while muted, so MuteAudio(false) resumes the right
    /// one.
    /// </summary>
    private bool _isMudik = false;

    /// <summary>
    /// Protected so code outside the class hierarchy cannot construct it with new. Unity components
    /// come from AddComponent or from the scene.
    /// </summary>
    protected SoundEffectManager()
    {

    }
    /// <summary>
    /// Registers this component as the shared instance, replacing any earlier one.
    /// </summary>
    void Awake()
    {
        _instance = this;
    }

    /// <summary>
    /// Switches to normal music. When BGMSource is muted only the mode flag changes and nothing
    /// plays, and MuteAudio starts the loops later. BGMSource.Stop cuts the clips already sent by
    /// PlayOneShot. The Mudik coroutines can be stopped by name because they were started by name.
    /// </summary>
    public void PlayBGM()
    {
        _isMudik = false;
        if(!BGMSource.mute)
        {
            BGMSource.Stop();
            StopCoroutine("StartBGMMudik");
            StopCoroutine("StartAmbienceMudik");

            StartCoroutine("StartBGM");
            StartCoroutine("StartAmbience");
        }
    }

    /// <summary>
    /// Loops forever through BGMSound in order: with three clips, index 0, 1, 2, 3 plays clips 0,
    /// 1, 2, 0. Each clip fades in over 2 s from the volume the previous fade left.
    /// </summary>
    IEnumerator StartBGM()
    {
        int index = 0;
        do
        {
            float time = BGMSound[index % BGMSound.Length].length;
            BGMSource.PlayOneShot(BGMSound[index % BGMSound.Length]);
            iTween.AudioTo(gameObject, iTween.Hash("audiosource", BGMSource, "volume", 1.0f, "time", 2.0f));
            index++;
            // The wait ends 4 s before the clip does. The fade-out then runs and the next clip
            // starts once this one has ended, so a 120 s clip is followed at 120 s. A clip shorter
            // than 4 s gives a negative wait, which resumes on the next frame.
            yield return new WaitForSeconds(time - 4.0f);
            iTween.AudioTo(gameObject, iTween.Hash("audiosource", BGMSource, "volume", 0.0f, "time", 2.0f));
            yield return new WaitForSeconds(4.0f);
        }
        while (true);
    }

    /// <summary>
    /// Replays AmbienceNormal back to back, waiting exactly one clip length between starts. For a
    /// 30 s clip it restarts at 30 s, 60 s and so on.
    /// </summary>
    IEnumerator StartAmbience()
    {
        float time = AmbienceNormal.length;
        do
        {
            BGMSource.PlayOneShot(AmbienceNormal);
            yield return new WaitForSeconds(time);
        }
        while (true);
    }

    /// <summary>
    /// Mirrors PlayBGM for the Mudik mode, stopping the normal loops and starting the Mudik ones.
    /// </summary>
    public void PlayBGMMudik()
    {
        _isMudik = true;
        if(!BGMSource.mute)
        {
            BGMSource.Stop();
            StopCoroutine("StartBGM");
            StopCoroutine("StartAmbience");

            StartCoroutine("StartBGMMudik");
            StartCoroutine("StartAmbienceMudik");
        }
    }

    /// <summary>
    /// Sets full volume first because a fade from StartBGM may have left BGMSource at 0. It waits
    /// the clip length minus 2 s, then fades out over 2 s. A 60 s clip therefore fades from 58 s
    /// and replays at 60 s with no silent gap.
    /// </summary>
    IEnumerator StartBGMMudik()
    {
        BGMSource.volume = 1.0f;
        float time = BGMMudik.length;
        do
        {
            BGMSource.PlayOneShot(BGMMudik);
            iTween.AudioTo(gameObject, iTween.Hash("audiosource", BGMSource, "volume", 1.0f, "time", 2.0f));
            yield return new WaitForSeconds(time - 2.0f);
            iTween.AudioTo(gameObject, iTween.Hash("audiosource", BGMSource, "volume", 0.0f, "time", 2.0f));
            yield return new WaitForSeconds(2.0f);
        }
        while (true);
    }

    /// <summary>
    /// Loops AmbienceMudik back to back, the same way StartAmbience loops the normal ambience.
    /// </summary>
    IEnumerator StartAmbienceMudik()
    {
        float time = AmbienceMudik.length;
        do
        {
            BGMSource.PlayOneShot(AmbienceMudik);
            yield return new WaitForSeconds(time);
        }
        while (true);
    }

    /// <summary>
    /// ContextMenu lets this run from the component's menu in the Unity inspector. It stops the
    /// source but leaves the coroutines running, so their next loop step plays again.
    /// </summary>
    [ContextMenu("Stop BGM")]
    public void StopBGM()
    {
        BGMSource.Stop();
    }

    /// <summary>
    /// Returns the played clip's length in seconds so callers can wait for it. It returns 0 when
    /// AudioSource is muted, the type has no case, or a Kenek voice is still playing. Random.Range
    /// with int bounds excludes the upper bound, so Random.Range(0, 3) yields 0, 1 or 2 and covers
    /// a three-clip array. Each array used must hold at least one clip.
    /// </summary>
    public float PlaySFX(SFXType type)
    {
        float time = 0.0f;
        AudioClip clip = null;
        if (!AudioSource.mute)
        {
            switch (type)
            {
                case SFXType.NormalButton:
                    clip = ButtonClicked;
                    break;
                case SFXType.UpgradeButton:
                    clip = UpgradeClicked;
                    break;
                case SFXType.Mudik:
                    clip = MudikCLip;
                    break;
                case SFXType.THR:
                    clip = THRClip;
                    break;
                case SFXType.THRButton:
                    clip = THRClicked;
                    break;
                case SFXType.THRDrop:
                    clip = THRDrop;
                    break;
                case SFXType.Notification:
                    clip = NotifClip;
                    break;
                case SFXType.Tap:
                    var rnd = Random.Range(0, TapClip.Length);
                    clip = TapClip[rnd];
                    break;
                case SFXType.TimeWarp1:
                    clip = TimeWarp1;
                    break;
                case SFXType.TimeWarp2:
                    clip = TimeWarp2;
                    break;
                case SFXType.Kenek:
                    // Leaves clip null while KenekSource plays, so nothing is played and 0 is
                    // returned instead of overlapping voices.
                    if (!KenekSource.isPlaying)
                    {
                        int rndKenek = Random.Range(0, Kenek.Length);
                        clip = Kenek[rndKenek];
                    }
                    break;
                case SFXType.KenekAngkot:
                    if (!KenekSource.isPlaying)
                    {
                        int rndKenek = Random.Range(0, KenekAngkot.Length);
                        clip = KenekAngkot[rndKenek];
                    }
                    break;
                case SFXType.Mla:
                    clip = Mla;
                    break;
                case SFXType.Speaker:
                    clip = Speaker[Random.Range(0, Speaker.Length)];
                    break;
                case SFXType.Pengamen:
                    var rndPengamen = Random.Range(0, Pengamen.Length);
                    clip = Pengamen[rndPengamen];
                    break;
                case SFXType.Penjual:
                    clip = Penjual[Random.Range(0, Penjual.Length)];
                    break;
                case SFXType.TahuBulat:
                    // TahuBulat draws from PapanReklame, and Iklan below draws from Papan.
                    clip = PapanReklame[Random.Range(0, PapanReklame.Length)];
                    break;
                case SFXType.Sevel:
                    clip = Sevel[Random.Range(0, Sevel.Length)];
                    break;
                case SFXType.Iklan:
                    clip = Papan[Random.Range(0, Papan.Length)];
                    break;
                case SFXType.Pulsa:
                    clip = Pulsa[Random.Range(0, Pulsa.Length)];
                    break;
                case SFXType.Cuanki:
                    clip = Cuanki[Random.Range(0, Cuanki.Length)];
                    break;
                case SFXType.Cilok:
                    clip = Cilok[Random.Range(0, Cilok.Length)];
                    break;
                case SFXType.EsKrim:
                    clip = EsKrim[Random.Range(0, EsKrim.Length)];
                    break;
                case SFXType.Vending:
                    clip = Vending[Random.Range(0, Vending.Length)];
                    break;
                case SFXType.KFC:
                    clip = KFC[Random.Range(0, KFC.Length)];
                    break;
                case SFXType.Koran:
                    clip = Koran[Random.Range(0, Koran.Length)];
                    break;
                case SFXType.Kios:
                    clip = Kios[Random.Range(0, Kios.Length)];
                    break;
                case SFXType.TSampah:
                    clip = TSampah[Random.Range(0, TSampah.Length)];
                    break;
                case SFXType.Terminal:
                    clip = Terminal[Random.Range(0, Terminal.Length)];
                    break;
                case SFXType.AngkotIn:
                    // Starts at 1 to skip the AngkotOut clip at index 0. With three clips it picks
                    // 1 or 2.
                    clip = Angkot[Random.Range(1, Angkot.Length)];
                    break;
                case SFXType.BusIn:
                    clip = Bus[Random.Range(1, Bus.Length)];
                    break;
                case SFXType.AngkotOut:
                    clip = Angkot[0];
                    break;
                case SFXType.BusOut:
                    clip = Bus[0];
                    break;
                case SFXType.Badut:
                    clip = Badut[Random.Range(0, Badut.Length)];
                    break;
                case SFXType.Gatotkaca:
                    clip = Gatotkaca[Random.Range(0, Gatotkaca.Length)];
                    break;
                case SFXType.Pokemon:
                    clip = Pokemon[Random.Range(0, Pokemon.Length)];
                    break;
                case SFXType.TakoClick:
                    clip = TakoClick[Random.Range(0, TakoClick.Length)];
                    break;
                case SFXType.TakoFly:
                    clip = TakoFly[Random.Range(0, TakoFly.Length)];
                    break;
                case SFXType.Edho:
                    clip = Edho[Random.Range(0, Edho.Length)];
                    break;
                case SFXType.PenApple:
                    clip = PenApple[Random.Range(0, PenApple.Length)];
                    break;
                case SFXType.BalonUdara:
                    clip = BalonUdara[Random.Range(0, BalonUdara.Length)];
                    break;
                case SFXType.Ambassador:
                    clip = Ambassador[Random.Range(0, Ambassador.Length)];
                    break;
                case SFXType.Pariwisata:
                    clip = Pariwisata[Random.Range(0, Pariwisata.Length)];
                    break;
                case SFXType.Rental:
                    clip = Rental[Random.Range(0, Rental.Length)];
                    break;
                case SFXType.TravelX:
                    clip = TravelX[Random.Range(0, TravelX.Length)];
                    break;
                case SFXType.Lampu:
                    clip = Lampu[Random.Range(0, Lampu.Length)];
                    break;
                case SFXType.Odong:
                    clip = Odong[Random.Range(0, Odong.Length)];
                    break;
                case SFXType.OmTeloletOm:
                    clip = OmTeloletOm[Random.Range(0, OmTeloletOm.Length)];
                    break;
            }
            // Clip is null when no case matched, when a Kenek source was busy, or when the chosen
            // field has no clip assigned.
            if (clip != null)
            {
                // Kenek types go to KenekSource so the isPlaying check above tracks them. Only
                // AudioSource's mute flag is checked before this point.
                if (type == SFXType.Kenek ||
                    type == SFXType.KenekAngkot)
                {
                    KenekSource.PlayOneShot(clip);
                }
                else
                {
                    AudioSource.PlayOneShot(clip);
                }
                time = clip.length;
            }
        }
        return time;
    }

    /// <summary>
    /// Plays any given clip on AudioSource without checking its mute flag, though a muted source
    /// still stays silent. It returns no length.
    /// </summary>
    public void PlaySFX(AudioClip clip)
    {
        AudioSource.PlayOneShot(clip);
    }

    public void PlayCelengan(int index)
    {
        AudioSource.PlayOneShot(Celengan[index]);
    }
    /// <summary>
    /// Mutes or unmutes all three sources together. When unmuting, BGMSource.mute must be cleared
    /// before PlayBGM or PlayBGMMudik is called, because those do nothing while it is muted.
    /// </summary>
    public void MuteAudio(bool value)
    {
        AudioSource.mute = value;
        BGMSource.mute = value;
        KenekSource.mute = value;

        if (value)
        {
            AudioSource.Stop();
            BGMSource.Stop();
            KenekSource.Stop();

            // The music and ambience loops are stopped here; unmuting starts them again.
            StopCoroutine("StartBGM");
            StopCoroutine("StartBGMMudik");
            StopCoroutine("StartAmbience");
            StopCoroutine("StartAmbienceMudik");
        }
        else
        {
            if (!_isMudik)
            {
                PlayBGM();
            }
            else
            {
                PlayBGMMudik();
            }
        }
    }
}
