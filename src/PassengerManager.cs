/*
 * Spawns passengers and sends them toward the vehicle, and pools passengers that come back. Awake
 * takes the Kenek and Angkot references from ClickerManager. Start subscribes GeneratePassenger to
 * Kenek.GiveDamage, fills MaxIdle idle slots and starts the passive timer. Update counts that
 * timer down and spawns one passenger with capacity 1 each time it expires. CreatePassenger pops a
 * pooled passenger before instantiating a prefab, and ReturnPassenger pushes passengers back;
 * upgrade levels set PassiveIntensity, which shortens the passive delay.
 */
using SellaVan;
using UnityEngine;
using UnityEngine.Events;

public class PassengerManager : MonoBehaviour
{
    public GameObject[] Passengers;
    public Route[] Routes;

    /// <summary>
    /// Stack of deactivated passengers kept for reuse; _queueIdx is the top index and is -1 when
    /// empty.
    /// </summary>
    private Passenger[] _passengerQueue;
    private int _queueIdx;

    public Kenek KenekInstance;
    public Angkot AngkotInstance;

    public int MaxIdle = 10;
    /// <summary>
    /// Intensity 0 uses MinPassiveDelay ± MinPassiveDelayGap and intensity 1 uses MaxPassiveDelay ±
    /// MaxPassiveDelayGap, so the Max values are the shorter delays.
    /// </summary>
    public float MinPassiveDelay = 5f;
    public float MinPassiveDelayGap = 1f;
    public float MaxPassiveDelay = 0.2f;
    public float MaxPassiveDelayGap = 0.1f;
    public Passenger[] IdlePassengers;
    /// <summary>
    /// Passengers sent toward the vehicle and not yet returned; GeneratePassenger keeps this below
    /// the vehicle's current health.
    /// </summary>
    public int NumActivePassenger;

    [Header("Passive Passenger")]
    public float PassiveIntensity;
    /// <summary>
    /// Seconds until the next passive spawn; Update only counts down while it is positive.
    /// </summary>
    public float CurrentPassiveTime;
    private float _totalPassiveLevel;
    private float _maxIntensity;

    private void Awake()
    {
        _passengerQueue = new Passenger[100];
        _queueIdx = -1;
        NumActivePassenger = 0;

        // Requires ClickerManager.Instance to be set up before this Awake runs.
        KenekInstance = ClickerManager.Instance.KenekInstance;
        AngkotInstance = ClickerManager.Instance.AngkotInstance;

        CheckNull(KenekInstance, "HeroInstance");
        CheckNull(AngkotInstance, "EnemyInstance");

        IdlePassengers = new Passenger[MaxIdle];
    }

    private void Start()
    {
        KenekInstance.GiveDamage += GeneratePassenger;

        UIManager.Instance.ShopController.OnPassiveUpgraded += IncreaseIntensity;

        for (int i = 0; i < MaxIdle; i++)
        {
            Passenger p = CreatePassenger();
            IdlePassengers[i] = p;

            Vector3 pos = p.transform.position;
            // Idle passengers are spread across x within their OutOfBoundRange.
            pos.x = Random.Range(-p.OutOfBoundRange, p.OutOfBoundRange);
            p.transform.position = pos;
        }

        // The first delay uses whatever PassiveIntensity holds now; upgrade levels are read 0.5 s
        // later.
        Invoke("InitPassiveIntensity", 0.5f);
        SetPassengerDelay();
    }

    private void OnDestroy()
    {
        KenekInstance.GiveDamage -= GeneratePassenger;
    }

    private void Update()
    {
        if (CurrentPassiveTime > 0)
        {
            CurrentPassiveTime -= Time.deltaTime;
            if (CurrentPassiveTime <= 0)
            {
                // Passive spawns pass capacity 1 and no tap position.
                GeneratePassenger(Vector2.zero, 1);
                SetPassengerDelay();
            }
        }
    }

    private void CheckNull(Object go, string name)
    {
        if (go == null)
        {
            Debug.LogError("Please set " + name + " at PassengerManager component on " + name);
            enabled = false;
        }
    }

    private void SetPassengerDelay()
    {
        float gap = 1 - PassiveIntensity;
        // Interpolates by intensity. At 0.5 with the default fields this gives 0.2 + 0.5 × 4.8 =
        // 2.6 s, jittered by up to ±0.55 s.
        CurrentPassiveTime = MaxPassiveDelay + gap * (MinPassiveDelay - MaxPassiveDelay);

        float spread = MaxPassiveDelayGap + gap * (MinPassiveDelayGap - MaxPassiveDelayGap);
        CurrentPassiveTime += Random.Range(-spread, spread);

        // Kept above zero so that Update keeps counting down and passive spawns continue.
        if (CurrentPassiveTime <= 0)
            CurrentPassiveTime = 0.01f;
    }

    private void GeneratePassenger(Vector2 tapPosition, long capacity)
    {
        // Active passengers are capped at the vehicle's remaining health, and none spawn while it
        // is invincible.
        if ((AngkotInstance.CurrentHealthPoint - NumActivePassenger > 0 && !AngkotInstance.IsInvincible))
        {
            Route route = (Routes.Length > 0) ? Routes[Random.Range(0, Routes.Length)] : null;
            Passenger p = null;

            // I know it will slow as the program progress, but I don't have
            // any better thinking for now
            if (IdlePassengers.Length > 0)
            {
                // Sends one idle passenger into action and refills its slot with a fresh one
                // placed where another idle passenger stands (where it stood, when it was the only
                // one), so the idle count stays at MaxIdle.
                int pickIdx = Random.Range(0, IdlePassengers.Length);
                p = IdlePassengers[pickIdx];
                int spotIdx = 0;
                do
                {
                    spotIdx = Random.Range(0, IdlePassengers.Length);
                } while (spotIdx == pickIdx && IdlePassengers.Length > 1);

                Passenger spotPassenger = IdlePassengers[spotIdx];

                Passenger newP = CreatePassenger();
                newP.transform.position = spotPassenger.transform.position;
                IdlePassengers[pickIdx] = newP;
            }
            else
            {
                p = CreatePassenger();
                p.transform.position = route.transform.position;
            }

            p.Capacity = (int)capacity;
            p.IsTakeTransportation = true;
            NumActivePassenger++;
            if (route != null)
                p.Routes = route.Path;
        }
    }

    private Passenger CreatePassenger()
    {
        // New passengers start at the first point of a random route's Path; pooled passengers keep
        // their last position.
        Transform spawnPoint = Routes[Random.Range(0, Routes.Length)].Path[0];

        GameObject go;
        Passenger p;

        if (_queueIdx == -1)
        {
            go = Instantiate(Passengers[Random.Range(0, Passengers.Length)],
                                spawnPoint.position,
                                spawnPoint.rotation);

            p = go.GetComponent<Passenger>();
        }
        else
        {
            // Pops the top of the pool stack.
            p = _passengerQueue[_queueIdx];
            _passengerQueue[_queueIdx] = null;
            _queueIdx--;

            go = p.gameObject;
        }

        Vector3 pos = go.transform.position;
        // Adds a vertical offset of up to ±0.1.
        pos.y += Random.Range(-0.1f, 0.1f);
        go.transform.position = pos;

        p.AngkotInstance = AngkotInstance;
        p.Manager = this;
        p.IsTakeTransportation = false;
        p.transform.SetParent(transform);

        p.Respawn();

        p.gameObject.SetActive(true);
        return p;
    }

    /// <summary>
    /// Deactivates the passenger and pushes it for CreatePassenger to reuse. The stack doubles when
    /// full: the 101st return grows it from 100 to 200.
    /// </summary>
    public void ReturnPassenger(Passenger passenger)
    {
        NumActivePassenger--;

        passenger.gameObject.SetActive(false);

        _queueIdx++;
        if (_queueIdx == _passengerQueue.Length)
        {
            System.Array.Resize(ref _passengerQueue, _passengerQueue.Length * 2);
        }

        _passengerQueue[_queueIdx] = passenger;
    }

    #region Passive
    private void InitPassiveIntensity()
    {
        for (int i = 0; i < ClickerManager.Instance.MyTerminal.Upgrades.Length; i++)
        {
            _totalPassiveLevel += ClickerManager.Instance.MyTerminal.Upgrades[i].Level;
        }

        // The maximum is every upgrade at MaxPassiveLevel; with no upgrades it is zero, and
        // intensity is left unchanged instead of dividing by zero.
        _maxIntensity = ClickerManager.Instance.MyTerminal.Upgrades.Length * (int)ClickerManager.Instance.MaxPassiveLevel;
        if (_maxIntensity > 0)
        {
            CalculateIntensity();
        }
    }

    private void IncreaseIntensity(int index)
    {
        // Each upgrade event adds one level, whichever upgrade index it names.
        _totalPassiveLevel++;
        if (_maxIntensity > 0)
        {
            CalculateIntensity();
        }
    }

    private void CalculateIntensity()
    {
        // 1 − ((max − total) / max)^4 rises quickly: max 10 and total 5 give 1 − 0.0625 = 0.9375,
        // total 0 gives 0, and total equal to max gives 1.
        PassiveIntensity = 1 - Mathf.Pow(_maxIntensity - _totalPassiveLevel, 4) / Mathf.Pow(_maxIntensity, 4);
    }
    #endregion
}
