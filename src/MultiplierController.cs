using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The Mudik (homecoming) x10 event. Nothing in the game starts it by hand, so it runs on a timer:
/// every Interval seconds of play it starts and lasts Duration seconds. While it runs, taps pay ten
/// times (Kenek), buses and rockets come more often (Angkot), the bubbles, stars and banner show
/// (GameMultiplierManager, SpecialEffectController) and the Mudik music plays; at the end the
/// normal music comes back. The timer holds while a tutorial plays.
/// </summary>
public class MultiplierController : MonoBehaviour
{
    public float Interval = 300f;
    public float Duration = 30f;

    public UnityAction OnMultiplierActivated = delegate { };
    public UnityAction OnMultiplierDeactivated = delegate { };

    public bool IsMultiplied { get; private set; }

    private float _timer;
    private bool _onTutorial;

    private void Start()
    {
        _timer = Interval;
    }

    private void Update()
    {
        if (_onTutorial)
        {
            return;
        }

        _timer -= Time.deltaTime;
        if (_timer > 0f)
        {
            return;
        }

        if (IsMultiplied)
        {
            StopMudik();
        }
        else
        {
            StartMudik();
        }
    }

    /// <summary>
    /// Starts the event now; while it already runs, its time starts over.
    /// </summary>
    [ContextMenu("Start Mudik")]
    public void StartMudik()
    {
        _timer = Duration;
        if (IsMultiplied)
        {
            return;
        }

        IsMultiplied = true;
        SoundEffectManager.Instance.PlaySFX(SoundEffectManager.SFXType.Mudik);
        SoundEffectManager.Instance.PlayBGMMudik();
        OnMultiplierActivated();
    }

    private void StopMudik()
    {
        _timer = Interval;
        IsMultiplied = false;
        SoundEffectManager.Instance.PlayBGM();
        OnMultiplierDeactivated();
    }

    /// <summary>
    /// Holds the event's timer while a tutorial plays (true) and lets it run on after it (false).
    /// </summary>
    public void PlayTutorial(bool isPlaying)
    {
        _onTutorial = isPlaying;
    }
}
