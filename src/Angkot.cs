/*
 * Cycles three vehicles through entry, queue, active and exit anchors. The active car loses one
 * health point per hit and, at zero, leaves as the queued car moves up and a newly typed car takes
 * the queue. Start and Die call SwitchCar to tween and rotate the cars, then schedule Respawn by
 * name to roll fresh health. IsInvincible spans that gap, so hits and walking passengers wait for
 * Respawn.
 */
using UnityEngine;
using UnityEngine.Events;

public class Angkot : MonoBehaviour
{
    /// <summary>
    /// Raised with the point value given to Damaged; on the killing hit it fires before OnDied.
    /// </summary>
    public UnityAction<long> OnDamaged = delegate (long damage) { };
    public UnityAction OnSpawned = delegate () { };
    public UnityAction OnDied = delegate () { };
    public int CurrentHealthPoint = 20;
    public int HealthPoint = 20;

    /// <summary>
    /// Percentage for child bus
    /// </summary>
    public int BusPercentage = 10;
    /// <summary>
    /// Bus and rocket thresholds are cumulative over a roll of 0 to 99. With these defaults and the
    /// mudik multiplier on, a roll of 0 gives a rocket, 1 to 89 a bus and 90 to 99 an angkot.
    /// </summary>
    public int BusPercentageMudik = 90;

    /// <summary>
    /// Percentage for child rocket
    /// </summary>
    public int RocketPercentage;
    public int RocketPercentageMudik = 1;

    public bool IsInvincible;

    public float ShowPenumpangThreshold = 0.3f;

    [Header("Angkot Visual Setting")]
    public Vehicle PrimaryCar;
    public Vehicle SecondaryCar;
    public Vehicle ThirdCar;
    /// <summary>
    /// Entry point for a recycled car; the middle anchor holds the active car, the queue anchor the
    /// next one, and the left anchor is the exit.
    /// </summary>
    public Transform AngkotRightAnchor;
    public Transform AngkotMiddleAnchor;
    public Transform AngkotLeftAnchor;
    public Transform AngkotQueueAnchor;


    [Header("Advance/Other Setting")]
    public float switchSpeed = 0.5f;
    public float switch2Speed = 0.4f;
    public float switch2Delay = 0.1f;
    public float switch2DelayRocket = 1.0f;
    public float switch3Speed = 0.4f;
    public float switch3Delay = 0.5f;
    public float switch3DelayRocket = 1.3f;

    /// <summary>
    /// Returns the active car's door for its type, with the angkot door as fallback; passengers
    /// walk to this transform.
    /// </summary>
    public Transform Door
    {
        get
        {
            Transform result = null;
            switch (PrimaryCar.VehicleType)
            {
                case Vehicle.EnemyType.ANGKOT:
                    result = PrimaryCar.DoorAngkot;
                    break;
                case Vehicle.EnemyType.BUS:
                    result = PrimaryCar.DoorBus;
                    break;
                case Vehicle.EnemyType.ROCKET:
                    result = PrimaryCar.DoorRocket;
                    break;
                default:
                    result = PrimaryCar.DoorAngkot;
                    break;
            }

            return result;
        }
    }

    public int Level
    {
        get { return PrimaryCar.Level; }
        // Writes all three cars so the level survives their rotation; the getter reads only the
        // active one.
        set
        {
            PrimaryCar.Level = value;
            SecondaryCar.Level = value;
            ThirdCar.Level = value;
        }
    }

    private void Awake()
    {
        CheckNull(PrimaryCar, "PrimaryCar");
        CheckNull(SecondaryCar, "SecondaryCar");
        CheckNull(ThirdCar, "ThirdCar");
        CheckNull(AngkotRightAnchor, "AngkotRightAnchor");
        CheckNull(AngkotMiddleAnchor, "AngkotMiddleAnchor");
        CheckNull(AngkotLeftAnchor, "AngkotLeftAnchor");
        CheckNull(AngkotQueueAnchor, "AngkotQueueAnchor");
        CheckNull(AngkotLeftAnchor, "AngkotLeftAnchor");
    }

    /// <summary>
    /// Logs and disables this component; Unity skips Start for a component disabled in Awake, so no
    /// car is placed or switched.
    /// </summary>
    private void CheckNull(Object go, string name)
    {
        if (go == null)
        {
            Debug.LogError("Please set " + name + " at Enemy component on " + name);
            enabled = false;
        }
    }

    /// <summary>
    /// The first SwitchCar makes the car placed at the entry anchor the active car.
    /// </summary>
    private void Start()
    {
        switch (PrimaryCar.VehicleType)
        {
            case Vehicle.EnemyType.ANGKOT:
                SoundEffectManager.Instance.PlaySFX(SoundEffectManager.SFXType.AngkotOut);
                break;
            case Vehicle.EnemyType.BUS:
                SoundEffectManager.Instance.PlaySFX(SoundEffectManager.SFXType.BusOut);
                break;
            default:
                SoundEffectManager.Instance.PlaySFX(SoundEffectManager.SFXType.AngkotOut);
                break;
        }

        PrimaryCar.transform.position = AngkotLeftAnchor.position;
        SecondaryCar.transform.position = AngkotRightAnchor.position;
        ThirdCar.transform.position = AngkotRightAnchor.position;

        IsInvincible = true;
        SwitchCar();
        Invoke("Respawn", switchSpeed);
    }

    public void Damaged(Vector2 tapPosition, long point)
    {
        if (IsInvincible) return;

        CurrentHealthPoint--;

        // Maps lost health to a passenger stage from 0 to 5 with integer division. With
        // HealthPoint 20 and 15 left this gives (100 - 75) / 20 = 1; with 0 left it gives 5.
        int idx = (100 - CurrentHealthPoint * 100 / HealthPoint) / 20;
        PrimaryCar.ShowPenumpang(true, idx);


        PlayDamagedAnimation();

        // OnDamaged runs before Die so listeners count the killing hit before OnDied.
        if (CurrentHealthPoint <= 0)
        {
            CurrentHealthPoint = 0;
            OnDamaged(point);
            Die();
        }
        else
        {
            OnDamaged(point);
        }
    }

    public void PlayDamagedAnimation()
    {
        PrimaryCar.PlayDamagedAnimation();
    }

    public void Die()
    {
        IsInvincible = true;

        SoundEffectManager.Instance.PlaySFX(SoundEffectManager.SFXType.AngkotOut);

        PrimaryCar.Die();

        OnDied();

        // Reads the dying car's type before SwitchCar rotates it away. With the defaults a rocket
        // waits 0.1 + 1.0 = 1.1 s and any other car waits 0.1 + 0.1 = 0.2 s.
        float delay = switch2Delay;
        if (PrimaryCar.VehicleType == Vehicle.EnemyType.ROCKET)
        {
            delay += switch2DelayRocket;
        }
        else
        {
            delay += switch2Delay;
        }

        SwitchCar();
        Invoke("Respawn", delay);
    }

    /// <summary>
    /// Runs after rotation, so it rolls health for the new active car. Integer Random.Range
    /// excludes its maximum, giving 10 to 39, 30 to 69 or 100 to 199.
    /// </summary>
    private void Respawn()
    {
        switch (PrimaryCar.VehicleType)
        {
            case Vehicle.EnemyType.ANGKOT:
                HealthPoint = Random.Range(10, 40);
                SoundEffectManager.Instance.PlaySFX(SoundEffectManager.SFXType.AngkotIn);
                break;
            case Vehicle.EnemyType.BUS:
                HealthPoint = Random.Range(30, 70);
                SoundEffectManager.Instance.PlaySFX(SoundEffectManager.SFXType.BusIn);
                break;
            case Vehicle.EnemyType.ROCKET:
                HealthPoint = Random.Range(100, 200);
                SoundEffectManager.Instance.PlaySFX(SoundEffectManager.SFXType.AngkotIn);
                break;
            default:
                HealthPoint = Random.Range(10, 40);
                SoundEffectManager.Instance.PlaySFX(SoundEffectManager.SFXType.AngkotIn);
                break;
        }

        CurrentHealthPoint = HealthPoint;

        IsInvincible = false;

        OnSpawned();
    }

    /// <summary>
    /// Sends the active car to the exit, the queued car to the middle and the entry car to the
    /// queue, then rotates the references to match the new roles.
    /// </summary>
    private void SwitchCar()
    {
        ThirdCar.transform.position = AngkotRightAnchor.position;
        // The type checked is that of the car leaving; a leaving rocket is not moved here and
        // gives the other two cars longer delays.
        if (PrimaryCar.VehicleType != Vehicle.EnemyType.ROCKET)
        {
            iTween.MoveTo(PrimaryCar.gameObject, iTween.Hash("position", AngkotLeftAnchor.position, "time", switchSpeed, "easetype", iTween.EaseType.easeInExpo));
        }
        if (PrimaryCar.VehicleType != Vehicle.EnemyType.ROCKET)
        {
            iTween.MoveTo(SecondaryCar.gameObject, iTween.Hash("position", AngkotMiddleAnchor.position, "time", switch2Speed, "easetype", iTween.EaseType.easeInOutExpo, "delay", switch2Delay));
        }
        else
        {
            iTween.MoveTo(SecondaryCar.gameObject, iTween.Hash("position", AngkotMiddleAnchor.position, "time", switch2Speed, "easetype", iTween.EaseType.easeInOutExpo, "delay", switch2DelayRocket));
        }

        Vehicle.EnemyType type = Vehicle.EnemyType.ANGKOT;

        // With the non-mudik defaults, RocketPercentage 0 and BusPercentage 10, rolls 0 to 9 give
        // a bus and 10 to 99 an angkot.
        int random = Random.Range(0, 100);
        if (UIManager.Instance.MudikController.IsMultiplied)
        {
            if (random < RocketPercentageMudik)
            {
                type = Vehicle.EnemyType.ROCKET;
            }
            else if (random < BusPercentageMudik)
            {
                type = Vehicle.EnemyType.BUS;
            }
        }
        else
        {
            if (random < RocketPercentage)
            {
                type = Vehicle.EnemyType.ROCKET;
            }
            else if (random < BusPercentage)
            {
                type = Vehicle.EnemyType.BUS;
            }
        }

        // Still the car at the entry anchor; it gets its new type before tweening to the queue.
        ThirdCar.Respawn(type);

        if (PrimaryCar.VehicleType != Vehicle.EnemyType.ROCKET)
        {
            iTween.MoveTo(ThirdCar.gameObject, iTween.Hash("position", AngkotQueueAnchor.position, "time", switch3Speed, "easetype", iTween.EaseType.easeInOutExpo, "delay", switch3Delay));
        }
        else
        {
            iTween.MoveTo(ThirdCar.gameObject, iTween.Hash("position", AngkotQueueAnchor.position, "time", switch3Speed, "easetype", iTween.EaseType.easeInOutExpo, "delay", switch3DelayRocket));
        }

        // The old secondary becomes active, the old third becomes queued, and the old primary, now
        // at the exit, becomes third.
        Vehicle temp = PrimaryCar;
        PrimaryCar = SecondaryCar;
        SecondaryCar = ThirdCar;
        ThirdCar = temp;
    }

    public void UpdateVisual(bool isInstantUpdate)
    {
        PrimaryCar.UpdateVisual(isInstantUpdate);
        SecondaryCar.UpdateVisual(isInstantUpdate);
        ThirdCar.UpdateVisual(isInstantUpdate);
    }

    public enum EnemyUpgrades
    {
        WIFI,
        TV,
        SPEAKER
    }
}
